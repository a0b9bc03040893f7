using SYNONEX;
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// The player of the stage, its slots and what it shows in hand, on body, left hand and head.
    /// Equipment models are loaded from Resources under "equip/" + itemId.
    /// </summary>
    public class PlayerManager : MonoBehaviour
    {
        private PlayManager _pm;
        private PlayManager pm
        {
            get
            {
                if (_pm == null)
                {
                    _pm = GetComponent<PlayManager>();
                }
                return _pm;
            }
        }

        public Player player;
        public bool isPlayerDead;

        // equipment slots are the five indexes below; the UI lists must not be longer
        public List<Slot> equipmentSlots;
        public List<Slot> materialSlots;
        public List<Slot> instantSlots;
        public int materialSlotCount = 4;
        public int instantSlotCount = 3;

        public int weaponSlotIndex = 0;
        public int toolSlotIndex = 1;
        public int armorSlotIndex = 2;
        public int shieldSlotIndex = 3;
        public int helmetSlotIndex = 4;

        public Slot weaponSlot { get { return equipmentSlots[weaponSlotIndex]; } }
        public Slot toolSlot { get { return equipmentSlots[toolSlotIndex]; } }
        public Slot armorSlot { get { return equipmentSlots[armorSlotIndex]; } }
        public Slot shieldSlot { get { return equipmentSlots[shieldSlotIndex]; } }
        public Slot helmetSlot { get { return equipmentSlots[helmetSlotIndex]; } }

        // cells the weapon reaches from the player's cell and facing
        public bool isAttackGridActive;
        public List<MapNode> attackGrid = new List<MapNode>();

        private string handItemId;

        #region Unity Methods
        /// <summary>
        /// Empty slots for a new run; a continued run or the next stage replaces the lists.
        /// </summary>
        private void Awake()
        {
            equipmentSlots = MakeSlots(5);
            materialSlots = MakeSlots(materialSlotCount);
            instantSlots = MakeSlots(instantSlotCount);
        }
        #endregion

        #region Player
        private List<Slot> MakeSlots(int count)
        {
            List<Slot> slots = new List<Slot>();
            for (int i = 0; i < count; i++)
            {
                slots.Add(new Slot(i, true, ItemType.none, string.Empty, string.Empty, string.Empty, 0, 0));
            }
            return slots;
        }

        /// <summary>
        /// The player faces Up at full character health; the cell is marked and the camera follows.
        /// </summary>
        public void SpawnPlayer(MapNode mapNode, CharacterModel characterData)
        {
            GameObject prefab = RepositoryManager.Instance.fieldCharacterDictionary[characterData.characterId];
            GameObject go = Instantiate(prefab, pm.mm.GetPositionFromMapNode(mapNode), Quaternion.identity);

            player = go.GetComponent<Player>();
            player.startingHealth = characterData.hp;
            player.health = player.startingHealth;
            player.Init(mapNode, Direction.Up, characterData);

            pm.mm.map.SetObjectData(mapNode, MapObjectType.player);
            pm.cc.SetTarget(player.transform);
        }

        /// <summary>
        /// Coins go to the balance and the coin score. Anything else goes into its slot as the
        /// typed repository model (WeaponModel, ToolModel, ...), which Player and the info panel
        /// cast to: equipment into its own slot, replacing what was there, materials and instant
        /// items onto a slot holding the same item or the first empty one. False when no slot is
        /// free.
        /// </summary>
        public bool GiveItemToPlayer(ItemModel item, int durability, int quantity)
        {
            if (item.itemId.Equals("coin_yellow") || item.itemId.Equals("coin_red") || item.itemId.Equals("coin_blue"))
            {
                int value = RepositoryManager.Instance.itemDictionary[item.itemId].value;
                ScoreManager.Instance.AddCoinToBalance(value);
                pm.AddScore(value, ScoreType.coin);
                pm.pum.UpdateCoinUI(ScoreManager.Instance.GetCoinBalance());
                return true;
            }

            ItemModel itemData = RepositoryManager.Instance.itemDictionary[item.itemId];
            Slot slot = null;

            if (itemData.itemType == ItemType.weapon)
                slot = weaponSlot;
            else if (itemData.itemType == ItemType.tool)
                slot = toolSlot;
            else if (itemData.itemType == ItemType.armor)
                slot = armorSlot;
            else if (itemData.itemType == ItemType.shield)
                slot = shieldSlot;
            else if (itemData.itemType == ItemType.helmet)
                slot = helmetSlot;
            else if (itemData.itemType == ItemType.material)
                slot = FindStackSlot(materialSlots, itemData.itemId);
            else
                slot = FindStackSlot(instantSlots, itemData.itemId);

            if (slot == null)
            {
                return false;
            }

            bool isEquipment = equipmentSlots.Contains(slot);
            slot.quantity = isEquipment || slot.itemType == ItemType.none ? quantity : slot.quantity + quantity;
            slot.durability = durability;
            slot.itemType = itemData.itemType;
            slot.itemId = itemData.itemId;
            slot.itemData = itemData;

            pm.pum.UpdateSlotUI();

            if (isEquipment)
            {
                ShowNewEquipment(itemData);
            }

            return true;
        }

        private Slot FindStackSlot(List<Slot> slots, string itemId)
        {
            Slot emptySlot = null;
            foreach (Slot slot in slots)
            {
                if (slot.itemType != ItemType.none && slot.itemId.Equals(itemId))
                {
                    return slot;
                }

                if (emptySlot == null && slot.itemType == ItemType.none)
                {
                    emptySlot = slot;
                }
            }
            return emptySlot;
        }

        /// <summary>
        /// A weapon goes into the hand (a tool only when no weapon is held), with its ammunition
        /// shown for reloading weapons; the hearts follow the gear's hp.
        /// </summary>
        private void ShowNewEquipment(ItemModel itemData)
        {
            if (itemData.itemType == ItemType.weapon)
            {
                SetWeaponOrToolToPlayer(itemData);

                WeaponModel weapon = (WeaponModel)itemData;
                player.capacityHUD.SetCapacityHUDActive(weapon.isReloadingType);
                if (weapon.isReloadingType)
                {
                    player.remainProjectile = weapon.capacity;
                    player.capacityHUD.Init(weapon.capacity);
                }
                UpdateAttackGrid();
            }
            else if (itemData.itemType == ItemType.tool)
            {
                if (weaponSlot.itemType == ItemType.none)
                {
                    SetWeaponOrToolToPlayer(itemData);
                }
            }
            else if (itemData.itemType == ItemType.armor)
            {
                SetArmorToPlayer(itemData);
            }
            else if (itemData.itemType == ItemType.shield)
            {
                SetShieldToPlayer(itemData);
            }
            else if (itemData.itemType == ItemType.helmet)
            {
                SetHelmetToPlayer(itemData);
            }

            pm.pum.UpdateHealthUI();
        }
        #endregion

        #region Equipment
        /// <summary>
        /// Same as CharacterPanelScript: a copy of the default helmet on each head.
        /// </summary>
        public void SetDefaultHelmetToPlayer()
        {
            if (player.defaultHelmet != null)
            {
                foreach (Transform head in player.heads)
                {
                    Transform t = Instantiate(player.defaultHelmet, head.position, head.rotation);
                    t.SetParent(head);
                    t.localScale = Vector3.one;
                }
            }
        }

        /// <summary>
        /// An empty slot, the fist or the bare hand leaves the hand empty.
        /// </summary>
        public void SetWeaponOrToolToPlayer(ItemModel item)
        {
            bool isBare = item.itemType == ItemType.none || item.itemId.Equals("fist") || item.itemId.Equals("hand");
            if (!isBare && item.itemId.Equals(handItemId))
            {
                return;
            }

            ClearWeaponOrToolFromPlayer();
            if (isBare)
            {
                return;
            }

            ShowEquipment(player.hand, item.itemId);
            handItemId = item.itemId;
            player.isEquipWeaponVisual = item.itemType == ItemType.weapon;
            player.isEquipToolVisual = item.itemType == ItemType.tool;
            player.animator.SetBool("isEquipped", true);
        }

        public void SetArmorToPlayer(ItemModel item)
        {
            ClearArmorFromPlayer();
            if (!item.itemId.Equals("body"))
            {
                ShowEquipment(player.bodies, item.itemId);
            }
        }

        public void SetShieldToPlayer(ItemModel item)
        {
            ClearShieldFromPlayer();
            if (!item.itemId.Equals("lefthand"))
            {
                ShowEquipment(player.lefthand, item.itemId);
            }
        }

        /// <summary>
        /// A helmet replaces the default one; the bare head puts the default back.
        /// </summary>
        public void SetHelmetToPlayer(ItemModel item)
        {
            bool isBare = item.itemId.Equals("head");
            ClearHelmetFromPlayer(isBare);
            if (!isBare)
            {
                ShowEquipment(player.heads, item.itemId);
            }
        }

        public void ClearWeaponOrToolFromPlayer()
        {
            ClearEquipment(player.hand);
            handItemId = null;
            player.isEquipWeaponVisual = false;
            player.isEquipToolVisual = false;
            player.animator.SetBool("isEquipped", false);
        }

        public void ClearArmorFromPlayer()
        {
            ClearEquipment(player.bodies);
        }

        public void ClearShieldFromPlayer()
        {
            ClearEquipment(player.lefthand);
        }

        public void ClearHelmetFromPlayer(bool restoreDefault)
        {
            ClearEquipment(player.heads);
            if (restoreDefault)
            {
                SetDefaultHelmetToPlayer();
            }
        }

        private void ShowEquipment(Transform[] points, string itemId)
        {
            GameObject model = Resources.Load<GameObject>("equip/" + itemId);
            foreach (Transform point in points)
            {
                Transform t = Instantiate(model, point.position, point.rotation).transform;
                t.SetParent(point);
                t.localScale = Vector3.one;
            }
        }

        private void ClearEquipment(Transform[] points)
        {
            foreach (Transform point in points)
            {
                foreach (Transform child in point)
                {
                    Destroy(child.gameObject);
                }
            }
        }
        #endregion

        #region Attack Grid
        public void UpdateAttackGrid()
        {
            SetAttackGridPosition(player.mapNode, player.direction);
        }

        public void SetAttackGridActive(bool isActive)
        {
            isAttackGridActive = isActive;
        }

        /// <summary>
        /// The weapon's range turned to the facing as Player does (authored facing Up), cells off
        /// the map left out.
        /// </summary>
        public void SetAttackGridPosition(MapNode mapNode, Direction direction)
        {
            attackGrid.Clear();

            foreach (MapNode n in player.weapon.range)
            {
                MapNode cell = new MapNode(mapNode.x + n.x, mapNode.y + n.y);

                if (direction == Direction.Right)
                {
                    cell = new MapNode(mapNode.x - n.y, mapNode.y + n.x);
                }
                else if (direction == Direction.Down)
                {
                    cell = new MapNode(mapNode.x - n.x, mapNode.y - n.y);
                }
                else if (direction == Direction.Left)
                {
                    cell = new MapNode(mapNode.x + n.y, mapNode.y - n.x);
                }

                if (cell.x >= 0 && cell.x < pm.mm.map.width && cell.y >= 0 && cell.y < pm.mm.map.height)
                {
                    attackGrid.Add(cell);
                }
            }
        }
        #endregion

        #region Slot
        /// <summary>
        /// Empties an equipment slot whose item broke; the info panel closes if it showed it.
        /// </summary>
        public void BreakItemInSlot(int equipIndex)
        {
            equipmentSlots[equipIndex] = new Slot(equipIndex, true, ItemType.none, string.Empty, string.Empty, string.Empty, 0, 0);
            pm.pum.equipSlots[equipIndex].ClearSlot();

            if (pm.pum.isInfoPanelActive && pm.pum.lastSelectSlotType == SlotType.EquipmentSlot && pm.pum.lastSelectSlotIndex == equipIndex)
            {
                pm.pum.SetInfoPanelActive(false);
            }
        }

        /// <summary>
        /// The junk button: the selected item leaves its slot and, unless discarded, lies on the
        /// player's cell to be picked up again. A locked slot refuses.
        /// </summary>
        public void PutDownItemFromSlot(SlotType slotType, int index, bool isDiscard)
        {
            List<Slot> slots = GetSlots(slotType);
            Slot slot = slots[index];

            if (slot.itemType == ItemType.none)
            {
                return;
            }

            if (slot.isLocked)
            {
                pm.pum.MakeCanvasMessageHud(player.transform, "slot is locked", Color.black, Vector3.zero);
                return;
            }

            if (!isDiscard)
            {
                ObjectProperty op = new ObjectProperty();
                op.objectId = slot.itemId;
                pm.om.SpawnObject(player.mapNode, MapObjectType.item, op, slot.durability, slot.quantity, false);
            }

            slots[index] = new Slot(index, true, ItemType.none, string.Empty, string.Empty, string.Empty, 0, 0);
            List<SlotScript> slotScripts = slotType == SlotType.EquipmentSlot ? pm.pum.equipSlots
                : slotType == SlotType.MaterialSlot ? pm.pum.materialSlots : pm.pum.instantSlots;
            slotScripts[index].ClearSlot();
            pm.pum.SetInfoPanelActive(false);

            if (slotType == SlotType.EquipmentSlot)
            {
                // the hand shows the weapon, else the tool
                if (index == weaponSlotIndex || index == toolSlotIndex)
                {
                    SetWeaponOrToolToPlayer(weaponSlot.itemType != ItemType.none ? weaponSlot.itemData : toolSlot.itemData);
                }

                if (index == weaponSlotIndex)
                {
                    player.capacityHUD.SetCapacityHUDActive(false);
                    UpdateAttackGrid();
                }
                else if (index == armorSlotIndex)
                {
                    ClearArmorFromPlayer();
                }
                else if (index == shieldSlotIndex)
                {
                    ClearShieldFromPlayer();
                }
                else if (index == helmetSlotIndex)
                {
                    ClearHelmetFromPlayer(true);
                }

                // gear hp leaves with the gear
                player.health = Mathf.Clamp(player.health, 0, player.buffedHp);
                pm.pum.UpdateHealthUI();
            }
        }

        /// <summary>
        /// A locked equipment slot keeps its item: a pickup of the same kind and the junk button
        /// are refused.
        /// </summary>
        public void ToggleSlotLock(SlotType slotType, int index)
        {
            Slot slot = GetSlots(slotType)[index];
            slot.isLocked = !slot.isLocked;
            pm.pum.SetSlotLockState(slot.isLocked);
        }

        private List<Slot> GetSlots(SlotType slotType)
        {
            if (slotType == SlotType.EquipmentSlot)
            {
                return equipmentSlots;
            }
            if (slotType == SlotType.MaterialSlot)
            {
                return materialSlots;
            }
            return instantSlots;
        }
        #endregion

        /// <summary>
        /// The revive: back at starting health with the death ring shown. A second death reads
        /// isPlayerRevived and ends the run.
        /// </summary>
        public void ContinueGame()
        {
            GameManager.Instance.isPlayerRevived = true;
            isPlayerDead = false;
            player.dead = false;
            player.health = player.startingHealth;
            pm.pum.UpdateHealthUI();
            player.deathRing.gameObject.SetActive(true);
            SetAttackGridActive(true);
        }
    }
}
