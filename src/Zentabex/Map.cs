namespace Zentabex
{
    /// <summary>
    /// The grid of one stage: terrain codes (8 or less is walkable ground), object codes
    /// (MapObjectType values) and the walkability that path finding reads.
    /// </summary>
    public class Map
    {
        public static int sectorHeight = 10;

        public int width;
        public int height;
        public int[,] terrain;
        public int[,] objects;
        public bool[,] walkable;

        public Map(int width, int height)
        {
            this.width = width;
            this.height = height;
            this.terrain = new int[width, height];
            this.objects = new int[width, height];
            this.walkable = new bool[width, height];
        }

        public void SetObjectData(MapNode mapNode, MapObjectType objectType)
        {
            objects[mapNode.x, mapNode.y] = (int)objectType;
        }

        /// <summary>
        /// A cell is walkable for path finding by the rule the player steps by: ground (terrain 8
        /// or less) that is empty, standable, an item or a craft item.
        /// </summary>
        public void UpdateGridValues(MapNode mapNode)
        {
            int code = objects[mapNode.x, mapNode.y];
            walkable[mapNode.x, mapNode.y] = terrain[mapNode.x, mapNode.y] < 9 &&
                (code == (int)MapObjectType.empty || code == (int)MapObjectType.standable ||
                code == (int)MapObjectType.item || code == (int)MapObjectType.craft);
        }
    }
}
