// Stand-in for UnityEngine.EventSystems: UIBehaviour, and an event system whose raycast reports
// the object the host put under the pointer.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    public class EventSystem
    {
        static readonly EventSystem shared = new EventSystem();

        /// <summary>Host: the UI object under the pointer, or null for none.</summary>
        public static GameObject HostPointerTarget;

        static EventSystem()
        {
            EngineHost.Resetting += () => HostPointerTarget = null;
        }

        public static EventSystem current
        {
            get { return shared; }
        }

        /// <summary>Host: UI components of type T on scene objects (not assets), inactive ones too, in creation order.</summary>
        public static List<T> HostSceneObjects<T>() where T : UIBehaviour
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.objects)
                if (go.inScene)
                    found.AddRange(go.components.OfType<T>().Where(c => !c.destroyed));
            return found;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (HostPointerTarget != null)
                raycastResults.Add(new RaycastResult { gameObject = HostPointerTarget });
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
