// Stand-in for UnityEngine.UI's GridLayoutGroup and CanvasScaler: plain settings, no layout done.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public int constraintCount = 2;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
