/*
 * Screen-flow state machine loaded from JSON, holding screens by id, transitions and a default
 * final state. The current state is a stack string in which ">" separates stack levels and "|"
 * joins screens shown together, as in "menu>shop|popup". Assigning screenStack recomputes which
 * screens are visible (the top level) and which are in the background (lower levels), and appends
 * the state to a bounded history. GetEventFinalState finds the first transition for an event whose
 * "from" pattern matches the current stack, then resolves its "to" value, which is either a
 * literal stack or a relative command.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class UIFlow : IUIFlow, IUpdateable
    {
        public const string SCREEN_STACK_SEPARATOR = ">";
        public const string VISIBLE_SCREENS_SEPARATOR = "|";

        /// <summary>
        /// The history keeps at most 0x32 (50) states, and the oldest are dropped first.
        /// </summary>
        private const uint SCREEN_STACK_HISTORY_MAX_SIZE = 0x32;

        private const string CONFIG_KEY_SCREENS = "screens";
        private const string CONFIG_KEY_ID = "id";
        private const string CONFIG_KEY_TRANSITIONS = "transitions";
        private const string CONFIG_KEY_DEFAULT_FINAL_STATE = "defaultFinalState";

        private string _screenStack;
        private List<string> _screenStackHistory;
        private List<string> _visibleScreens = new List<string>();
        private List<string> _backgroundScreens = new List<string>();

        public UIFlow()
        {
            screens = new Dictionary<string, UIScreen>();
            transitions = new List<UITransition>();
            _screenStack = string.Empty;
            _screenStackHistory = new List<string>();
            defaultFinalState = string.Empty;
            autoTransitionsEnabled = true;
        }

        public IDictionary<string, UIScreen> screens { get; private set; }
        public IList<UITransition> transitions { get; private set; }
        public string defaultFinalState { get; private set; }

        public string screenStack
        {
            get
            {
                return _screenStack;
            }
            set
            {
                _screenStack = value;
                // Every assignment, even of the same value, recomputes visibility and adds a
                // history entry.
                UpdateScreenStackData();
            }
        }

        public IUIRootView[] uiRootViews { get; set; }
        public List<string> screenStackHistory { get { return _screenStackHistory; } }
        public bool autoTransitionsEnabled { get; set; }

        /// <summary>
        /// Replaces the whole config, whereas Add alone appends to it.
        /// </summary>
        public void Update(JSONNode data)
        {
            screens.Clear();
            transitions.Clear();
            Add(data);
        }

        public void Add(JSONNode data)
        {
            JSONArray screensArray = data.GetCollection(CONFIG_KEY_SCREENS);
            foreach (JSONNode screenNode in screensArray)
            {
                UIScreen screen = new UIScreen();
                screen.Update(screenNode);
                // Dictionary.Add throws on a repeated screen id, including one loaded by an
                // earlier Add.
                screens.Add(screenNode.GetString(CONFIG_KEY_ID), screen);
            }

            JSONArray transitionsArray = data.GetCollection(CONFIG_KEY_TRANSITIONS);
            foreach (JSONNode tNode in transitionsArray)
            {
                UITransition transition = new UITransition();
                transition.Update(tNode);
                transitions.Add(transition);
            }

            // Each call overwrites defaultFinalState, which becomes empty when the key is absent.
            defaultFinalState = data.GetString(CONFIG_KEY_DEFAULT_FINAL_STATE, string.Empty);
        }

        /// <summary>
        /// Linear search that returns the first screen using the prefab, or empty when none does.
        /// </summary>
        public string GetScreenId(string prefabId)
        {
            string screenId = string.Empty;
            foreach (var pair in screens)
            {
                if (pair.Value.prefabId == prefabId)
                {
                    screenId = pair.Key;
                    break;
                }
            }
            return screenId;
        }

        /// <summary>
        /// Literal targets are returned as they are, and special ones are resolved against the
        /// current stack. With stack "a&gt;b|c": "-" pops the top level to give "a"; any "&lt;"
        /// returns an earlier history entry; any "~" drops the last visible screen to give
        /// "a&gt;b"; "|d" gives "a&gt;b|c|d"; "#d" replaces the last visible screen to give
        /// "a&gt;b|d"; and "=d" replaces the top level to give "a&gt;d". Null means no transition
        /// matched.
        /// </summary>
        public string GetEventFinalState(string eventId)
        {
            string finalState = null;

            finalState = GetFinalScreenFromTransitions(eventId);

            if (finalState == null)
            {
                return finalState;
            }

            if (finalState == "-")
            {
                finalState = PopScreen();
            }
            else if (finalState.Contains("<"))
            {
                finalState = PopHistory(finalState);
            }
            else if (finalState.Contains("~"))
            {
                finalState = HideLastScreen();
            }
            else if (finalState.Length > 1)
            {
                if (finalState[0] == VISIBLE_SCREENS_SEPARATOR[0])
                {
                    finalState = screenStack + VISIBLE_SCREENS_SEPARATOR + finalState.Substring(1);
                }
                else if (finalState[0] == '#')
                {
                    finalState = HideLastScreen() + VISIBLE_SCREENS_SEPARATOR + finalState.Substring(1);
                }
                else if (finalState[0] == '=')
                {
                    string[] stackScreens = screenStack.Split(new string[]{SCREEN_STACK_SEPARATOR}, StringSplitOptions.None);
                    if (stackScreens.Length > 0)
                    {
                        stackScreens[stackScreens.Length - 1] = finalState.Substring(1);
                        finalState = string.Join(SCREEN_STACK_SEPARATOR, stackScreens);
                    }
                }
            }

            return finalState;
        }

        public UIFlow.ViewState GetViewState(string screenId)
        {
            // Undefined is only the starting value; ids in neither list report Hidden.
            ViewState state = ViewState.Undefined;
            if (_visibleScreens.Contains(screenId))
            {
                state = ViewState.Visible;
            }
            else if (_backgroundScreens.Contains(screenId))
            {
                state = ViewState.Background;
            }
            else
            {
                state = ViewState.Hidden;
            }
            return state;
        }

        /// <summary>
        /// Returns the first root view whose rootType equals type, or null when none matches or
        /// root views are not set yet.
        /// </summary>
        public IUIRootView GetRootView(UIScreenTypeId type)
        {
            IUIRootView result = null;
            if (uiRootViews != null)
            {
                foreach (IUIRootView rootView in uiRootViews)
                {
                    if (rootView.rootType == type)
                    {
                        result = rootView;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Lower levels go to background and the top level's screens go to visible;
        /// "menu&gt;shop|popup" gives background menu and visible shop and popup. An empty stack
        /// yields a single empty visible id.
        /// </summary>
        private void UpdateScreenStackData()
        {
            _backgroundScreens.Clear();
            _visibleScreens.Clear();

            string[] subStacks = _screenStack.Split(SCREEN_STACK_SEPARATOR[0]);
            for (int i = 0, iMax = subStacks.Length - 1; i < iMax; ++i)
            {
                string stack = subStacks[i];
                if (stack.Contains(VISIBLE_SCREENS_SEPARATOR))
                {
                    string[] visibleScreens = stack.Split(VISIBLE_SCREENS_SEPARATOR[0]);
                    foreach (string screen in visibleScreens)
                    {
                        _backgroundScreens.Add(screen);
                    }
                }
                else
                {
                    _backgroundScreens.Add(stack);
                }
            }

            string[] visibleStack = subStacks[subStacks.Length - 1].Split(VISIBLE_SCREENS_SEPARATOR[0]);
            for (int i = 0, iMax = visibleStack.Length; i < iMax; ++i)
            {
                _visibleScreens.Add(visibleStack[i]);
            }

            // Appending after the lists are rebuilt keeps the newest state last, which PopHistory
            // relies on.
            _screenStackHistory.Add(_screenStack);
            while (_screenStackHistory.Count > SCREEN_STACK_HISTORY_MAX_SIZE)
            {
                _screenStackHistory.RemoveAt(0);
            }
        }

        private string GetFinalScreenFromTransitions(string eventId)
        {
            // Transitions are checked in config order, and the first match wins.
            string finalState = null;
            foreach (UITransition transition in transitions)
            {
                if (transition.eventId == eventId && StackMatches(transition))
                {
                    finalState = transition.to;
                    break;
                }
            }

            return finalState;
        }

        private bool StackMatches(UITransition transition)
        {
            // "*" matches any stack; otherwise an exact match is tried before the wildcard
            // pattern.
            bool result = transition.from == "*";
            result |= transition.from == screenStack;
            if (!result && transition.from.Contains("*"))
            {
                // Each "*" becomes \w* and "|" is escaped, while ">" stays literal. The pattern is
                // not anchored, so "menu>*" matches "menu>shop" and also any stack that contains
                // "menu>".
                string regex = transition.from.Replace("*", @"\w*").Replace("|", @"\|");
                result = Regex.IsMatch(screenStack, regex);
            }
            return result;
        }

        /// <summary>
        /// Removes the text after the last "|" of the whole stack: "a&gt;b|c" gives "a&gt;b", and a
        /// stack with no "|" gives empty.
        /// </summary>
        private string HideLastScreen()
        {
            string finalState = string.Empty;
            string[] subStacks = screenStack.Split(VISIBLE_SCREENS_SEPARATOR[0]);
            string tmp = string.Empty;
            for (int i = 0, iMax = subStacks.Length - 1; i < iMax; ++i)
            {
                finalState += tmp + subStacks[i];
                tmp = UIFlow.VISIBLE_SCREENS_SEPARATOR;
            }
            return finalState;
        }

        /// <summary>
        /// Removes the top level: "a&gt;b|c" gives "a", and a single-level stack gives empty.
        /// </summary>
        private string PopScreen()
        {
            string finalState = string.Empty;
            string[] subStacks = screenStack.Split(SCREEN_STACK_SEPARATOR[0]);
            string tmp = string.Empty;
            for (int i = 0, iMax = subStacks.Length - 1; i < iMax; ++i)
            {
                finalState += tmp + subStacks[i];
                tmp = SCREEN_STACK_SEPARATOR;
            }
            return finalState;
        }

        /// <summary>
        /// Drops one history entry per "&lt;", keeping at least one, then removes and returns the
        /// last remaining entry. With history [A, B, C], "&lt;" drops C and returns B, leaving [A];
        /// assigning B then appends it again. An empty history returns defaultFinalState.
        /// </summary>
        private string PopHistory(string targetState)
        {
            string finalState = defaultFinalState;
            if (_screenStackHistory.Count > 0)
            {
                int toPop = targetState.Split('<').Length - 1;
                for (int i = 0; i < toPop && _screenStackHistory.Count > 1; ++i)
                {
                    _screenStackHistory.RemoveAt(_screenStackHistory.Count - 1);
                }
                finalState = _screenStackHistory[_screenStackHistory.Count - 1];
                _screenStackHistory.RemoveAt(_screenStackHistory.Count - 1);
            }
            return finalState;
        }

        public enum ViewState
        {
            Undefined = 0,
            Hidden,
            Visible,
            Background,
            AnimatingOut
        }
    }
}
