using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    /// <summary>
    /// A short floating text that follows its target and destroys itself after lifeTime seconds.
    /// </summary>
    public class CanvasMessageHudScript : MonoBehaviour
    {
        public Text messageText;
        public float lifeTime = 1f;

        private Transform target;
        private Vector3 localOffset;

        public void Init(Transform target, string message, Color color, Vector3 localOffset)
        {
            this.target = target;
            this.localOffset = localOffset;

            messageText.text = message;
            messageText.color = color;

            FollowTarget();
            Destroy(gameObject, lifeTime);
        }

        private void LateUpdate()
        {
            FollowTarget();
        }

        /// <summary>
        /// A destroyed target leaves the text where it was last.
        /// </summary>
        private void FollowTarget()
        {
            if (target != null)
            {
                transform.position = target.position + localOffset;
            }
        }
    }
}
