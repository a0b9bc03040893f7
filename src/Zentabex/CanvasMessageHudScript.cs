using UnityEngine;

namespace Zentabex
{
    public class CanvasMessageHudScript : MonoBehaviour
    {
        public void Init(Transform target, string message, Color color, Vector3 localOffset)
        {
            throw new System.NotImplementedException();
        }
    }
}
