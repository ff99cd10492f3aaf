/*
 * Stand-in for the game engine's API (UnityEngine): only the value types and the math helper that
 * the mod calls. No rendering happens.
 */
using System;

namespace UnityEngine
{
    // ────────────────────────────────────────
    // Rect / Vector2 / Mathf
    // ────────────────────────────────────────
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector2
    {
        public float x, y;
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }
}
