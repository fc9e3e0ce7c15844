/*
 * Maps ColorId values to display colors, sprite names and string codes, and picks random playable
 * colors. The constructor numbers every ColorId in the order EnumUtils.GetValues yields them. The
 * plain index becomes a color's code, and the "Color"-prefixed index becomes its reverse lookup
 * key. allColors lists only the six playable colors, and both random pickers draw from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class Colors : IColors
    {
        public const string COLOR = "Color";
        public IList<ColorId> allColors { get; private set; }

        private IList<ColorId> _colorIds;
        private IDictionary<ColorId, string> _idCodeMap = new Dictionary<ColorId, string>();
        private IDictionary<string, ColorId> _codeIdMap = new Dictionary<string, ColorId>();
        /// <summary>
        /// None and Random have no color of their own and map to white here; in _spriteMap they map
        /// to an empty sprite name.
        /// </summary>
        private IDictionary<ColorId, Color> _colorMap = new Dictionary<ColorId, Color>()
        {
            { ColorId.Color0, Hex4Color.PURPLE },
            { ColorId.Color1, Hex4Color.PINK },
            { ColorId.Color2, Hex4Color.YELLOW},
            { ColorId.Color3, Hex4Color.RED },
            { ColorId.Color4, Hex4Color.BLUE },
            { ColorId.Color5, Hex4Color.GREEN },
            { ColorId.None, Hex4Color.WHITE },
            { ColorId.Random, Hex4Color.WHITE }
        };
        private IDictionary<ColorId, string> _spriteMap = new Dictionary<ColorId, string>()
        {
            { ColorId.Color0, "purple" },
            { ColorId.Color1, "pink" },
            { ColorId.Color2, "yellow" },
            { ColorId.Color3, "red" },
            { ColorId.Color4, "blue" },
            { ColorId.Color5, "green" },
            { ColorId.None, string.Empty },
            { ColorId.Random, string.Empty }
        };

        public Colors()
        {
            _colorIds = new List<ColorId>(EnumUtils.GetValues<ColorId>());
            int index = 0;
            foreach (ColorId color in _colorIds)
            {
                // A color's code is its index as text, e.g. "2" for the third enum value, while
                // the reverse map is keyed by "Color2", so GetColorId expects the prefixed form
                // rather than what GetColorCode returns.
                string codeId = index.ToString();
                _idCodeMap[color] = codeId;
                _codeIdMap[COLOR + codeId] = color;
                index++;
            }

            allColors = new List<ColorId>
                {
                    ColorId.Color0,
                    ColorId.Color1,
                    ColorId.Color2,
                    ColorId.Color3,
                    ColorId.Color4,
                    ColorId.Color5
                };
        }

        /// <summary>
        /// The getters here index dictionaries directly, so an id or code that was never added
        /// throws KeyNotFoundException.
        /// </summary>
        public Color GetColor(ColorId id)
        {
            return _colorMap[id];
        }

        public string GetColorCode(ColorId id)
        {
            return _idCodeMap[id];
        }

        public ColorId GetColorId(string code)
        {
            return _codeIdMap[code];
        }

        public string GetSpriteId(ColorId id)
        {
            return _spriteMap[id];
        }

        public IList<ColorId> GetColorIds(ColorId startId)
        {
            var startIndex = _colorIds.IndexOf(startId);
            List<ColorId> list = new List<ColorId>();
            int max = _colorIds.Count - 1;

            // Walks max = Count - 1 entries from startId's position and wraps modulo max, so the
            // last enum value is never included; e.g. with five values and startId at index 2, max
            // is 4 and the result holds indices 2, 3, 0, 1.
            for (int i = 0; i < max; ++i)
            {
                int curIndex = (i + startIndex) % max;
                ColorId color = _colorIds[curIndex];
                list.Add(color);
            }

            return list;
        }

        /// <summary>
        /// 取得随机颜色
        /// 只能取得allColors里面的颜色
        /// </summary>
        public ColorId GetRandColor()
        {
            int count = allColors.Count;
            // Range with int arguments excludes the upper bound, so index runs from 0 to count - 1
            // and stays inside allColors.
            int index = UnityEngine.Random.Range(0, count);
            return allColors[index];
        }

        /// <summary>
        /// 取得随机颜色
        /// 能取得所有颜色
        /// </summary>
        public ColorId GetRandomColor()
        {
            // Draws from allColors in the same way as GetRandColor, so None and Random are never
            // returned.
            int count = allColors.Count;
            int index = UnityEngine.Random.Range(0, count);
            return allColors[index];
        }
    }
}
