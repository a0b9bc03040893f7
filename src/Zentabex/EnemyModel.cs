/*
 * Serializable definition of one enemy type. It holds combat stats, sight, enums for movement,
 * rotation, attack and weapon, flags for floating, facing, shield and knock-back, and experience
 * and reward values. It also has drop tables whose fields the constructor does not set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class EnemyModel
    {
        public int order;
        public string enemyId;
        public string enemyName;
        public int attack;
        public int hp;
        public int defense;
        public int sight;

        public EnemyMovementType movementType;
        public EnemyRotationType rotationType;
        public EnemyAttackType attackType;
        public bool isFloating;
        public bool hasDirection;
        public bool hasShield;
        public EnemyWeaponType weaponType;

        public int exp;
        /// <summary>
        /// The true default is overwritten whenever the constructor runs, because it assigns this
        /// field from its argument.
        /// </summary>
        public bool isKnockBackable = true;
        public bool isKnockBackAttack;

        /// <summary>
        /// EnemyPanel displays this value followed by a percent sign.
        /// </summary>
        public int rewardRatio;

        /// <summary>
        /// These three fields are not set by the constructor and stay null or zero until other code
        /// assigns them. Each ItemRange covers startValue inclusive to endValue exclusive.
        /// </summary>
        public List<StageItemSet> item;
        public List<ItemRange> itemRangeList;
        public int maxItemRangeValue;

        /// <summary>
        /// The parameters take defense before hp, the reverse of the field order, so callers must
        /// pass them in this order.
        /// </summary>
        public EnemyModel(int order, string enemyId, string enemyName, int attack, int defense, int hp, int exp, int sight, int rewardRatio, EnemyAttackType attackType, EnemyMovementType movementType, EnemyRotationType rotationType, EnemyWeaponType weaponType, bool isFloating, bool isKnockBackable, bool isKnockBackAttack, bool hasDirection, bool hasShield)
        {
            this.order = order;
            this.enemyId = enemyId;
            this.enemyName = enemyName;
            this.attack = attack;
            this.defense = defense;
            this.hp = hp;
            this.exp = exp;
            this.sight = sight;
            this.rewardRatio = rewardRatio;
            this.attackType = attackType;
            this.movementType = movementType;
            this.rotationType = rotationType;
            this.weaponType = weaponType;
            this.isFloating = isFloating;
            this.isKnockBackable = isKnockBackable;
            this.isKnockBackAttack = isKnockBackAttack;
            this.hasDirection = hasDirection;
            this.hasShield = hasShield;
        }
    }
}
