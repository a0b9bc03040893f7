/*
 * Serializable records for one saved run. SaveData gathers the seed, stage, player state,
 * inventory slots, enemies, objects, score and quest progress, and SaveEnemyData and
 * SaveObjectData each describe one entry of its lists. SaveManager writes these with
 * BinaryFormatter, which requires every type reachable from SaveData to be marked serializable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class SaveData
    {
        public string seed;
        public GameDifficulty gameDifficulty;
        public int stageNumber;
        public int nextStageNumber;
        public string characterId;
        public int startingHealth;
        public MapNode playerMapNode;
        public int health;
        public bool isRevived;
        public List<Slot> equipmentSlots;
        public List<Slot> materialSlots;
        public List<Slot> instantSlots;
        public List<SaveEnemyData> enemyData;
        public List<SaveObjectData> objectData;
        /// <summary>
        /// A rectangular two-dimensional array; on load the binder checks its element type, int,
        /// which it allows.
        /// </summary>
        public int[,] objects;
        /// <summary>
        /// ScoreStruct is a struct, so the save holds its own copy of the score fields.
        /// </summary>
        public ScoreStruct scoreData;
        public string questId;
        public int questValue;
    }

    [System.Serializable]
    public class SaveEnemyData
    {
        public MapNode mapNode;
        public Direction direction;
        public string enemyId;
        public int health;
        public bool isBoss;

        /// <summary>
        /// BinaryFormatter restores fields directly on load without calling this constructor, so
        /// the constructor plays no part in loading.
        /// </summary>
        public SaveEnemyData(MapNode mapNode, Direction direction, string enemyId, int health, bool isBoss)
        {
            this.mapNode    = mapNode;
            this.direction  = direction;
            this.enemyId    = enemyId;
            this.health     = health;
            this.isBoss     = isBoss;
        }
    }

    [System.Serializable]
    public class SaveObjectData
    {
        public MapObjectType objectType;
        public MapNode mapNode;
        public Direction direction;
        public string objectId;
        public bool boolValue;
        public int integerValue1;
        public int integerValue2;
        public float floatValue1;
        public string stringValue1;
        public string stringValue2;

        /// <summary>
        /// The slots are copied as given, and nothing in this class ties them to a particular
        /// objectType.
        /// </summary>
        public SaveObjectData(MapObjectType objectType, MapNode mapNode, Direction direction, string objectId, bool boolValue, int integerValue1, 
            int integerValue2, float floatValue1, string stringValue1, string stringValue2)
        {
            this.objectType     = objectType;
            this.mapNode        = mapNode;
            this.direction      = direction;
            this.objectId       = objectId;
            this.boolValue      = boolValue;
            this.integerValue1  = integerValue1;
            this.integerValue2  = integerValue2;
            this.floatValue1    = floatValue1;
            this.stringValue1   = stringValue1;
            this.stringValue2   = stringValue2;
        }
    }
}
