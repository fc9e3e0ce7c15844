/*
 * Lets the user type a level number with the top-row digit keys to start it: digits collect in
 * _levelKeys, the third digit or Enter parses them, and Escape clears them. Parsing clamps the
 * number into the list, selects that entry in the editor and dispatches "!StartLevel".
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Alsanor.Strange.Mediators;


namespace Alsanor.Hex4
{
    public class LevelSelectorMediator : Mediator<ILevelSelectorView>
    {
        [Inject] public ILevelEditor editor { get; set; }
        [Inject] public ILevelList levels { get; set; }
        [Inject] public ManagedViewEventSignal managedViewEvent { get; set; }

        /// <summary>
        /// Digit keys in the order typed; cleared after every parse and on Escape.
        /// </summary>
        IList<KeyCode> _levelKeys = new List<KeyCode>();

        public override void OnRegister()
        {
            // OnLevelKey's default case treats any key other than Escape and the two Enter keys as
            // a digit, which holds for this set.
            view.levelKeys = new HashSet<KeyCode>
            {
                KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4,
                KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9,
                KeyCode.Escape, KeyCode.Return, KeyCode.KeypadEnter
            };
            view.onLevelKey += OnLevelKey;
            base.OnRegister();
        }

        public override void OnRemove()
        {
            view.onLevelKey -= OnLevelKey;
            base.OnRemove();
        }

        void OnLevelKey(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.Escape:
                    ResetLevelKeys();
                    break;
                case KeyCode.Return:
                case KeyCode.KeypadEnter:
                    ParseLevelKeys();
                    break;
                default:
                    AddLevelKey(key);
                    break;
            }
        }

        void AddLevelKey(KeyCode key)
        {
            _levelKeys.Add(key);

            // Three digits parse at once, so numbers above 999 cannot be typed; Enter parses
            // shorter entries.
            if (_levelKeys.Count == 3)
            {
                ParseLevelKeys();
            }
        }

        private void ParseLevelKeys()
        {
            var level = 0;
            for (int i = 0; i < _levelKeys.Count; i++)
            {
                level *= 10;
                var key = _levelKeys[i];
                // Alpha0 to Alpha9 are consecutive KeyCode values, so the offset from Alpha0 is
                // the digit: keys 1, 2, 5 give (1*10+2)*10+5 = 125.
                level += (int)key - (int)KeyCode.Alpha0;
            }
            ResetLevelKeys();
            // Converts to a zero-based position clamped into the list: 125 with 80 levels gives
            // 79, and 0 or an empty entry gives max(0, -1) = 0.
            int lvl = Math.Min(levels.levels.Count, level) - 1;
            lvl = Math.Max(0, lvl);
            editor.selectedLevelNum = lvl;
            var _level = levels.levels[lvl];
            levels.currentLevelIndex = _level.levelNum - 1; // HACK to start the right level
            managedViewEvent.Dispatch("!StartLevel");
        }

        private void ResetLevelKeys()
        {
            _levelKeys.Clear();
        }
    }
}
