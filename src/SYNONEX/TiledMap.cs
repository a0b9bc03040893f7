/*
 * Serializable data classes for a tile map. A map holds its size, tile size, version, orientation,
 * next object id and a list of layers. Each layer holds an integer data list and a list of
 * objects, and each object carries a position, a size, visibility and one property block. The
 * index property turns an object's pixel position into a single cell number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYNONEX
{
    [Serializable]
    public class TiledMap
    {
        public int height;
        public int width;
        public int tilewidth;
        public int tileheight;
        public int version;
        public Orientation orientation;
        public int nextobjectid;
        public List<Layer> layers;
    }

    [Serializable]
    public class Layer
    {
        public string name;
        public int width;
        public int height;
        public int layerdepth;
        public bool visible;
        public float opacity;
        public LayerType type;
        public List<int> data;
        public List<TiledObject> objects;
    }

    [Serializable]
    public class TiledObject
    {
        public int gid;
        public int id;
        public int height;
        public int width;
        public bool visible;
        public int x;
        public int y;

        /// <summary>
        /// Integer-divides x and y by 12, takes one row off y, then flattens with a row stride of
        /// 10. For example, x 30 and y 36 give column 2 and row 2, so the index is 22.
        /// </summary>
        public int index
        {
            get
            {
                int indexX = x / 12;
                int indexY = y / 12 - 1;
                return indexY * 10 + indexX;
            }
        }

        public ObjectProperty properties;
    }

    [Serializable]
    public class ObjectProperty
    {
        public Direction direction;
        public string objectId;
        public MapObjectType objectType;
        public string contents;
        public string title;
        public string message;
        public float delay;
        public int durability;
        public string generalParam1;
    }
}
