/*
 * Serializable stage definition. It holds act, stage and next stage numbers, name, difficulty,
 * enemy count, theme, map size, stage type and boss, plus tables for items, rocks and enemies.
 * Each table pairs a frequency list with a range list, and the three lookups return the ID whose
 * half-open range contains a rolled value, or an empty string. The constructor parses theme and
 * stage type from strings and leaves the tables and mapStartIndex unset. StageItemSet and
 * StageEnemySet are ID and frequency pairs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class StageModel
    {
        public int actNumber;
        public int stageNumber;
        public int nextStageNumber;
        public string name;
        public string description;
        public int difficulty;
        public int enemyCount;
        public StageTheme theme;
        public int mapWidth;
        public int mapHeight;
        public int mapStartIndex;
        public StageType stageType;
        public List<StageItemSet> item;
        public List<ItemRange> itemRangeList;
        public int maxItemRangeValue;
        public List<StageItemSet> rock;
        public List<ItemRange> rockRangeList;
        public int maxRockRangeValue;
        public List<StageEnemySet> enemy;
        public List<EnemyRange> enemyRangeList;
        public int maxEnemyRangeValue;
        public string boss;

        public StageModel(int actNumber, int stageNumber, int nextStageNumber, string name, string description, int difficulty, int enemyCount, string theme, int mapWidth, int mapHeight, string stageType, string boss)
        {
            this.actNumber = actNumber;
            this.stageNumber = stageNumber;
            this.nextStageNumber = nextStageNumber;
            this.name = name;
            this.description = description;
            this.difficulty = difficulty;
            this.enemyCount = enemyCount;
            // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not in
            // StageTheme.
            this.theme = (StageTheme)System.Enum.Parse(typeof(StageTheme), theme);
            this.mapWidth = mapWidth;
            this.mapHeight = mapHeight;
            // This parse follows the same rule: the exact StageType name is needed or it throws.
            this.stageType = (StageType)System.Enum.Parse(typeof(StageType), stageType);
            this.boss = boss;
        }

        /// <summary>
        /// The first range with start at or below the value and end above it wins. For example,
        /// with [0,30) and [30,100), a value of 30 gives the second enemy, and 100 or a negative
        /// value gives an empty string. enemyRangeList must be assigned first.
        /// </summary>
        public string GetEnemyIdUsingRangeValue(int value)
        {
            string enemyId = string.Empty;

            for (int i = 0; i < this.enemyRangeList.Count; i++)
            {
                if (value >= this.enemyRangeList[i].startValue && value < this.enemyRangeList[i].endValue)
                {
                    enemyId = this.enemyRangeList[i].enemyId;
                    break;
                }
            }

            return enemyId;
        }

        /// <summary>
        /// This uses the same half-open, first-match rule over itemRangeList, with an empty string
        /// when nothing matches.
        /// </summary>
        public string GetItemIdUsingRangeValue(int value)
        {
            string itemId = string.Empty;

            for (int i = 0; i < this.itemRangeList.Count; i++)
            {
                if (value >= this.itemRangeList[i].startValue && value < this.itemRangeList[i].endValue)
                {
                    itemId = this.itemRangeList[i].itemId;
                    break;
                }
            }

            return itemId;
        }

        /// <summary>
        /// Rocks reuse ItemRange, so a match returns the itemId of a rock range.
        /// </summary>
        public string GetRockIdUsingRangeValue(int value)
        {
            string itemId = string.Empty;

            for (int i = 0; i < this.rockRangeList.Count; i++)
            {
                if (value >= this.rockRangeList[i].startValue && value < this.rockRangeList[i].endValue)
                {
                    itemId = this.rockRangeList[i].itemId;
                    break;
                }
            }

            return itemId;
        }
    }

    /// <summary>
    /// Used for the item and rock lists here, and for drop lists in EnemyModel and ThingModel.
    /// </summary>
    [System.Serializable]
    public class StageItemSet
    {
        public string itemId;
        public int frequency;

        public StageItemSet(string itemId, int frequency)
        {
            this.itemId = itemId;
            this.frequency = frequency;
        }
    }

    [System.Serializable]
    public class StageEnemySet
    {
        public string enemyId;
        public int frequency;

        public StageEnemySet(string enemyId, int frequency)
        {
            this.enemyId = enemyId;
            this.frequency = frequency;
        }
    }
}
