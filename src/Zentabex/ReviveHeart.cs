/*
 * Fires the animator's pop trigger 0.1 seconds plus the given delay after Init, through a
 * name-based Invoke of StartAnimation.
 */
using UnityEngine;

namespace Zentabex
{
    public class ReviveHeart : MonoBehaviour
    {
        // animator variable
        public Animator animator;

        public void Init(float delay)
        {
            Invoke("StartAnimation", 0.1f + delay);
        }

        private void StartAnimation()
        {
            animator.SetTrigger("pop");
        }
    }
}
