/*
 * A placed map object with a grid position, a facing and a data model. Init copies a grid position
 * into the inherited mapNode and applies a facing. SetDirection turns Random into one of four
 * directions, rotates body about the Y axis in 90-degree steps and stores the result.
 * GetItemIdUsingRangeValue maps a rolled number to an item ID through data's range list.
 */
using UnityEngine;

namespace Zentabex
{
    public class FieldThing : Entity
    {
        public Transform body;
        // Data
        public ThingType thingType;
        public string thingId;
        public ThingModel data;

        


        public void Init(MapNode _grid, Direction _direction)
        {
            // The x and y values are copied into the existing mapNode rather than replacing it
            // with the passed node.
            this.mapNode.x = _grid.x;
            this.mapNode.y = _grid.y;

            this.SetDirection(_direction);
        }

        public void SetDirection(Direction _direction)
        {
            Quaternion rotation = Quaternion.identity;
            if (_direction == Direction.Random)
            {
                // The int overload excludes the upper bound, so rand is 0 to 3 and each value maps
                // to exactly one direction.
                int rand = Random.Range(0, 4);
                if (rand == 0)
                {
                    _direction = Direction.Up;
                }
                else if (rand == 1)
                {
                    _direction = Direction.Right;
                }
                else if (rand == 2)
                {
                    _direction = Direction.Down;
                }
                else if (rand == 3)
                {
                    _direction = Direction.Left;
                }
            }

            // Up, Right, Down and Left become 0, 90, 180 and 270 degrees about Y. Any other value
            // keeps the identity rotation.
            if (_direction == Direction.Up)
            {
                rotation = Quaternion.Euler(0, 0, 0);
            }

            else if (_direction == Direction.Right)
            {
                rotation = Quaternion.Euler(0, 90, 0);
            }

            else if (_direction == Direction.Down)
            {
                rotation = Quaternion.Euler(0, 180, 0);
            }

            else if (_direction == Direction.Left)
            {
                rotation = Quaternion.Euler(0, 270, 0);
            }

            // Body is optional. The direction is still stored when it is missing.
            if (this.body != null)
            {
                this.body.transform.rotation = rotation;
            }

            // When the input is Random, the resolved direction is stored instead.
            this.direction = _direction;
        }

        public string GetItemIdUsingRangeValue(int value)
        {
            string itemId = string.Empty;

            for (int i = 0; i < this.data.itemRangeList.Count; i++)
            {
                // The ranges are half-open and the first match wins. For example, with [0,10) for
                // A and [10,25) for B, a value of 10 returns B, and 25 returns an empty string.
                // data and its itemRangeList must already be set.
                if (value >= this.data.itemRangeList[i].startValue && value < this.data.itemRangeList[i].endValue)
                {
                    itemId = this.data.itemRangeList[i].itemId;
                    break;
                }
            }

            return itemId;
        }

    }
}
