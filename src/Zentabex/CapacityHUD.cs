using UnityEngine;

namespace Zentabex
{
    public class CapacityHUD : MonoBehaviour
    {
        public Animator animator;

        public void SetCapacityHUDActive(bool isActive)
        {
            throw new System.NotImplementedException();
        }

        public void Init(int capacity)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateCapacityHUD(int remaining)
        {
            throw new System.NotImplementedException();
        }
    }
}
