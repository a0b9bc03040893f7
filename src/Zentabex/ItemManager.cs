using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// Holds no state and its Start is empty, so the component has no effect at runtime.
    /// </summary>
    public class ItemManager : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            
        }

    }
}
