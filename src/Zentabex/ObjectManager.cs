using SYNONEX;
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// Spawns field items and field things and keeps them by cell. It never writes map codes:
    /// those come from MakeMap or a save, and the callers that drop items set their own.
    /// </summary>
    public class ObjectManager : MonoBehaviour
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

        public FieldItem fieldItemPrefab;

        /// <summary>
        /// Spawned field objects by cell, [x][y].
        /// </summary>
        public Dictionary<int, Dictionary<int, List<GameObject>>> spawnedObjectDic = new Dictionary<int, Dictionary<int, List<GameObject>>>();

        // set when the boss falls; until then a boss stage's gate stays shut to the player
        public bool isGateOpened;

        /// <summary>
        /// Items and craft items take op.objectId as the item id; a durability of -1 is a new item
        /// at full durability. Things take op.objectId as the thing id. A box, chest, tree or rock
        /// without contents rolls them from its drop table, unless it comes from a save
        /// (isSaved), which keeps what was saved.
        /// </summary>
        public GameObject SpawnObject(MapNode mapNode, MapObjectType objectType, ObjectProperty op, int durability, int quantity, bool isSaved)
        {
            MapNode node = new MapNode(mapNode.x, mapNode.y);
            Vector3 position = pm.mm.GetPositionFromMapNode(node);
            GameObject spawned;

            if (objectType == MapObjectType.item || objectType == MapObjectType.craft)
            {
                ItemModel itemData = RepositoryManager.Instance.itemDictionary[op.objectId];
                FieldItem fieldItem = Instantiate(fieldItemPrefab, position, Quaternion.identity);
                fieldItem.itemType = itemData.itemType;
                fieldItem.itemId = itemData.itemId;
                fieldItem.itemName = itemData.itemName;
                fieldItem.itemDesc = itemData.itemDesc;
                fieldItem.durability = durability == -1 ? RepositoryManager.Instance.GetItemStats(itemData.itemId).durability : durability;
                fieldItem.quantity = quantity;
                fieldItem.value = itemData.value;
                fieldItem.isCraftItem = objectType == MapObjectType.craft;
                fieldItem.mapNode = node;
                fieldItem.direction = op.direction;
                spawned = fieldItem.gameObject;
            }
            else
            {
                spawned = Instantiate(RepositoryManager.Instance.thingPrefabDictionary[op.objectId], position, Quaternion.identity);
                FieldThing fieldThing = spawned.GetComponent<FieldThing>();
                fieldThing.data = RepositoryManager.Instance.thingDictionary[op.objectId];
                fieldThing.thingId = fieldThing.data.thingId;
                fieldThing.thingType = fieldThing.data.thingType;

                if (fieldThing is Box)
                {
                    ((Box)fieldThing).Init(node, op.direction, GetContents(fieldThing, op, isSaved));
                }
                else if (fieldThing is Chest)
                {
                    ((Chest)fieldThing).Init(node, op.direction, GetContents(fieldThing, op, isSaved));
                }
                else
                {
                    fieldThing.Init(node, op.direction);

                    if (fieldThing is Tree)
                    {
                        ((Tree)fieldThing).contents = GetContents(fieldThing, op, isSaved);
                    }
                    else if (fieldThing is Rock)
                    {
                        ((Rock)fieldThing).contents = GetContents(fieldThing, op, isSaved);
                    }
                    else if (fieldThing is Sign)
                    {
                        ((Sign)fieldThing).title = op.title;
                        ((Sign)fieldThing).message = op.message;
                    }
                    else if (fieldThing is Trap)
                    {
                        ((Trap)fieldThing).delay = op.delay;
                    }
                    else if (fieldThing is StageEvent)
                    {
                        ((StageEvent)fieldThing).message = op.message;
                    }
                    else if (fieldThing is NPC)
                    {
                        ((NPC)fieldThing).message = op.message;
                    }
                }
            }

            AddObjectInDic(node, spawned);
            return spawned;
        }

        /// <summary>
        /// Rolls from the shared generator: rewardRatio percent of things get an item from their
        /// drop table.
        /// </summary>
        private string GetContents(FieldThing fieldThing, ObjectProperty op, bool isSaved)
        {
            if (isSaved || !string.IsNullOrEmpty(op.contents))
            {
                return op.contents;
            }

            System.Random prng = GameManager.Instance.prng;
            if (prng.Next(0, 100) < fieldThing.data.rewardRatio)
            {
                return fieldThing.GetItemIdUsingRangeValue(prng.Next(0, fieldThing.data.maxItemRangeValue));
            }
            return string.Empty;
        }

        private void AddObjectInDic(MapNode mapNode, GameObject spawned)
        {
            if (!spawnedObjectDic.ContainsKey(mapNode.x))
            {
                spawnedObjectDic.Add(mapNode.x, new Dictionary<int, List<GameObject>>());
            }

            if (!spawnedObjectDic[mapNode.x].ContainsKey(mapNode.y))
            {
                spawnedObjectDic[mapNode.x].Add(mapNode.y, new List<GameObject>());
            }

            spawnedObjectDic[mapNode.x][mapNode.y].Add(spawned);
        }

        /// <summary>
        /// The cell's own list, or an empty one when nothing was ever spawned there.
        /// </summary>
        public List<GameObject> GetObjectsFromDic(MapNode mapNode)
        {
            if (spawnedObjectDic.ContainsKey(mapNode.x) && spawnedObjectDic[mapNode.x].ContainsKey(mapNode.y))
            {
                return spawnedObjectDic[mapNode.x][mapNode.y];
            }
            return new List<GameObject>();
        }

        public void RemoveObjectInDic(MapNode mapNode, int instanceId)
        {
            GetObjectsFromDic(mapNode).RemoveAll(o => o.GetInstanceID() == instanceId);
        }

        /// <summary>
        /// Damages the damageable things (boxes, doors) on those cells, each once, even a door
        /// listed under several of them.
        /// </summary>
        public void AttackOnGrids(List<MapNode> grids, int damage, Direction direction, bool isKnockBack, string from)
        {
            List<IDamageable> hitThings = new List<IDamageable>();

            foreach (MapNode grid in grids)
            {
                // a copy: a broken thing may leave the list
                foreach (GameObject o in GetObjectsFromDic(grid).ToArray())
                {
                    IDamageable thing = o != null ? o.GetComponent<IDamageable>() : null;
                    if (thing != null && !hitThings.Contains(thing))
                    {
                        hitThings.Add(thing);
                        thing.TakeDamage(damage, direction, isKnockBack, from);
                    }
                }
            }
        }

        /// <summary>
        /// Opens every closed door on the map: the boss stage's gate.
        /// </summary>
        public void OpenGate()
        {
            isGateOpened = true;
            foreach (Dictionary<int, List<GameObject>> column in spawnedObjectDic.Values)
            {
                foreach (List<GameObject> objects in column.Values)
                {
                    foreach (GameObject o in objects)
                    {
                        Door door = o.GetComponent<Door>();
                        if (door != null && !door.isOpen)
                        {
                            door.Interaction();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each craft item on the field shows its name and price, the price green when the coins
        /// are enough and red when short.
        /// </summary>
        public void UpdateCraftItemMessage()
        {
            int coin = ScoreManager.Instance.GetCoinBalance();

            foreach (Dictionary<int, List<GameObject>> column in spawnedObjectDic.Values)
            {
                foreach (List<GameObject> objects in column.Values)
                {
                    foreach (GameObject o in objects)
                    {
                        FieldItem fieldItem = o.GetComponent<FieldItem>();
                        if (fieldItem != null && fieldItem.isCraftItem && !fieldItem.dead)
                        {
                            int price = RepositoryManager.Instance.itemDictionary[fieldItem.itemId].price;
                            string color = coin >= price ? "#92CE3E" : "#CE3E3E";
                            fieldItem.Speak(LanguageManager.Instance.GetTranslate(fieldItem.itemId),
                                "<color=" + color + ">" + price + "</color> " + LanguageManager.Instance.GetTranslate("ui_coin"), true);
                        }
                    }
                }
            }
        }
    }
}
