using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class ControlButton : MonoBehaviour
    {
        private MainManager mam;

        public Button button;
        public ControlType controlType;
        public Image borderImage;

        private void Awake()
        {
            // Same as LanguageButton: saves the choice, refreshes the settings label and goes back
            // to the main settings list.
            mam = GameObject.FindGameObjectWithTag("MainManager").GetComponent<MainManager>();
            button.onClick.AddListener(() =>
            {
                GameManager.Instance.SetControlTypeToPref(controlType);
                mam.mum.UpdateControlBackButton();
                mam.mum.ProcessSettingBackButton();
            });
        }

        public void SetControlButtonBorderImage(bool isSelected)
        {
            borderImage.enabled = isSelected;
        }
    }
}
