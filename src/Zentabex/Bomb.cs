using UnityEngine;

namespace Zentabex
{
    public class Bomb : MonoBehaviour
    {
        public void Init(MapNode _grid)
        {
            throw new System.NotImplementedException();
        }
    }
}
