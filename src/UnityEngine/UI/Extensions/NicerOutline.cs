/*
 * A UI mesh effect that draws an outline by copying a graphic's vertices eight times, shifted by
 * effectDistance to the four corners and the four sides. The unshifted vertices come last in the
 * stream, so they draw on top. The three properties store the inspector values and mark the
 * graphic's vertices dirty so ModifyMesh runs again. ModifyMesh takes the triangle vertex stream
 * and runs ApplyShadow once per direction, each time on the block the previous pass appended, then
 * writes the grown stream back.
 */
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Effects/Extensions/Nicer Outline")]
    public class NicerOutline : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        [SerializeField]
        private bool m_UseGraphicAlpha = true;

        public Color effectColor
        {
            get
            {
                return m_EffectColor;
            }

            set
            {
                m_EffectColor = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public Vector2 effectDistance
        {
            get
            {
                return m_EffectDistance;
            }
            set
            {
                // Each component is clamped to the range -600 to 600. An unchanged value returns
                // early without marking the vertices dirty.
                if (value.x > 600)
                    value.x = 600;
                if (value.x < -600)
                    value.x = -600;
                if (value.y > 600)
                    value.y = 600;
                if (value.y < -600)
                    value.y = -600;

                if (m_EffectDistance == value)
                    return;

                m_EffectDistance = value;

                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public bool useGraphicAlpha
        {
            get
            {
                return m_UseGraphicAlpha;
            }
            set
            {
                m_UseGraphicAlpha = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        /// <summary>
        /// For each vertex in [start, end), appends an untouched copy to the end of the list and
        /// overwrites slot i with the shifted, recolored vertex. The block becomes a shadow, and
        /// the appended copies become the next pass's block. The end value must exclude the
        /// appended copies, so callers pass the count taken before the call.
        /// </summary>
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            // Reserving twice the current count leaves room for the appended copies, which add end
            // - start items.
            var neededCapacity = verts.Count * 2;
            if (verts.Capacity < neededCapacity)
                verts.Capacity = neededCapacity;
            for (int i = start; i < end; ++i)
            {
                UIVertex vt = verts[i];
                verts.Add(vt);

                Vector3 v = vt.position;
                v.x += x;
                v.y += y;
                vt.position = v;
                var newColor = color;
                if (m_UseGraphicAlpha)
                    newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
                vt.color = newColor;
                verts[i] = vt;
            }
        }

        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            var neededCapacity = verts.Count * 2;
            if (verts.Capacity < neededCapacity)
                verts.Capacity = neededCapacity;
            ApplyShadowZeroAlloc(verts, color, start, end, x, y);
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            var text = GetComponent<Text>();

            var scale = 1f;
            if (text && text.resizeTextForBestFit)
            {
                // With best fit on, the offset shrinks with the font size actually used. For
                // example, size 20 used with a maximum of 41 gives a scale of 20 / 40 = 0.5.
                scale = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);
            }

            var x = effectDistance.x * scale;
            var y = effectDistance.y * scale;
            var start = 0;
            var end = verts.Count;

            // top right
            ApplyShadow(verts, effectColor, start, verts.Count, x, y);

            // Each pass works on the copies the previous pass appended. With N starting vertices,
            // pass one turns [0, N) into shadow and appends the originals at [N, 2N). Pass two
            // works on [N, 2N), and so on. The result is eight shadow blocks followed by the
            // originals at [8N, 9N).
            start = end;
            end = verts.Count;
            // bottom right
            ApplyShadow(verts, effectColor, start, verts.Count, x, -y);

            start = end;
            end = verts.Count;
            // top left
            ApplyShadow(verts, effectColor, start, verts.Count, -x, y);

            start = end;
            end = verts.Count;
            // bottom left
            ApplyShadow(verts, effectColor, start, verts.Count, -x, -y);

            start = end;
            end = verts.Count;
            // right
            ApplyShadow(verts, effectColor, start, verts.Count, x, 0);

            start = end;
            end = verts.Count;
            // left
            ApplyShadow(verts, effectColor, start, verts.Count, -x, 0);

            start = end;
            end = verts.Count;
            // top
            ApplyShadow(verts, effectColor, start, verts.Count, 0f, y);

            start = end;
            end = verts.Count;
            // bottom
            ApplyShadow(verts, effectColor, start, verts.Count, 0f, -y);

            // The stream is a flat triangle list, so clearing the helper and adding the stream
            // back as triangles rebuilds the mesh from all nine blocks.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
