using UnityEngine;

namespace Zentabex
{
    public class ControlButton : MonoBehaviour
    {
        public ControlType controlType;

        public void SetControlButtonBorderImage(bool isSelected)
        {
            throw new System.NotImplementedException();
        }
    }
}
