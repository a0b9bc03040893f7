/*
 * Extends ItemModel with weapon traits and builds a weapon's attack pattern as cell offsets.
 * InitRange rewrites range from weaponType and also overwrites isMultipleHit, so after it runs
 * that flag follows the weapon type rather than the constructor argument. Bow and crossbow ranges
 * depend on projectileRange, so that field must be set before InitRange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class WeaponModel : ItemModel
    {
        public WeaponType weaponType;
        public bool isMultipleHit;
        public bool isPiercing;
        public bool isKnockBack;
        public bool isReloadingType;
        public int capacity;
        public int projectileRange;

        public List<MapNode> range = new List<MapNode>();

        /// <summary>
        /// The parameterless form leaves every weapon field at its default and range empty until
        /// InitRange runs.
        /// </summary>
        public WeaponModel()
        {

        }

        /// <summary>
        /// Passes the shared item fields to ItemModel and stores the weapon-only ones; range is not
        /// built here.
        /// </summary>
        public WeaponModel(ItemType itemType, ItemQuality itemQuality, int order, string itemId, string itemName, string itemDesc, string itemImage, int quantity, int value, int minDifficulty, int maxDifficulty, int price, int maxLevel, WeaponType weaponType, bool isMultipleHit, bool isPiercing, bool isReloadingType, bool isKnockBack, int capacity, int projectileRange) : base(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel)
        {
            this.weaponType = weaponType;
            this.isMultipleHit = isMultipleHit;
            this.isPiercing = isPiercing;
            this.isReloadingType = isReloadingType;
            this.isKnockBack = isKnockBack;
            this.capacity = capacity;
            this.projectileRange = projectileRange;
        }

        public void InitRange()
        {
            // Cleared first so that repeated calls rebuild the range rather than append to it; a
            // weaponType that matches no branch leaves range empty and isMultipleHit unchanged.
            range.Clear();

            if(weaponType == WeaponType.dagger || weaponType == WeaponType.fist || weaponType == WeaponType.warhammer)
            {
                // Offsets are relative cells. Every pattern here extends along negative y with x
                // to either side, so (0, -1) is the nearest cell on that line.
                range.Add(new MapNode(0, -1));
                isMultipleHit = false;
            }
            else if (weaponType == WeaponType.broadsword)
            {
                // Three cells side by side, one step out.
                range.Add(new MapNode(-1, -1));
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(1, -1));
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.waraxe)
            {
                // The broadsword row plus a second cell straight out at (0, -2), four cells in
                // all.
                range.Add(new MapNode(-1, -1));
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                range.Add(new MapNode(1, -1));                
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.longsword)
            {
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.spear)
            {
                // The same two cells as longsword; only isMultipleHit differs.
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                isMultipleHit = false;
            }
            else if (weaponType == WeaponType.bow)
            {
                // A projectileRange of 4 gives (0, -1) through (0, -4); zero or a negative value
                // leaves the range empty.
                for(int i = 0; i < projectileRange; i++)
                {
                    range.Add(new MapNode(0, -(i + 1)));
                }
                isMultipleHit = false;
            }
            else if (weaponType == WeaponType.crossbow)
            {
                // Built exactly like the bow.
                for (int i = 0; i < projectileRange; i++)
                {
                    range.Add(new MapNode(0, -(i + 1)));
                }
                isMultipleHit = false;
            }
            else if (weaponType == WeaponType.shotgun)
            {
                // A widening cone of 1, then 3, then 5 cells over three rows, nine cells in all.
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(-1, -2));
                range.Add(new MapNode(0, -2));
                range.Add(new MapNode(1, -2));
                range.Add(new MapNode(-2, -3));
                range.Add(new MapNode(-1, -3));
                range.Add(new MapNode(0, -3));
                range.Add(new MapNode(1, -3));
                range.Add(new MapNode(2, -3));
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.staff_short)
            {
                // The same two cells as longsword.
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.staff_long)
            {
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                range.Add(new MapNode(0, -3));
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.staff_battle)
            {
                // The same three-cell row as broadsword.
                range.Add(new MapNode(-1, -1));
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(1, -1));
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.staff_war)
            {
                // The same four cells as waraxe, added in a different order.
                range.Add(new MapNode(-1, -1));
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(1, -1));
                range.Add(new MapNode(0, -2));
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.wand_burnt)
            {
                // The same three-cell line as staff_long.
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                range.Add(new MapNode(0, -3));
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.wand_bone)
            {
                // A straight line four cells long, the longest fixed line here.
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                range.Add(new MapNode(0, -3));
                range.Add(new MapNode(0, -4));
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.wand_tomb)
            {
                // Two diagonals only, skipping the straight line: (-1, -1), (-2, -2), (1, -1) and
                // (2, -2).
                range.Add(new MapNode(-1, -1));
                range.Add(new MapNode(-2, -2));
                range.Add(new MapNode(1, -1));
                range.Add(new MapNode(2, -2));
                isMultipleHit = true;
            }
            else if (weaponType == WeaponType.wand_ghost)
            {
                // Combines the three-cell straight line with the wand_tomb diagonals, seven cells
                // in all.
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                range.Add(new MapNode(0, -3));
                range.Add(new MapNode(-1, -1));
                range.Add(new MapNode(-2, -2));
                range.Add(new MapNode(1, -1));
                range.Add(new MapNode(2, -2));
                isMultipleHit = true;
            }

        }
    }

}
