// Stand-in for Unity's UnityEngine.Mathf: float maths helpers (rounding is to even, like Unity).
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static int Abs(int value) => Math.Abs(value);

        // Zero for an empty list, as in Unity.
        public static int Min(params int[] values) => values.Length == 0 ? 0 : values.Min();
        public static int Max(params int[] values) => values.Length == 0 ? 0 : values.Max();

        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Log(float f) => MathF.Log(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Round(float f) => MathF.Round(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
    }
}
