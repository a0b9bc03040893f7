using UnityEngine;

namespace Zentabex
{
    public class UpgradePanelScript : MonoBehaviour
    {
        public void OpenUpgradePanel()
        {
            throw new System.NotImplementedException();
        }

        public void CloseUpgradePanel()
        {
            throw new System.NotImplementedException();
        }

        public void MakeItemLists()
        {
            throw new System.NotImplementedException();
        }
    }
}
