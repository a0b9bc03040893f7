// Stand-in for UnityEngine's Mathf, Random, LayerMask and Space.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        /// <summary>t is clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static int Abs(int value) => Math.Abs(value);
        public static float Abs(float value) => Math.Abs(value);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
    }

    /// <summary>Engine random numbers, separate from any System.Random; seeded for repeatable runs.</summary>
    public static class Random
    {
        /// <summary>
        /// Seeded with 0 at start and on Reset, so every run gets the same numbers, unlike Unity,
        /// which seeds from a varying value.
        /// </summary>
        static System.Random rng = new System.Random(0);

        internal static void Reset() => rng = new System.Random(0);

        /// <summary>max is excluded; Range(a, a) gives a.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next(0, 1 << 24) / (double)((1 << 24) - 1));

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.magnitude <= 1f) return v;
                }
            }
        }
    }

    [Serializable]
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "EquipItem" };

        public int value;


        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public enum Space { World, Self }
}
