/*
 * Maps ColorId values to color codes, sprite ids and Unity Color values, and codes back to ids. It
 * returns all colors, a list from a start id, or a random color.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public interface IColors
    {
        IList<ColorId> allColors { get; }
        string GetColorCode(ColorId id);
        ColorId GetColorId(string colorCode);
        string GetSpriteId(ColorId id);
        Color GetColor(ColorId id);
        IList<ColorId> GetColorIds(ColorId startId);
        ColorId GetRandColor();
		ColorId GetRandomColor();
    }
}
