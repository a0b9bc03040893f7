// Stand-in for UnityEngine.UI's Selectable, Button and Slider: a click fires onClick only on an
// active, enabled, interactable button.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        Image targetImage;

        /// <summary>The Image on the same object (added if there is none).</summary>
        public Image image
        {
            get
            {
                if (targetImage == null)
                    targetImage = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
                return targetImage;
            }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [System.NonSerialized]
        ButtonClickedEvent clicked;

        public ButtonClickedEvent onClick
        {
            get { return clicked ?? (clicked = new ButtonClickedEvent()); }
        }

        /// <summary>Host: a click; fires onClick only if the button can be clicked, and says whether it did.</summary>
        public bool HostClick()
        {
            if (this == null || !gameObject.activeInHierarchy || !enabled || !interactable)
                return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Slider : Selectable
    {
        public float value;
        public float maxValue = 1f;
    }
}
