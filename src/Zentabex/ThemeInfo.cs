/*
 * Serializable descriptions of a visual theme and its blocks. ThemeInfo names a theme and carries
 * its block list, base and light colors, light intensity and a lacunarity value, while BlockInfo
 * pairs a tile id with a block name. Both constructors only copy their arguments into fields, and
 * the block list is kept by reference, so later changes to the passed list also show in the theme.
 */
using SYNONEX;
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// theme info class
    /// </summary>
    [System.Serializable]
    public class ThemeInfo
    {
        //=======================================
        // Variables
        //=======================================
        public string themeName;                                // theme name
        public List<BlockInfo> block;                           // list of blocks
        public Color themeColor;                                // 테마 기본 색상
        public Color lightColor;                                // 테마 빛색
        public float intensity;                                 // theme light intencity
        public float lacunarity;                                // 테마 노이즈
        //=======================================
        // Init
        //=======================================
        public ThemeInfo(string themeName, List<BlockInfo> block, Color themeColor, Color lightColor, float intensity, float lacunarity)
        {
            // Stores the values as given with no range checks, so a negative intensity or an empty
            // block list is kept unchanged.
            this.themeName      = themeName;
            this.block          = block;
            this.themeColor     = themeColor;
            this.lightColor     = lightColor;
            this.intensity      = intensity;
            this.lacunarity     = lacunarity;
        }
    }

    /// <summary>
    /// block info class
    /// </summary>
    [System.Serializable]
    public class BlockInfo
    {
        //=======================================
        // Variables
        //=======================================
        public int tileId;                                      // block id
        public string blockName;                                // block name
        //=======================================
        // Init
        //=======================================
        public BlockInfo(int _tileId, string _blockName)
        {
            this.tileId         = _tileId;
            this.blockName      = _blockName;
        }
    }
}
