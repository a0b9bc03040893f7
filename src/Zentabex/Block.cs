/*
 * Keeps a block's map node and recolors its top surface to one of two inspector-set colors.
 */
using UnityEngine;

namespace Zentabex
{
    public class Block : MonoBehaviour
    {
        //=======================================
        // Variables
        //=======================================
        public MapNode mapNode;
        public Color brightColor;
        public Color darkColor;
        public Renderer blockTopRenderer;

        /// <summary>
        /// Filled in Awake from blockTopRenderer.material, which gives this renderer its own
        /// material instance, so recoloring changes only this block; both setters rely on Awake
        /// having already run.
        /// </summary>
        private Material blockTopMaterial;
        //=======================================
        // Init Methods
        // Unity Methods
        //=======================================
        private void Awake()
        {
            // init
            blockTopMaterial = blockTopRenderer.material;
        }
        //=======================================
        // Methods
        //=======================================
        public void SetBlockTopBrightColor()
        {
            blockTopMaterial.color = brightColor;
        }

        public void SetBlockTopDarkColor()
        {
            blockTopMaterial.color = darkColor;
        }
    }
}
