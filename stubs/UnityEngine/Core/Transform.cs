// Stand-in for UnityEngine's Transform and RectTransform: a parent/child hierarchy with local
// position, rotation and scale composed into world values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        public Transform root => parentTransform is null ? this : parentTransform.root;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>
        /// Each axis is the product of the parents' local scales, with rotation ignored, whereas
        /// Unity's lossyScale comes from the world matrix and differs when a rotated parent has
        /// non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform is null ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentTransform is null ? p : parentTransform.InverseTransformPoint(p);
            return Vector3.Divide(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>worldPositionStays keeps the world position, rotation and (roughly) scale.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = parent is null ? scale : Vector3.Divide(scale, parent.lossyScale);
            }
            if (wasActive != gameObject.activeInHierarchy) EngineHost.RefreshTree(gameObject);
        }

        /// <summary>Swaps this transform for one of another Transform type (AddComponent&lt;RectTransform&gt;).</summary>
        internal Transform ReplaceWith(Type type)
        {
            EngineHost.constructingOwner = gameObject;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            EngineHost.constructingOwner = null;
            t.gameObject = gameObject;
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = localScale;
            t.parentTransform = parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = t;
            foreach (Transform c in children)
            {
                c.parentTransform = t;
                t.children.Add(c);
            }
            gameObject.components[gameObject.components.IndexOf(this)] = t;
            gameObject.transform = t;
            destroyed = true;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are plain fields here, so setting anchoredPosition or sizeDelta moves or resizes
        /// nothing, whereas in Unity they drive the RectTransform's position and size.
        /// </summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
