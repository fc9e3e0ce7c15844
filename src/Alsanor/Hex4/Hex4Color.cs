/*
 * Fixed colours on Unity's 0 to 1 channel scale. The three-argument Color constructor leaves alpha
 * at 1, so every entry is fully opaque. Each is static readonly, so it is built once and shared by
 * all users.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Palette of the gem colours and score texts.
    /// </summary>
    public static class Hex4Color
    {
        public static readonly Color PURPLE = new Color(0.62f, 0.33f, 0.85f);
        public static readonly Color PINK = new Color(1.0f, 0.45f, 0.72f);
        public static readonly Color YELLOW = new Color(1.0f, 0.85f, 0.2f);
        public static readonly Color RED = new Color(0.92f, 0.2f, 0.2f);
        public static readonly Color BLUE = new Color(0.2f, 0.5f, 0.95f);
        public static readonly Color GREEN = new Color(0.3f, 0.8f, 0.3f);
        public static readonly Color ORANGE = new Color(1.0f, 0.55f, 0.1f);
        public static readonly Color WHITE = new Color(1.0f, 1.0f, 1.0f);
    }
}
