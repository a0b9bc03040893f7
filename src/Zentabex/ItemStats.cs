namespace Zentabex
{
    /// <summary>
    /// Stats of an item at its current level.
    /// </summary>
    [System.Serializable]
    public class ItemStats
    {
        public int attack;
        public int defense;
        public int efficiency;
        public int hp;
        public int durability;
        public AttackSpeed attackSpeed;
    }
}
