using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    /// <summary>
    /// One inventory slot on screen: the item image, the durability slider of equipment and the
    /// quantity of materials and instant items. slotType and slotIndex name the PlayerManager slot
    /// it shows.
    /// </summary>
    public class SlotScript : MonoBehaviour
    {
        private PlayManager _pm;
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

        public SlotType slotType;
        public int slotIndex;

        public Button button;
        public Image itemImage;
        public Slider durabilitySlider;
        public Text quantityText;

        public void SetButtonEnable(bool isEnable)
        {
            button.interactable = isEnable;
        }

        public void SetItemImage(string itemId)
        {
            itemImage.enabled = true;
            itemImage.sprite = SpriteManager.Instance.GetSprite(RepositoryManager.Instance.itemDictionary[itemId].itemImage);
        }

        /// <summary>
        /// Equipment shows durability, everything else its quantity.
        /// </summary>
        public void SetSlotComponent(ItemType itemType, int durability, int quantity)
        {
            bool isEquipment = itemType == ItemType.weapon || itemType == ItemType.tool || itemType == ItemType.armor
                || itemType == ItemType.shield || itemType == ItemType.helmet;

            durabilitySlider.gameObject.SetActive(isEquipment);
            quantityText.gameObject.SetActive(!isEquipment);
            quantityText.text = quantity.ToString();
        }

        public void UpdateDurabilitySlider()
        {
            Slot slot = pm.prm.equipmentSlots[slotIndex];
            durabilitySlider.maxValue = RepositoryManager.Instance.GetItemStats(slot.itemId).durability;
            durabilitySlider.value = slot.durability;
        }

        public void UpdateQuantityText(Slot slot)
        {
            quantityText.text = slot.quantity.ToString();
        }

        #region Click
        private void Awake()
        {
            button.onClick.AddListener(OnSlotClicked);
        }

        /// <summary>
        /// Hides the image, slider and quantity of a slot that was emptied.
        /// </summary>
        public void ClearSlot()
        {
            itemImage.enabled = false;
            durabilitySlider.gameObject.SetActive(false);
            quantityText.gameObject.SetActive(false);
        }

        /// <summary>
        /// An equipment or material slot opens the info panel on its item, which the lock and junk
        /// buttons then act on. An instant slot uses its potion or bomb at once.
        /// </summary>
        private void OnSlotClicked()
        {
            if (slotType == SlotType.InstantSlot)
            {
                UseInstantItem();
                return;
            }

            Slot slot = slotType == SlotType.EquipmentSlot ? pm.prm.equipmentSlots[slotIndex] : pm.prm.materialSlots[slotIndex];
            if (slot.itemType == ItemType.none)
            {
                return;
            }

            pm.pum.lastSelectSlotType = slotType;
            pm.pum.lastSelectSlotIndex = slotIndex;
            pm.pum.UpdateInfoPanel();
        }

        /// <summary>
        /// A potion gives back its hp stat, up to full health; a bomb is placed on the player's
        /// cell. One is used up, and the slot empties with the last one.
        /// </summary>
        private void UseInstantItem()
        {
            Slot slot = pm.prm.instantSlots[slotIndex];
            Player player = pm.prm.player;

            if (slot.itemType == ItemType.none || pm.prm.isPlayerDead || !pm.isGamePlaying)
            {
                return;
            }

            if (slot.itemType == ItemType.potion)
            {
                int hp = RepositoryManager.Instance.GetItemStats(slot.itemId).hp;
                player.health = Mathf.Clamp(player.health + hp, 0, player.buffedHp);
                pm.pum.UpdateHealthUI();
                pm.pum.MakeCanvasMessageHud(player.transform, "+" + hp + " " + LanguageManager.Instance.GetTranslate("ui_hp"), Color.green, Vector3.zero);
            }
            else if (slot.itemType == ItemType.bomb)
            {
                player.InstallBomb();
            }

            slot.quantity--;
            if (slot.quantity > 0)
            {
                pm.pum.UpdateInstantSlotQuantity(slot);
            }
            else
            {
                pm.prm.instantSlots[slotIndex] = new Slot(slotIndex, true, ItemType.none, string.Empty, string.Empty, string.Empty, 0, 0);
                ClearSlot();
            }
        }
        #endregion
    }
}
