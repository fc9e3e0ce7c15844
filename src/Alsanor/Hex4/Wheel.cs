/*
 * Tracks which colors of a set still need to be activated. Init clamps the color count to the
 * range 4 to 6 and copies that count's color list. ActivateColor removes one color, turning Random
 * into a seeded pick among those left, and IsComplete becomes true once none remain.
 */
using System.Collections.Generic;
using Alsanor.Utils;
namespace Alsanor.Hex4 {

	[Game]
	internal class Wheel : Hex4Component {
		public int _colorCount;

		/// <summary>
		/// Color lists keyed by color count; only the keys 4, 5 and 6 exist, which is why Init
		/// clamps.
		/// </summary>
		private static Dictionary<int, List<ColorId>> availableColors = new Dictionary<int, List<ColorId>> (){
			{4, new List<ColorId>(){ColorId.Color5, ColorId.Color1, ColorId.Color2, ColorId.Color3 } },
			{5, new List<ColorId>(){ColorId.Color4, ColorId.Color1, ColorId.Color2, ColorId.Color3, ColorId.Color5 } },
			{6, new List<ColorId>(){ColorId.Color0, ColorId.Color1, ColorId.Color2, ColorId.Color3, ColorId.Color4, ColorId.Color5 } }
		};

		private List<ColorId> _remainingColors;

		public Wheel(){
		}

		/// <summary>
		/// Must be called before any other member, because _remainingColors is only created here.
		/// For example, Init(3) uses the 4-color list and Init(9) the 6-color list.
		/// </summary>
		public void Init(int colorCount){
			if (colorCount < 4) {
				colorCount = 4;
			} else if (colorCount > 6){
				colorCount = 6;
			}
            _colorCount = colorCount;
			// A copy, so removals never change the shared static table.
			_remainingColors = new List<ColorId>(availableColors[colorCount]);
		}

		/// <summary>
		/// Returns a copy, so callers cannot change the remaining set.
		/// </summary>
		public List<ColorId> GetRemainColors(){
			return new List<ColorId>(_remainingColors);
		}

		public ColorId ActivateColor(ColorId colorId){

			if (colorId == ColorId.Random) {
				colorId = _remainingColors[SeededRandom.NextInt(_remainingColors.Count)];
			}

			// Removing a color that is not in the list leaves the list unchanged, and that color
			// is still returned.
			_remainingColors.Remove(colorId);

			return colorId;
		}

		public bool IsNeededColor(ColorId color){
			// Random always counts as needed, even after every color has been used.
			return _remainingColors.Contains(color) || color == ColorId.Random;
		}

		public bool IsComplete{
			get{ return _remainingColors.Count == 0; }
		}
	}
}
