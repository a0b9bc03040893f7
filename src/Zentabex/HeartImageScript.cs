/*
 * Switches one heart icon between the full sprite, the half sprite and hidden, using the codes 2,
 * 1 and 0 that HealthHUD sends. Any other value leaves the image as it was.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class HeartImageScript : MonoBehaviour
    {
        public Sprite fullHeart;
        public Sprite halfHeart;
        public Image heartImage;
        public Animator animator;

        public void SetImageActive(int value)
        {
            if (value == 2)
            {
                heartImage.enabled = true;
                heartImage.sprite = fullHeart;
            }
            else if (value == 1)
            {
                heartImage.enabled = true;
                heartImage.sprite = halfHeart;
            }
            else if (value == 0)
            {
                heartImage.enabled = false;
            }
        }
    }
}
