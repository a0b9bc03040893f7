/*
 * Runs the play scene's crafting panel. Opening sets the play state to craft and builds one row
 * per item that has a recipe, with a row under it per material showing the count summed over the
 * player's material slots. A click on a row checks every material, drops any gear worn in the
 * matching slot, gives the item, spends the materials, adds score and rebuilds the list. Closing
 * returns the state to home. All game state is reached through the PlayManager found by tag on
 * first use.
 */
using UnityEngine;
using UnityEngine.UI;
using SYNONEX;

namespace Zentabex
{
    /// <summary>
    /// Lists every item that has a recipe, each with the held and required count of its
    /// materials. Clicking an item crafts it from the material slots when they hold enough.
    /// </summary>
    public class CraftPanelScript : MonoBehaviour
    {
        private PlayManager _pm;
        /// <summary>
        /// Found by tag on first use and cached in _pm, so the scene must hold an object tagged
        /// PlayManager.
        /// </summary>
        private PlayManager pm
        {
            get
            {
                if (_pm == null)
                {
                    _pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
                }
                return _pm;
            }
        }

        public Transform craftItemContainer;
        // a button showing the item made; its materials are listed under it
        public MaterialRequireScript craftItemPrefab;
        public MaterialRequireScript materialRequirePrefab;
        public Button closeButton;

        #region Unity Methods
        private void Awake()
        {
            closeButton.onClick.AddListener(delegate {
                CloseCraftPanel();
            });
        }
        #endregion

        #region Methods
        public void OpenCraftPanel()
        {
            // The state and the open flag are set before the list is built, and CloseCraftPanel
            // undoes both.
            pm.playSceneState = PlaySceneState.craft;
            pm.pum.isCraftPanelOpend = true;

            this.gameObject.SetActive(true);
            MakeCraftItemList();
        }

        public void CloseCraftPanel()
        {
            pm.playSceneState = PlaySceneState.home;
            pm.pum.isCraftPanelOpend = false;

            this.gameObject.SetActive(false);
        }

        private void MakeCraftItemList()
        {
            // Old rows are removed first, so each open or craft rebuilds the list from scratch
            // without duplicates.
            pm.pum.DestroyChildGameObject(craftItemContainer);

            foreach (ItemModel item in RepositoryManager.Instance.itemDictionary.Values)
            {
                // An item with an empty material list has no recipe and gets no row.
                if (item.material.Count == 0)
                {
                    continue;
                }

                // A negative held count shows only the amount made.
                MaterialRequireScript craftItem = MakeRow(craftItemPrefab, craftItemContainer);
                craftItem.name = item.itemId;
                craftItem.Init(item, -1, 1);
                // The lambda captures this iteration's item, so each row crafts its own item.
                craftItem.GetComponent<Button>().onClick.AddListener(delegate {
                    CraftItem(item);
                });

                foreach (MaterialSet material in item.material)
                {
                    MaterialRequireScript materialRequire = MakeRow(materialRequirePrefab, craftItem.transform);
                    // Held is the sum over the material slots, and required is the recipe's
                    // quantity.
                    materialRequire.Init(RepositoryManager.Instance.itemDictionary[material.materialId], GetMaterialQuantity(material.materialId), material.quantity);
                }
            }
        }

        private MaterialRequireScript MakeRow(MaterialRequireScript prefab, Transform container)
        {
            // SetParent keeps the world position by default, so local position and scale are reset
            // afterwards to put each row at the container's origin at unit scale.
            MaterialRequireScript row = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            row.transform.SetParent(container);
            row.transform.localPosition = Vector2.zero;
            row.transform.localScale = Vector2.one;
            return row;
        }

        private int GetMaterialQuantity(string materialId)
        {
            int quantity = 0;
            // Sums every material slot holding this id, so slots of 3 and 2 give 5 and no matching
            // slot gives 0.
            foreach (Slot slot in pm.prm.materialSlots)
            {
                if (slot.itemType == ItemType.material && slot.itemId.Equals(materialId))
                {
                    quantity += slot.quantity;
                }
            }
            return quantity;
        }

        private void CraftItem(ItemModel item)
        {
            Player player = pm.prm.player;

            // Every material is checked before anything changes, so a shortage leaves the slots
            // untouched.
            foreach (MaterialSet material in item.material)
            {
                if (GetMaterialQuantity(material.materialId) < material.quantity)
                {
                    // The missing material is named, and nothing is spent.
                    pm.pum.MakeCanvasMessageHud(player.transform, LanguageManager.Instance.GetTranslate(material.materialId), Color.red, Vector3.zero);
                    SoundManager.Instance.Play("material_shortage");
                    return;
                }
            }

            // Gear already worn in the item's slot drops on the player's cell, as on a pickup.
            Slot replacedSlot = null;
            // Only these five gear types map to a slot. Any other type leaves replacedSlot null,
            // and nothing is dropped.
            if (item.itemType == ItemType.weapon)
                replacedSlot = pm.prm.weaponSlot;
            else if (item.itemType == ItemType.tool)
                replacedSlot = pm.prm.toolSlot;
            else if (item.itemType == ItemType.armor)
                replacedSlot = pm.prm.armorSlot;
            else if (item.itemType == ItemType.shield)
                replacedSlot = pm.prm.shieldSlot;
            else if (item.itemType == ItemType.helmet)
                replacedSlot = pm.prm.helmetSlot;

            ObjectProperty replaced = null;
            // An empty slot, of ItemType.none, has nothing to drop.
            if (replacedSlot != null && replacedSlot.itemType != ItemType.none)
            {
                // A locked slot stops the craft before anything is given or spent.
                if (replacedSlot.isLocked)
                {
                    pm.pum.MakeCanvasMessageHud(player.transform, "slot is locked", Color.black, Vector3.zero);
                    SoundManager.Instance.Play("material_shortage");
                    return;
                }

                // Id and durability are read before GiveItemToPlayer, so the drop is built from
                // the slot as it was.
                replaced = new ObjectProperty();
                replaced.objectId = replacedSlot.itemId;
                replaced.durability = replacedSlot.durability;
            }

            // The new item gets the repository's full durability. When GiveItemToPlayer returns
            // false, the craft ends with the materials kept and nothing dropped.
            if (!pm.prm.GiveItemToPlayer(item, RepositoryManager.Instance.GetItemStats(item.itemId).durability, 1))
            {
                return;
            }

            // Materials are spent only after the item was given.
            foreach (MaterialSet material in item.material)
            {
                SpendMaterial(material.materialId, material.quantity);
            }

            if (replaced != null)
            {
                // The old gear is spawned as an item on the player's cell, keeping its durability.
                pm.om.SpawnObject(player.mapNode, MapObjectType.item, replaced, replaced.durability, 1, false);
            }

            // 10 points per difficulty step
            pm.AddScore((int)GameManager.Instance.GetGameDifficulty() * 10, ScoreType.craft);
            pm.pum.MakeCanvasMessageHud(player.transform, "+1 " + LanguageManager.Instance.GetTranslate(item.itemId), Color.black, Vector3.zero);
            SoundManager.Instance.Play("craft");

            // Rebuilt so the held counts show what was just spent.
            MakeCraftItemList();
        }

        /// <summary>
        /// Takes quantity from the slots holding the material; a slot used up is emptied.
        /// </summary>
        private void SpendMaterial(string materialId, int quantity)
        {
            // Slots are drained in index order until quantity reaches 0, so spending 4 from slots
            // of 3 and 2 empties the first and leaves 1 in the second.
            for (int i = 0; i < pm.prm.materialSlots.Count; i++)
            {
                Slot slot = pm.prm.materialSlots[i];
                if (quantity > 0 && slot.itemType == ItemType.material && slot.itemId.Equals(materialId))
                {
                    int used = slot.quantity < quantity ? slot.quantity : quantity;
                    quantity -= used;
                    slot.quantity -= used;

                    // A slot with some left only has its count refreshed. A used-up slot is
                    // replaced by a new empty Slot at the same index, and its view is cleared.
                    if (slot.quantity > 0)
                    {
                        pm.pum.UpdateMaterialSlotQuantity(slot);
                    }
                    else
                    {
                        pm.prm.materialSlots[i] = new Slot(i, true, ItemType.none, string.Empty, string.Empty, string.Empty, 0, 0);
                        pm.pum.materialSlots[i].ClearSlot();
                    }
                }
            }
        }
        #endregion
    }
}
