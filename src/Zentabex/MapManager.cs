using SYNONEX;
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    public class MapManager : MonoBehaviour
    {
        public Map map;
        public List<Transform> enemySectorList = new List<Transform>();

        public void MakeMap(int stageNumber, string seed)
        {
            throw new System.NotImplementedException();
        }

        public void RenderTerrains(int playerRow, StageModel stageData)
        {
            throw new System.NotImplementedException();
        }

        public void InitPathFinding(StageModel stageData)
        {
            throw new System.NotImplementedException();
        }

        public void SpawnObjects(StageModel stageData)
        {
            throw new System.NotImplementedException();
        }

        public void SpawnObjects(SaveData saveData)
        {
            throw new System.NotImplementedException();
        }

        public Vector3 GetPositionFromMapNode(MapNode mapNode)
        {
            throw new System.NotImplementedException();
        }
    }
}
