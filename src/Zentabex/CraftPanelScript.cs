using UnityEngine;

namespace Zentabex
{
    public class CraftPanelScript : MonoBehaviour
    {
        public void OpenCraftPanel()
        {
            throw new System.NotImplementedException();
        }

        public void CloseCraftPanel()
        {
            throw new System.NotImplementedException();
        }
    }
}
