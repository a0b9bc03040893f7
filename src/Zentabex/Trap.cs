using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// A hazard on a walkable cell: it hurts the player each time they have stood on it for delay
    /// seconds.
    /// </summary>
    public class Trap : FieldThing
    {
        public float delay;
        public int damage = 1;

        private float standingTime;

        private void Update()
        {
            Player player = pm.prm.player;

            if (player == null || player.mapNode.x != this.mapNode.x || player.mapNode.y != this.mapNode.y)
            {
                standingTime = 0;
                return;
            }

            standingTime += Time.deltaTime;
            if (standingTime >= delay)
            {
                standingTime = 0;
                player.TakeDamage(damage, player.direction, false, "Trap");
            }
        }
    }
}
