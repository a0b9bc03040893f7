// Stand-in for UnityEngine.UI's mesh effects: BaseMeshEffect, VertexHelper (a triangle list)
// and UIVertex.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        /// <summary>Two triangles of a unit quad in one colour.</summary>
        internal static VertexHelper Quad(Color32 color)
        {
            VertexHelper vh = new VertexHelper();
            foreach (Vector3 p in new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 0) })
                vh.vertices.Add(new UIVertex { position = p, color = color });
            return vh;
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(vertices);
        }

        public void Clear()
        {
            vertices.Clear();
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            vertices.AddRange(verts);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        public abstract void ModifyMesh(VertexHelper vh);

        /// <summary>As in Unity, an enabled effect asks its graphic to rebuild the mesh.</summary>
        protected virtual void OnEnable()
        {
            Graphic target = graphic;
            if (target != null)
                target.SetVerticesDirty();
        }
    }
}
