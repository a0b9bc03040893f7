namespace Zentabex
{
    /// <summary>
    /// A cell of the map grid. A class, so copies are made by copying x and y.
    /// </summary>
    [System.Serializable]
    public class MapNode
    {
        public int x;
        public int y;

        public MapNode(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
