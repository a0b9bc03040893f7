using SYNONEX;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// Builds the stage's map from its Tiled map and the run's seed, renders the terrain around
    /// the player and spawns what the map holds.
    /// </summary>
    public class MapManager : MonoBehaviour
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

        public Map map;
        // one parent per sector of Map.sectorHeight rows, for the enemies spawned in it
        public List<Transform> enemySectorList = new List<Transform>();
        // terrain blocks by sector; only the player's sector and its neighbours are kept
        public Dictionary<int, Transform> renderedSectors = new Dictionary<int, Transform>();

        // what MakeMap placed, spawned later by SpawnObjects(StageModel)
        private List<KeyValuePair<MapNode, ObjectProperty>> spawnList = new List<KeyValuePair<MapNode, ObjectProperty>>();

        #region Map
        /// <summary>
        /// The same seed and stage give the same map: the generator is seeded here, and every draw
        /// of the layout comes from it in a fixed order. Objects with an empty objectId are drawn
        /// from the stage's tables by their type (enemy, item, else a rock), and enemyCount more
        /// enemies are put on free ground above the start sector.
        /// </summary>
        public void MakeMap(int stageNumber, string seed)
        {
            GameManager.Instance.InitRandomGenerator(seed, stageNumber);
            System.Random prng = GameManager.Instance.prng;

            StageModel stageData = RepositoryManager.Instance.GetStageData(stageNumber);
            map = new Map(stageData.mapWidth, stageData.mapHeight);
            spawnList.Clear();

            for (int x = 0; x < map.width; x++)
            {
                for (int y = 0; y < map.height; y++)
                {
                    map.SetObjectData(new MapNode(x, y), MapObjectType.empty);
                }
            }

            string path = Application.streamingAssetsPath + "/maps/map" + stageData.mapStartIndex + ".json";
            TiledMap tiledMap = JsonConvert.DeserializeObject<TiledMap>(File.ReadAllText(path));

            foreach (Layer layer in tiledMap.layers)
            {
                if (layer.type == LayerType.tilelayer)
                {
                    for (int i = 0; i < layer.data.Count; i++)
                    {
                        map.terrain[i % map.width, i / map.width] = layer.data[i];
                    }
                }
                else
                {
                    foreach (TiledObject tiledObject in layer.objects)
                    {
                        // The maps are 9 cells wide while TiledObject.index counts 10 cells a row,
                        // so the cell is taken from x and y (the object's bottom edge) instead.
                        MapNode mapNode = new MapNode(tiledObject.x / tiledMap.tilewidth, tiledObject.y / tiledMap.tileheight - 1);
                        ObjectProperty op = tiledObject.properties;

                        if (string.IsNullOrEmpty(op.objectId))
                        {
                            if (op.objectType == MapObjectType.enemy)
                            {
                                op.objectId = stageData.GetEnemyIdUsingRangeValue(prng.Next(0, stageData.maxEnemyRangeValue));
                            }
                            else if (op.objectType == MapObjectType.item)
                            {
                                op.objectId = stageData.GetItemIdUsingRangeValue(prng.Next(0, stageData.maxItemRangeValue));
                            }
                            else
                            {
                                op.objectId = stageData.GetRockIdUsingRangeValue(prng.Next(0, stageData.maxRockRangeValue));
                            }
                        }

                        AddSpawn(mapNode, op);
                    }
                }
            }

            // The player starts in the sector of row height - (sectorHeight + 1); random enemies
            // only go to the sectors above it.
            int startSectorRow = (map.height - (Map.sectorHeight + 1)) / Map.sectorHeight * Map.sectorHeight;
            List<MapNode> freeCells = new List<MapNode>();
            for (int y = 0; y < startSectorRow; y++)
            {
                for (int x = 0; x < map.width; x++)
                {
                    if (map.terrain[x, y] <= 8 && map.objects[x, y] == (int)MapObjectType.empty)
                    {
                        freeCells.Add(new MapNode(x, y));
                    }
                }
            }

            for (int i = 0; i < stageData.enemyCount && freeCells.Count > 0; i++)
            {
                int cellIndex = prng.Next(0, freeCells.Count);
                ObjectProperty op = new ObjectProperty();
                op.objectType = MapObjectType.enemy;
                op.direction = Direction.Down;
                op.objectId = stageData.GetEnemyIdUsingRangeValue(prng.Next(0, stageData.maxEnemyRangeValue));
                AddSpawn(freeCells[cellIndex], op);
                freeCells.RemoveAt(cellIndex);
            }

            enemySectorList.Clear();
            for (int sector = 0; sector <= (map.height - 1) / Map.sectorHeight; sector++)
            {
                Transform sectorTransform = new GameObject("EnemySector" + sector).transform;
                sectorTransform.SetParent(transform);
                enemySectorList.Add(sectorTransform);
            }
        }

        private void AddSpawn(MapNode mapNode, ObjectProperty op)
        {
            map.SetObjectData(mapNode, op.objectType);
            spawnList.Add(new KeyValuePair<MapNode, ObjectProperty>(mapNode, op));
        }

        /// <summary>
        /// Cell x runs along world x and the rows run down the world z axis, so row 0 is the far
        /// (top) end of the map and facing Up looks along +z.
        /// </summary>
        public Vector3 GetPositionFromMapNode(MapNode mapNode)
        {
            return new Vector3(mapNode.x, 0f, map.height - 1 - mapNode.y);
        }
        #endregion

        #region Terrain
        /// <summary>
        /// Keeps the blocks of the player's sector and the sectors right above and below it;
        /// sectors that are farther are destroyed, and missing near ones are built.
        /// </summary>
        public void RenderTerrains(int playerRow, StageModel stageData)
        {
            int playerSector = playerRow / Map.sectorHeight;
            ThemeInfo themeInfo = RepositoryManager.Instance.themeDictionary[stageData.theme];

            for (int sector = 0; sector <= (map.height - 1) / Map.sectorHeight; sector++)
            {
                bool isNear = Mathf.Abs(sector - playerSector) <= 1;

                if (isNear && !renderedSectors.ContainsKey(sector))
                {
                    renderedSectors.Add(sector, RenderSector(sector, themeInfo));
                }
                else if (!isNear && renderedSectors.ContainsKey(sector))
                {
                    Destroy(renderedSectors[sector].gameObject);
                    renderedSectors.Remove(sector);
                }
            }
        }

        private Transform RenderSector(int sector, ThemeInfo themeInfo)
        {
            Transform sectorTransform = new GameObject("TerrainSector" + sector).transform;
            sectorTransform.SetParent(transform);

            Dictionary<int, Block> blockPrefabs = new Dictionary<int, Block>();
            foreach (BlockInfo blockInfo in themeInfo.block)
            {
                blockPrefabs[blockInfo.tileId] = Resources.Load<Block>("block/" + blockInfo.blockName);
            }

            for (int y = sector * Map.sectorHeight; y < (sector + 1) * Map.sectorHeight && y < map.height; y++)
            {
                for (int x = 0; x < map.width; x++)
                {
                    if (!blockPrefabs.ContainsKey(map.terrain[x, y]))
                    {
                        continue;
                    }

                    MapNode mapNode = new MapNode(x, y);
                    Block block = Instantiate(blockPrefabs[map.terrain[x, y]], GetPositionFromMapNode(mapNode), Quaternion.identity, sectorTransform);
                    block.mapNode = mapNode;

                    // checkered tops
                    if ((x + y) % 2 == 0)
                    {
                        block.SetBlockTopBrightColor();
                    }
                    else
                    {
                        block.SetBlockTopDarkColor();
                    }
                }
            }

            return sectorTransform;
        }
        #endregion

        #region Spawn
        public void InitPathFinding(StageModel stageData)
        {
            for (int x = 0; x < map.width; x++)
            {
                for (int y = 0; y < map.height; y++)
                {
                    map.UpdateGridValues(new MapNode(x, y));
                }
            }
        }

        public void SpawnObjects(StageModel stageData)
        {
            foreach (KeyValuePair<MapNode, ObjectProperty> spawn in spawnList)
            {
                ObjectProperty op = spawn.Value;

                if (op.objectType == MapObjectType.enemy)
                {
                    pm.em.SpawnEnemy(spawn.Key, op, GameManager.Instance.GetGameDifficulty());
                }
                else
                {
                    pm.om.SpawnObject(spawn.Key, op.objectType, op, op.durability, 1, false);
                }
            }

            pm.om.UpdateCraftItemMessage();
        }

        /// <summary>
        /// The inverse of PlayManager.SaveGame: enemies with their health, items with durability
        /// and quantity, and each thing with the values it saved.
        /// </summary>
        public void SpawnObjects(SaveData saveData)
        {
            foreach (SaveEnemyData enemyData in saveData.enemyData)
            {
                pm.em.SpawnEnemy(enemyData.mapNode, enemyData, saveData.gameDifficulty);
            }

            foreach (SaveObjectData objectData in saveData.objectData)
            {
                ObjectProperty op = new ObjectProperty();
                op.objectId = objectData.objectId;
                op.objectType = objectData.objectType;
                op.direction = objectData.direction;
                op.contents = objectData.stringValue1;
                op.title = objectData.stringValue1;
                op.message = objectData.stringValue2;
                op.delay = objectData.floatValue1;

                GameObject spawned = pm.om.SpawnObject(objectData.mapNode, objectData.objectType, op, objectData.integerValue1, objectData.integerValue2, true);
                FieldThing fieldThing = spawned.GetComponent<FieldThing>();

                if (fieldThing is Tree)
                {
                    ((Tree)fieldThing).health = objectData.integerValue1;
                }
                else if (fieldThing is Rock)
                {
                    ((Rock)fieldThing).health = objectData.integerValue1;
                }
                else if (fieldThing is NPC)
                {
                    ((NPC)fieldThing).isInteracted = objectData.boolValue;
                }
                else if (fieldThing is Door)
                {
                    ((Door)fieldThing).isOpen = objectData.boolValue;
                }
                else if (fieldThing is Shrine)
                {
                    Shrine shrine = (Shrine)fieldThing;
                    shrine.isInteracted = objectData.boolValue;
                    shrine.light.gameObject.SetActive(objectData.boolValue);
                }
                else if (fieldThing is StageEvent)
                {
                    // a stage event saves its message first
                    ((StageEvent)fieldThing).message = objectData.stringValue1;
                }
            }

            pm.om.UpdateCraftItemMessage();
        }
        #endregion
    }
}
