/*
 * Holds per-round state: move counters, game mode, hint flags, color spawn weights with an
 * exclusion filter, and extra winning-condition amounts. Instance lazily creates one static Round,
 * separate from any object made through the constructor. Reads of colorSpawnPercentages return a
 * filtered copy that is rebuilt whenever the weights or exclusions change. GetRandomItem uses
 * those weights for weighted random picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Utils;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
    public class Round : IRound {

        private static IRound _instance;
        private IDictionary<ColorId, int> _colorSpawnPercentages = new Dictionary<ColorId, int> ();
        // List of possible colors excluding filtered colors (_excludedColors)
        private IDictionary<ColorId, int> _filteredColorSpawnPercentages = new Dictionary<ColorId, int>();
        private List<ColorId> _excludedColors = new List<ColorId>();
        private Dictionary<ItemTypeId, int> _extraObjectiveMap = new Dictionary<ItemTypeId, int>();

        public Round() {
        }

		public static IRound Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new Round();
				}

				return _instance;
			}
		}
			
        public bool isUserDrag {get; set;}

        public bool createSuperGems { get; set; }

        public bool createPossibleMove { get; set; }
            
        public int maxMoves { get; set; }

        public int moves { get; set; }

        public int cascades { get; set; }

        public int initialObjectiveHitpoints { get; set; }

        public int objectiveHitpoints { get; set; }

        public float progress { get; set; }

        public int comboMinLength { get; set; }

		public GameMode gameMode { get; set; }

		public PhaseType pausedPhase { get; set; }

		public bool showHint { get; set; }

		public int illegalMoves { get; set; }

		public LastActionType lastActionType {get; set;}

		[PostConstruct]
		public void Reset() {
			isUserDrag = false;
			createSuperGems = false;
			createPossibleMove = false;
			maxMoves = 0;
			moves = 0;
			cascades = 0;
			initialObjectiveHitpoints = 0;
			objectiveHitpoints = 0;
			progress = 0;
            comboMinLength = 0;
            gameMode = GameMode.Init;
			pausedPhase = PhaseType.None;
			showHint = false;
			illegalMoves = 0;
			lastActionType = LastActionType.Swap;
			// The setter stores the given dictionary by reference, so this Clear also empties the
			// dictionary that was last assigned.
			_colorSpawnPercentages.Clear();
			_filteredColorSpawnPercentages.Clear();
			_excludedColors.Clear();
			_extraObjectiveMap.Clear();
		}

		public void Init() {
		}

		/// <summary>
		/// The getter returns the filtered copy, not the assigned dictionary. A copy held by a
		/// caller goes stale after the next filter change.
		/// </summary>
		public IDictionary<ColorId, int> colorSpawnPercentages {
			get { return _filteredColorSpawnPercentages; }
			set 
			{
				_colorSpawnPercentages = value;
				ApplyColorFilter();
			}
		}

		public IList<ColorId> colorOrder {
			get;
			set;
		}

        /// <summary>
        /// Adds to any amount already recorded for the item.
        /// </summary>
        public void AddToWinningCondition(ItemTypeId itemId, int amount)
        {
            int standardAmount = 0;
            _extraObjectiveMap.TryGetValue(itemId, out standardAmount);
            _extraObjectiveMap[itemId] = amount + standardAmount;
        }

        /// <summary>
        /// Returns 0 for an item with no extra amount.
        /// </summary>
        public int GetExtraWinningCondition(ItemTypeId itemId)
        {
            int amount = 0;
            _extraObjectiveMap.TryGetValue(itemId, out amount);
            return amount;   
        }

        public string GetRandomItem(IDictionary<string, int> spawnPercentages)
		{
			// A miss falls back to the default "color1".
			return GetRandomItem (spawnPercentages, "color1", false);
		}

		public ColorId GetRandomColor(bool ignorePercentages)
		{
			return GetRandomItem (colorSpawnPercentages, ColorId.None, ignorePercentages);
		}

		/// <summary>
		/// Sums the weights, draws a number, then walks the pairs adding weights, and picks the
		/// first key whose running sum exceeds the draw. For example, with Red 50, Blue 30 and
		/// Green 20, a draw of 60 passes 50 and stops at 80 on Blue. If no key is picked,
		/// defaultValue is returned.
		/// </summary>
		public T GetRandomItem<T>(IDictionary<T, int> spawnPercentages, T defaultValue, bool ignorePercentages)
		{
			T randomItem = defaultValue;
			var totalWeights = 0;
			foreach (var pair in spawnPercentages)
			{
				totalWeights += GetPercentage(pair.Value, ignorePercentages);
			}

			var randomWeight = SeededRandom.NextInt (totalWeights);
			var currentWeights = 0;
			foreach (var pair in spawnPercentages)
			{
				currentWeights += GetPercentage(pair.Value, ignorePercentages);
				if (randomWeight < currentWeights)
				{
					randomItem = pair.Key;
					break;
				}
			}

			return randomItem;
		}

            
		/// <summary>
		/// With ignorePercentages, every nonzero weight counts as 1, giving uniform picks among the
		/// enabled entries.
		/// </summary>
		private int GetPercentage(int value, bool ignorePercentages)
		{
			// Make sure that colors that have percentage zero stay disabled.
			return ignorePercentages && value != 0 ? 1 : value;
		}

		// Filter functionality
		public void AddExcludesColor (ColorId id) {
			// The list accepts duplicates, and List.Remove drops only one occurrence. A color
			// added twice stays excluded after one RemoveExcludeColor.
			this._excludedColors.Add(id);
			this.ApplyColorFilter();
		}

		public void RemoveExcludeColor (ColorId id) {
			this._excludedColors.Remove(id);
			this.ApplyColorFilter();
		}

		public void ClearExcludedColors() {
			this._excludedColors.Clear();
			this.ApplyColorFilter();
		}

		/// <summary>
		/// Rebuilds the filtered copy from the assigned weights, leaving out every excluded color.
		/// </summary>
		private void ApplyColorFilter() {
			if (_excludedColors != null) {
				_filteredColorSpawnPercentages = new Dictionary<ColorId, int> ();
				foreach (KeyValuePair<ColorId, int> v in _colorSpawnPercentages) {
					if (!_excludedColors.Contains (v.Key)) {
						_filteredColorSpawnPercentages.Add (v);
					}
				}
			}
			else {
				_filteredColorSpawnPercentages = _colorSpawnPercentages;
			}

		}

		/// <summary>
		/// Clamped at zero. For example, maxMoves 20 and moves 23 give 0.
		/// </summary>
		public int GetLeftMoves()
		{
			int ret = 0;
			ret = Convert.ToInt32 (this.maxMoves - this.moves);
			if (ret < 0) {
				ret = 0;
			}
			return ret;
		}
    }
}
