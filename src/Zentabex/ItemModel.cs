/*
 * Serializable item data shared by the item kinds, plus two helper types. ItemRange maps a
 * half-open band of roll values to an item ID, and MaterialSet pairs a material ID with a
 * quantity. ItemModel holds identity, quality, quantity, value, a difficulty window, price, level
 * cap, crafting materials and stats. It also builds two display strings: a one-line stat summary
 * chosen by item type, and a list of materials.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public struct ItemRange
    {
        public string itemId;
        public int startValue;
        public int endValue;

        public ItemRange(string _itemId, int _startValue, int _endValue)
        {
            this.itemId = _itemId;
            this.startValue = _startValue;
            this.endValue = _endValue;
        }
    }

    [System.Serializable]
    public class MaterialSet
    {
        public string materialId;
        public int quantity;

        public MaterialSet(string materialId, int quantity)
        {
            this.materialId = materialId;
            this.quantity = quantity;
        }
    }

    [System.Serializable]
    public class ItemModel
    {
        public ItemType itemType;
        public ItemQuality itemQuality;
        public int order;
        public string itemId;
        public string itemName;
        public string itemDesc;
        public string itemImage;
        public int quantity;
        public int value;
        public int minDifficulty;
        public int maxDifficulty;

        public List<MaterialSet> material;
        public int price;
        public int maxLevel;
        public ItemStats stats;

        /// <summary>
        /// Weapons show attack, tools show efficiency, and armor, shield and helmet show defense.
        /// Each label is translated from a key. Any other type gives an empty string. stats must be
        /// set for the listed types.
        /// </summary>
        public string itemSimpleDesc
        {
            get
            {
                string simpleDesc = string.Empty;
                if (this.itemType == ItemType.weapon)
                {
                    simpleDesc += LanguageManager.Instance.GetTranslate("ui_attack") + " " + this.stats.attack;
                }
                else if (this.itemType == ItemType.tool)
                {
                    simpleDesc += LanguageManager.Instance.GetTranslate("ui_efficiency") + " " + this.stats.efficiency; ;
                }
                else if (this.itemType == ItemType.armor || this.itemType == ItemType.shield || this.itemType == ItemType.helmet)
                {
                    simpleDesc += LanguageManager.Instance.GetTranslate("ui_defense") + " " + this.stats.defense; ;
                }
                return simpleDesc;
            }
        }

        /// <summary>
        /// Newlines go only between entries. For example, materials (ore, 3) and (wood, 2) give "-
        /// ore x 3", a newline, then "- wood x 2". An empty list gives an empty string, and a null
        /// list throws.
        /// </summary>
        public string itemMaterial
        {
            get
            {
                string material = string.Empty;

                for (int i = 0; i < this.material.Count; i++)
                {
                    material += "- " + this.material[i].materialId + " x " + this.material[i].quantity;
                    if (i != this.material.Count - 1)
                    {
                        material += "\n";
                    }
                }

                return material;
            }
        }

        public ItemModel() { }

        /// <summary>
        /// This constructor leaves material and stats unset.
        /// </summary>
        public ItemModel(ItemType itemType, ItemQuality itemQuality, int order, string itemId, string itemName, string itemDesc, string itemImage, int quantity, int value, int minDifficulty, int maxDifficulty, int price, int maxLevel )
        {
            this.itemType = itemType;
            this.itemQuality = itemQuality;
            this.order = order;
            this.itemId = itemId;
            this.itemName = itemName;
            this.itemDesc = itemDesc;
            this.itemImage = itemImage;
            this.quantity = quantity;
            this.value = value;
            this.minDifficulty = minDifficulty;
            this.maxDifficulty = maxDifficulty;
            this.price = price;
            this.maxLevel = maxLevel;
        }

        /// <summary>
        /// This constructor sets only type, ID, name, description, quantity and value. Every other
        /// field keeps its default of zero or null.
        /// </summary>
        public ItemModel(ItemType _itemType, string _itemId, string _itemName, string _itemDesc, int _quantity, int _value)
        {
            this.itemType = _itemType;
            this.itemId = _itemId;
            this.itemName = _itemName;
            this.itemDesc = _itemDesc;
            this.quantity = _quantity;
            this.value = _value;
        }
    }
}
