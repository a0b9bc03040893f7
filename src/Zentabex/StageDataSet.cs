/*
 * A serializable pair of 2D integer grids, terrain and objects; the constructor keeps the given
 * array references rather than copies.
 */
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class StageDataSet
    {
        public int[,] terrainData;
        public int[,] objectsData;

        public StageDataSet(int[,] _terrainData, int[,] _objectsData)
        {
            this.terrainData    = _terrainData;
            this.objectsData    = _objectsData;
        }
    }
}
