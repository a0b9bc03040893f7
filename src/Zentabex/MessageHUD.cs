/*
 * Shows a title and message for a target and hides the message container once lifeTime seconds
 * pass, unless it is set to stay on. Every activation, including each text update, moves the hide
 * deadline to the current real time plus lifeTime. LateUpdate hides the container once that
 * deadline is behind the clock.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class MessageHUD : MonoBehaviour
    {
        public Transform target;
        public Vector3 worldOffset;
        public Vector3 screenOffset;

        public Transform messageContainer;
        public Text titleText;
        public Text messageText;

        public bool isActive;

        public float lifeTime;

        private float deactiveTime;

        private bool isAlwaysOn;

        public void Init(Transform _target, string _titleText, string _messageText, bool _isAlwaysOn)
        {
            this.target = _target;
            isAlwaysOn = _isAlwaysOn;

            UpdateMessageUI(_titleText, _messageText);

            SetMessageHudActive(true);
        }

        private void LateUpdate()
        {
            if(!isAlwaysOn)
            {
                // Real time since startup ignores Time.timeScale, so messages still expire while
                // the game is paused.
                if (isActive && deactiveTime < Time.realtimeSinceStartup)
                {
                    SetMessageHudActive(false);
                }
            }
        }

        private void SetMessageHudActive(bool value)
        {
            isActive = value;

            this.messageContainer.gameObject.SetActive(value);

            if (value)
            {
                deactiveTime = Time.realtimeSinceStartup + lifeTime;
            }
        }

        public void UpdateMessageUI(string _titleText, string _messageText)
        {
            SetMessageHudActive(true);

            // An empty title hides the title object, but its text is still assigned below.
            if (_titleText.Equals(string.Empty))
            {
                this.titleText.gameObject.SetActive(false);
            }
            else
            {
                this.titleText.gameObject.SetActive(true);
            }
            this.titleText.text = _titleText;
            this.messageText.text = _messageText;
        }

        public void SetAlwaysOn(bool value)
        {
            isAlwaysOn = value;
            // Turning always-on off does not hide the message at once. The next LateUpdate hides
            // it only if the last deadline has already passed.
            if(isAlwaysOn)
            {
                SetMessageHudActive(true);
            }
        }

        public void DestroyMessageHUD()
        {
            Debug.Log("DestroyMessageHUD()");
            Destroy(this.gameObject);
        }
    }
}
