// Stand-in for UnityEngine.UI's Graphic, Image, Text and TextGenerator: plain state, nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        /// <summary>Rebuilds the mesh at once: a plain quad passed through the object's mesh effect.</summary>
        public virtual void SetVerticesDirty()
        {
            BaseMeshEffect effect = GetComponent<BaseMeshEffect>();
            if (effect != null)
                effect.ModifyMesh(VertexHelper.Quad(color));
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public bool resizeTextForBestFit;
        public int resizeTextMaxSize = 40;

        public TextGenerator cachedTextGenerator
        {
            get { return new TextGenerator { fontSizeUsedForBestFit = fontSize }; }
        }
    }

    public class TextGenerator
    {
        public int fontSizeUsedForBestFit { get; internal set; }
    }
}
