/*
 * An empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;

namespace Zentabex
{
    public class ObjectPool : MonoBehaviour
    {
    }
}
