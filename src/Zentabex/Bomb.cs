using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// A bomb placed on a cell. After delay seconds it explodes on its cell and the eight cells
    /// around it, hurting enemies, boxes and doors, and the player too, as "Bomb".
    /// </summary>
    public class Bomb : MonoBehaviour
    {
        public float delay = 2f;

        private PlayManager pm;
        private MapNode mapNode;

        public void Init(MapNode _grid)
        {
            pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            // x and y are copied, so the player walking away does not move the bomb
            mapNode = new MapNode(_grid.x, _grid.y);

            Invoke("Explode", delay);
        }

        private void Explode()
        {
            List<MapNode> grids = new List<MapNode>();

            for (int x = mapNode.x - 1; x <= mapNode.x + 1; x++)
            {
                for (int y = mapNode.y - 1; y <= mapNode.y + 1; y++)
                {
                    if (x >= 0 && x < pm.mm.map.width && y >= 0 && y < pm.mm.map.height)
                    {
                        grids.Add(new MapNode(x, y));
                    }
                }
            }

            // The bomb's attack stat is its damage
            int damage = RepositoryManager.Instance.GetItemStats("bomb").attack;

            pm.em.AttackOnGrids(grids, true, damage, mapNode, true, "Bomb");
            pm.om.AttackOnGrids(grids, damage, Direction.None, true, "Bomb");

            pm.cc.Shake(0.1f, 0.3f);

            Destroy(this.gameObject);
        }
    }
}
