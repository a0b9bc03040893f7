/*
 * Passes each trigger entry on this object to the linked projectile's hit handler.
 */
using UnityEngine;


namespace Zentabex
{
    public class ProjectileTip : MonoBehaviour
    {
        public Projectile projectile;
        private void OnTriggerEnter(Collider other)
        {
            projectile.OnProjectileHit(other);
        }
    }
}
