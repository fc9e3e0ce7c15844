/*
 * Keeps objective counts for the current level in two sets, each split into item-type and color
 * dictionaries. One set is for the move being tried ("pre move") and one is for the best move
 * found. InitObjectiveCount builds the keys from the level's winning conditions. AddPreItemType
 * and AddPreColor add to the pre counts, GetObjectiveCountForPreMove sums them,
 * RecoardObjectiveCountForBestMove copies them into best, and RestObjectiveCountForPreMove zeroes
 * them for the next try. InitObjectiveCount must run first for each level, because the add methods
 * ignore keys it has not created.
 */
using System.Collections.Generic;
using Alsanor.Hex4;
using UnityEngine;

namespace Hex4AI
{
    public class AILevelObjectiveTrack
    {
        /// <summary>
        /// Created on first access and reused after that; the public constructor still allows
        /// separate instances with their own counts.
        /// </summary>
        public static AILevelObjectiveTrack Instance
        {
            get {
                if (_instance == null) {
                    _instance = new AILevelObjectiveTrack();
                }
                return _instance;
            }
        }

        private static AILevelObjectiveTrack _instance = null;

        public AILevelObjectiveTrack() {

        }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public IGameConfig gameConfig { get; set; }

        [Inject]
        public IObjectives objectives { get; set; }

        /// <summary>
        /// Pre-move counts, rebuilt per level and zeroed between tried moves.
        /// </summary>
        private Dictionary<ColorId, int> _colorObjectiveCountForPreMove = new Dictionary<ColorId, int>();
        private Dictionary<ItemTypeId, int> _typeObjectiveCountForPreMove = new Dictionary<ItemTypeId, int>();

        /// <summary>
        /// Best-move counts; they hold the same keys as the pre-move dictionaries because
        /// InitObjectiveCount adds each key to both.
        /// </summary>
        private Dictionary<ColorId, int> _colorObjectiveCountForBestMove = new Dictionary<ColorId, int>();
        private Dictionary<ItemTypeId, int> _typeObjectiveCountForBestMove = new Dictionary<ItemTypeId, int>();

        /// <summary>
        /// Clearing first matters because Dictionary.Add throws on an existing key, which would
        /// happen when a second level shares an objective with the first.
        /// </summary>
        public void InitObjectiveCount()
        {
            _colorObjectiveCountForPreMove.Clear();
            _typeObjectiveCountForPreMove.Clear();

            _colorObjectiveCountForBestMove.Clear();
            _typeObjectiveCountForBestMove.Clear();

            ILevel levelObj = levelList.level;

            if (levelObj.typeWinningConditions.Count > 0) {
                foreach (KeyValuePair<ItemTypeId, int> pair in levelObj.typeWinningConditions) {
                    _typeObjectiveCountForPreMove.Add(pair.Key, 0);
                    _typeObjectiveCountForBestMove.Add(pair.Key, 0);
                }
            }

            // A color can appear in several conditions, and the ContainsKey check adds it only
            // once. For example, conditions with colors {Red, Blue} and {Blue} give keys Red and
            // Blue, both starting at 0.
            foreach (ColorWinningCondition colorWinningConditionInfo in levelObj.colorWinningConditions) {
                foreach (ColorId colorId in colorWinningConditionInfo.colors) {
                    if (!_colorObjectiveCountForPreMove.ContainsKey(colorId)) {
                        _colorObjectiveCountForPreMove.Add(colorId, 0);
                        _colorObjectiveCountForBestMove.Add(colorId, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Keys are copied into a list before looping, so the dictionary is not written while its
        /// own key collection is being enumerated.
        /// </summary>
        public void RestObjectiveCountForPreMove()
        {
            List<ItemTypeId> typeList = new List<ItemTypeId>(_typeObjectiveCountForPreMove.Keys);
            for (int i = 0; i < typeList.Count; i++ ) {
                _typeObjectiveCountForPreMove[typeList[i]] = 0;
            }

            List<ColorId> colorList = new List<ColorId>(_colorObjectiveCountForPreMove.Keys);
            for (int i = 0; i < colorList.Count; i++) {
                _colorObjectiveCountForPreMove[colorList[i]] = 0;
            }
        }

        /// <summary>
        /// Reads its keys from the pre-move dictionaries, which works because both sets share the
        /// same keys.
        /// </summary>
        public void ResetObjectiveCountForBestMove()
        {
            List<ItemTypeId> typeList = new List<ItemTypeId>(_typeObjectiveCountForPreMove.Keys);
            for (int i = 0; i < typeList.Count; i++) {
                _typeObjectiveCountForBestMove[typeList[i]] = 0;
            }

            List<ColorId> colorList = new List<ColorId>(_colorObjectiveCountForPreMove.Keys);
            for (int i = 0; i < colorList.Count; i++) {
                _colorObjectiveCountForBestMove[colorList[i]] = 0;
            }
        }

        /// <summary>
        /// After the reset, every pre-move count is copied across. For example, pre Red = 3 and a
        /// type key at 2 become best Red = 3 and that type = 2, and these stay until the next
        /// record or reset.
        /// </summary>
        public void RecoardObjectiveCountForBestMove()
        {
            ResetObjectiveCountForBestMove();

            foreach (ItemTypeId key in _typeObjectiveCountForPreMove.Keys) {
                _typeObjectiveCountForBestMove[key] = _typeObjectiveCountForPreMove[key];
            }

            foreach (ColorId key in _colorObjectiveCountForPreMove.Keys) {
                _colorObjectiveCountForBestMove[key] = _colorObjectiveCountForPreMove[key];
            }
        }

        /// <summary>
        /// Adds every type and color count into one total; with pre counts of type A = 2, Red = 3
        /// and Blue = 0, the result is 5. A tracker with no keys returns 0.
        /// </summary>
        public int GetObjectiveCountForPreMove()
        {
            int count = 0;

            if (_typeObjectiveCountForPreMove.Count > 0) {
                foreach (ItemTypeId key in _typeObjectiveCountForPreMove.Keys) {
                    count += _typeObjectiveCountForPreMove[key];
                }
            }

            if (_colorObjectiveCountForPreMove.Count > 0) {
                foreach (ColorId key in _colorObjectiveCountForPreMove.Keys) {
                    count += _colorObjectiveCountForPreMove[key];
                }
            }

            return count;
        }

        /// <summary>
        /// Counts for types that are not level objectives are dropped; AddPreItemType(X, 4) when X
        /// holds 1 leaves 5.
        /// </summary>
        public void AddPreItemType(ItemTypeId typeId, int count) {
            if (_typeObjectiveCountForPreMove.ContainsKey(typeId)) {
                _typeObjectiveCountForPreMove[typeId] = _typeObjectiveCountForPreMove[typeId] + count;
            }
        }

        /// <summary>
        /// Same rule for colors: colors that are not objectives are ignored.
        /// </summary>
        public void AddPreColor(ColorId colorId, int count) {
            if (_colorObjectiveCountForPreMove.ContainsKey(colorId)) {
                _colorObjectiveCountForPreMove[colorId] = _colorObjectiveCountForPreMove[colorId] + count;
            }
        }

        /// <summary>
        /// Logs the live counts from the objectives service for each key of the best-move
        /// dictionaries; Debug.LogError makes these appear as errors in the Unity console.
        /// </summary>
        public void PrintObjectiveCountForRealMove()
        {
            foreach (ColorId key in _colorObjectiveCountForBestMove.Keys) {
                Debug.LogError("Real Objective color count " + key + "  " + objectives.GetColorCount(key));
            }
            foreach (ItemTypeId key in _typeObjectiveCountForBestMove.Keys) {
                Debug.LogError("Real Objective type count " + key + "  " + objectives.GetTypeCount(key));
            }
        }

        /// <summary>
        /// Logs the stored best-move counts, colors first, then types.
        /// </summary>
        public void PintObjectiveCountForBestMove()
        {
            foreach (ColorId key in _colorObjectiveCountForBestMove.Keys) {
                Debug.LogError("Best move color count " + key + "  " + _colorObjectiveCountForBestMove[key]);
            }
            foreach (ItemTypeId key in _typeObjectiveCountForBestMove.Keys) {
                Debug.LogError("Best move type count " + key + "  " + _typeObjectiveCountForBestMove[key]);
            }
        }

        /// <summary>
        /// Logs the current pre-move counts in the same format.
        /// </summary>
        public void PintObjectiveCountForPreMove()
        {
            foreach (ColorId key in _colorObjectiveCountForPreMove.Keys) {
                Debug.LogError("Pre move color count " + key + "  " + _colorObjectiveCountForPreMove[key]);
            }

            foreach (ItemTypeId key in _typeObjectiveCountForPreMove.Keys) {
                Debug.LogError("Pre move type count " + key + "  " + _typeObjectiveCountForPreMove[key]);
            }
        }
    }
}
