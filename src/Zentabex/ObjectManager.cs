using SYNONEX;
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    public class ObjectManager : MonoBehaviour
    {
        /// <summary>
        /// Spawned field objects by cell, [x][y].
        /// </summary>
        public Dictionary<int, Dictionary<int, List<GameObject>>> spawnedObjectDic = new Dictionary<int, Dictionary<int, List<GameObject>>>();

        public void SpawnObject(MapNode mapNode, MapObjectType objectType, ObjectProperty op, int durability, int quantity, bool isSaved)
        {
            throw new System.NotImplementedException();
        }

        public List<GameObject> GetObjectsFromDic(MapNode mapNode)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveObjectInDic(MapNode mapNode, int instanceId)
        {
            throw new System.NotImplementedException();
        }

        public void AttackOnGrids(List<MapNode> grids, int damage, Direction direction, bool isKnockBack, string from)
        {
            throw new System.NotImplementedException();
        }

        public void OpenGate()
        {
            throw new System.NotImplementedException();
        }

        public void UpdageCraftItemMessage()
        {
            throw new System.NotImplementedException();
        }
    }
}
