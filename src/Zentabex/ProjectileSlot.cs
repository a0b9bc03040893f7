/*
 * Tints one projectile slot icon with activeColor when SetProjectileActive receives true and with
 * disableColor when it receives false.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Zentabex
{
    public class ProjectileSlot : MonoBehaviour
    {
        public Color activeColor;
        public Color disableColor;

        public Image projectileImage;

        public void SetProjectileActive(bool value)
        {
            if (value)
            {
                projectileImage.color = activeColor;
            }
            else
            {
                projectileImage.color = disableColor;
            }
        }
    }
}
