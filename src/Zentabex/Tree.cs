using UnityEngine;
using SYNONEX;

namespace Zentabex
{
    /// <summary>
    /// A tree felled with tools. Every hit takes its damage off health, and at 0 the tree drops
    /// its contents and frees its cell.
    /// </summary>
    public class Tree : FieldThing
    {
        public int health;
        public string contents;

        public void TakeDamage(int damage, Direction _direction, bool isKnockBack, string from)
        {
            pm.pum.MakeCanvasMessageHud(this.gameObject.transform, damage.ToString(), Color.red, Vector3.zero);
            health -= damage;

            if (health <= 0)
            {
                // Null or empty contents spawn nothing.
                if (contents != null && !contents.Equals(string.Empty))
                {
                    ObjectProperty op   = new ObjectProperty();
                    op.objectId         = contents;
                    pm.om.SpawnObject(this.mapNode, MapObjectType.item, op, -1, 1, false);
                }

                pm.om.RemoveObjectInDic(this.mapNode, this.gameObject.GetInstanceID());

                pm.mm.map.SetObjectData(this.mapNode, MapObjectType.empty);
                pm.mm.map.UpdateGridValues(this.mapNode);

                Destroy(this.gameObject);
            }
        }
    }
}
