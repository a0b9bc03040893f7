/*
 * Describes an enemy weapon as an ItemModel with a type, damage and a list of attack cells. The
 * constructor stores type and damage, then InitRange builds a straight line of offsets with x 0
 * and y from -1 downward. The reach is 1 for fist, 2 for spear and longsword, 3 for bow and 4 for
 * firebreath. Longsword and firebreath hit multiple targets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class EnemyWeaponModel : ItemModel
    {
        public EnemyWeaponType weaponType;
        public int damage;
        public bool isMultipleHit;

        public List<MapNode> range = new List<MapNode>();

        /// <summary>
        /// No base constructor with arguments is called, so the inherited ItemModel fields keep
        /// their defaults.
        /// </summary>
        public EnemyWeaponModel(EnemyWeaponType _weaponType, int _damage)
        {
            weaponType = _weaponType;
            damage = _damage;

            InitRange();
        }

        public void InitRange()
        {
            // Clearing first means calling InitRange again after changing weaponType replaces the
            // cells instead of adding more.
            range.Clear();
            if(weaponType == EnemyWeaponType.fist)
            {
                range.Add(new MapNode(0, -1));
                isMultipleHit = false;
            }

            else if(weaponType == EnemyWeaponType.spear)
            {
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                isMultipleHit = false;
            }

            else if (weaponType == EnemyWeaponType.bow)
            {
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                range.Add(new MapNode(0, -3));
                isMultipleHit = false;
            }


            else if (weaponType == EnemyWeaponType.firebreath)
            {
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                range.Add(new MapNode(0, -3));
                range.Add(new MapNode(0, -4));
                isMultipleHit = true;
            }

            else if (weaponType == EnemyWeaponType.longsword)
            {
                range.Add(new MapNode(0, -1));
                range.Add(new MapNode(0, -2));
                isMultipleHit = true;
            }

            else if(weaponType == EnemyWeaponType.none)
            {
                // The none type leaves range empty. A weapon type not listed here also leaves
                // range empty and keeps isMultipleHit unchanged.
                isMultipleHit = false;
            }
        }
    }
}
