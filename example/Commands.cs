/*
 * Turns one line of a script into an input to the running game: the first word picks the action
 * and the rest are its arguments. Actions reach the game by reflection, by Unity messages, or by
 * invoking a Button's listeners. Click and Press resolve their "Type" or "Type#N" target through
 * FindComponent, which searches the open UI views and then the active scene objects. Drag and Tap
 * find the board with Find and its cells by TouchIndex. Run then steps one frame so the game
 * reacts before the next line, and Screen prints the board, view texts and running Spine
 * animations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    /// <summary>
    /// The player's actions, one a line: wait S, click View.Method [args], press Type#N, drag A B,
    /// tap A, screen, pause and resume (the app going to the background and back), quit.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Returns false on quit.
        /// </summary>
        public static bool Run(string line, TextWriter output)
        {
            // Splitting on null separators splits on any whitespace, and dropping empty entries
            // makes runs of spaces one separator; a blank line gives no words and is ignored
            // without stepping a frame.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            try
            {
                switch (words[0])
                {
                    case "wait":
                        // Seconds are parsed with the invariant culture so "0.5" reads the same on
                        // every locale; Host.Wait rounds to 30 frames a second with at least one,
                        // so 0.5 gives 15 frames and 0.01 gives 1. Returning skips the extra
                        // frame.
                        Host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                        return true;
                    case "click":
                        // Click gets the whole word array; the words from the third on become the
                        // method's arguments.
                        Click(words[1], words, output);
                        break;
                    case "press":
                        Press(words[1], output);
                        break;
                    case "drag":
                        Drag(int.Parse(words[1]), int.Parse(words[2]), output);
                        break;
                    case "tap":
                        Tap(int.Parse(words[1]), output);
                        break;
                    case "screen":
                        Screen(output);
                        return true;
                    case "pause":
                        // pause sends focus loss and then pause, and resume undoes them in the
                        // reverse order.
                        Engine.SendMessageToAll("OnApplicationFocus", false);
                        Engine.SendMessageToAll("OnApplicationPause", true);
                        break;
                    case "resume":
                        Engine.SendMessageToAll("OnApplicationPause", false);
                        Engine.SendMessageToAll("OnApplicationFocus", true);
                        break;
                    case "quit":
                        // Returning false without a frame step tells the caller to stop reading
                        // lines.
                        Engine.SendMessageToAll("OnApplicationQuit");
                        return false;
                    default:
                        output.WriteLine("unknown command: " + words[0]);
                        return true;
                }
            }
            catch (Exception e)
            {
                // A missing argument, a bad number or an exception thrown inside an invoked method
                // all land here, and the frame still steps. Exceptions from MethodInfo.Invoke
                // arrive wrapped, so the inner exception's message is shown.
                output.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            // Every completed or failed action gets one frame so its effects show before the next
            // command.
            Host.Wait(Host.FrameTime);
            return true;
        }

        /// <summary>
        /// What a Button does: calls the method on the open view, or on a scene object, of that
        /// type.
        /// </summary>
        public static void Click(string target, string[] words, TextWriter output)
        {
            // The split is at the last dot, so "A.B.Do" names type "A.B" and method "Do". Without
            // a dot, dot is -1 and Substring throws, which Run reports as an error.
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot);
            string methodName = target.Substring(dot + 1);
            Component view = FindComponent(typeName);
            if (view == null)
            {
                output.WriteLine("no open " + typeName);
                return;
            }
            MethodInfo method = null;
            // Walks up the base types so inherited non-public methods are found; DeclaredOnly
            // keeps each level to its own methods. The first method with the right name and
            // argument count wins, so overloads differing only in parameter types cannot be
            // chosen.
            for (Type type = view.GetType(); type != null && method == null; type = type.BaseType)
            {
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.GetParameters().Length == words.Length - 2)
                    {
                        method = m;
                        break;
                    }
                }
            }
            if (method == null)
            {
                output.WriteLine(typeName + " has no method " + methodName);
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                string word = words[i + 2];
                // Enums parse by member name; anything else goes through Convert.ChangeType with
                // the invariant culture, so "2" for an int parameter gives 2 and "true" for a bool
                // gives true.
                args[i] = type.IsEnum ? Enum.Parse(type, word) : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
            }
            method.Invoke(view, args);
        }

        /// <summary>
        /// A touch on the Button of a scene object: runs every listener of its click.
        /// </summary>
        public static void Press(string target, TextWriter output)
        {
            Component found = FindComponent(target);
            // The Button must sit on the same GameObject as the found component.
            Button button = found != null ? found.GetComponent<Button>() : null;
            if (button == null)
            {
                output.WriteLine("no button on " + target);
                return;
            }
            // A non-interactable button is skipped silently, as a real touch on it does nothing.
            if (button.interactable)
            {
                button.onClick.Invoke();
            }
        }

        /// <summary>
        /// "Type#N" is the N-th object of that type, such as a row of a list: on the top-most open
        /// view holding one, else in the scene.
        /// </summary>
        public static Component FindComponent(string typeName)
        {
            // Without "#N" the row stays 1, so the first match is taken.
            int row = 1;
            int hash = typeName.IndexOf('#');
            if (hash >= 0)
            {
                // "Row#3" gives type "Row" and row 3; rows count from 1, and a non-number after
                // '#' throws.
                row = int.Parse(typeName.Substring(hash + 1));
                typeName = typeName.Substring(0, hash);
            }
            List<Component> open = calmefen.UIManager.GetOpenUIs();
            // Open views are searched from the end of the list down. Without '#', a view matches
            // only by its own type. With '#', only the view and its active children count as rows,
            // in hierarchy order.
            for (int i = open.Count - 1; i >= 0; i--)
            {
                if (open[i] != null && hash < 0 && open[i].GetType().Name == typeName)
                {
                    return open[i];
                }
                MonoBehaviour[] rows = open[i] != null && hash >= 0 ? Array.FindAll(open[i].GetComponentsInChildren<MonoBehaviour>(), b => b.GetType().Name == typeName) : new MonoBehaviour[0];
                if (rows.Length > 0)
                {
                    // The first view holding any rows decides: with three rows, "Row#2" returns
                    // the second and "Row#5" returns null without searching the scene.
                    return row <= rows.Length ? rows[row - 1] : null;
                }
            }
            // Fallback over active scene objects in Engine's order; with '#' and no view holding
            // rows, row counts down here instead.
            foreach (GameObject go in Engine.GetAllObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                {
                    // The && short-circuit decrements row only on a name match, so "Type#2"
                    // returns the second active match.
                    if (behaviour.GetType().Name == typeName && --row == 0)
                    {
                        return behaviour;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// What FingerGestures hands BoardView: a drag from cell a to its neighbour b.
        /// </summary>
        public static void Drag(int a, int b, TextWriter output)
        {
            // With no active BoardView both cells come back null and the message names cell a.
            BoardView board = Find<BoardView>();
            GameObject from = TouchCollider(board, a);
            GameObject to = TouchCollider(board, b);
            if (from == null || to == null)
            {
                output.WriteLine("no board cell " + (from == null ? a : b));
                return;
            }
            // One gesture object goes through Started, InProgress and Ended, its Selection
            // switched to the target cell after the first message; SendMessage delivers each
            // synchronously, so the whole drag happens within this command.
            DragGesture gesture = new DragGesture();
            gesture.StartSelection = from;
            gesture.Selection = from;
            gesture.State = GestureRecognitionState.Started;
            board.gameObject.SendMessage("OnDrag", gesture);
            gesture.Selection = to;
            gesture.State = GestureRecognitionState.InProgress;
            board.gameObject.SendMessage("OnDrag", gesture);
            gesture.State = GestureRecognitionState.Ended;
            board.gameObject.SendMessage("OnDrag", gesture);
        }

        /// <summary>
        /// A tap is one OnTap message with the cell as Selection; a missing board or cell is
        /// reported like a drag's.
        /// </summary>
        public static void Tap(int a, TextWriter output)
        {
            BoardView board = Find<BoardView>();
            GameObject cell = TouchCollider(board, a);
            if (cell == null)
            {
                output.WriteLine("no board cell " + a);
                return;
            }
            TapGesture gesture = new TapGesture();
            gesture.Selection = cell;
            board.gameObject.SendMessage("OnTap", gesture);
        }

        /// <summary>
        /// Returns the first active GameObject's T in Engine.GetAllObjects order, or null when none
        /// is active.
        /// </summary>
        public static T Find<T>() where T : Component
        {
            foreach (GameObject go in Engine.GetAllObjects())
            {
                T component = go.activeInHierarchy ? go.GetComponent<T>() : null;
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// The first active child whose TouchIndex carries the number wins; an unknown number or no
        /// board gives null.
        /// </summary>
        static GameObject TouchCollider(BoardView board, int index)
        {
            if (board == null)
            {
                return null;
            }
            foreach (TouchIndex touch in board.GetComponentsInChildren<TouchIndex>())
            {
                if (touch.index == index)
                {
                    return touch.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// What the screen shows: the open views, top one last, and the texts on them, then the
        /// shown views of the managed UI flow (the level editor's); during a level also the board,
        /// a row a line from the top, each cell its gem colour (0-5) or the first letters of its
        /// item type, "." where nothing is, "*" before a cell whose item plays its hint animation.
        /// </summary>
        public static void Screen(TextWriter output)
        {
            BoardView boardView = Find<BoardView>();
            // The board is read from the mediator only while a BoardView is active, so nothing is
            // printed outside a level.
            Alsanor.Hex4.IBoard board = boardView != null ? Alsanor.Hex4.GameMediator_UGUI.Instance.board : null;
            if (board != null)
            {
                for (int y = 0; y < board.height; y++)
                {
                    // Each line starts with its first cell's index in four places: with width 9,
                    // the row at y 2 begins "  18:". Each cell then takes three characters.
                    System.Text.StringBuilder row = new System.Text.StringBuilder(string.Format("{0,4}:", y * board.width));
                    for (int x = 0; x < board.width; x++)
                    {
                        // Cells are read row by row, index y * width + x, from the items layer.
                        Entitas.Entity item = board.GetItemAt(Alsanor.Hex4.LayerId.Items, y * board.width + x);
                        row.Append(Hinted(item) ? '*' : ' ').Append(Cell(item));
                    }
                    output.WriteLine(row);
                }
            }
            // Copying the list keeps the manager's own list unchanged when managed views are
            // appended; open views print first, then managed ones.
            List<Component> views = new List<Component>(calmefen.UIManager.GetOpenUIs());
            foreach (GameObject go in Engine.GetAllObjects())
            {
                // Looking up by the interface type finds any component implementing it.
                Component managed = go.activeInHierarchy ? go.GetComponent(typeof(Alsanor.Hex4.IManagedView)) : null;
                if (managed != null)
                {
                    views.Add(managed);
                }
            }
            foreach (Component view in views)
            {
                if (view == null)
                {
                    continue;
                }
                output.WriteLine("[" + view.GetType().Name + "]");
                // Only texts on active children with content print, newlines turned into " / " so
                // each stays on one line.
                foreach (Text text in view.GetComponentsInChildren<Text>())
                {
                    if (!string.IsNullOrEmpty(text.text))
                    {
                        output.WriteLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
                    }
                }
                foreach (Spine.Unity.SkeletonGraphic spine in view.GetComponentsInChildren<Spine.Unity.SkeletonGraphic>())
                {
                    // Only track 0's current animation is shown, in parentheses.
                    Spine.TrackEntry entry = spine.AnimationState == null ? null : spine.AnimationState.GetCurrent(0);
                    if (entry != null && entry.Animation != null)
                    {
                        output.WriteLine("  " + spine.name + ": (" + entry.Animation.Name + ")");
                    }
                }
            }
        }

        /// <summary>
        /// Follows item, its ViewComponent, the view's component and the first Animation below it;
        /// any missing link gives false, so only a playing "onGem_hint" marks the cell.
        /// </summary>
        static bool Hinted(Entitas.Entity item)
        {
            Alsanor.Hex4.ViewComponent view = item != null ? item.GetComponent(Alsanor.Hex4.CId.ViewComponent) as Alsanor.Hex4.ViewComponent : null;
            Component component = view != null ? view.view as Component : null;
            Animation animation = component != null ? component.GetComponentInChildren<Animation>() : null;
            return animation != null && animation.IsPlaying("onGem_hint");
        }

        /// <summary>
        /// Always two characters so the columns line up: ". " for no item or an Empty or None type,
        /// otherwise the type name's first two letters, or a gem's colour number and a space.
        /// </summary>
        static string Cell(Entitas.Entity item)
        {
            Alsanor.Hex4.ItemType type = item != null ? item.GetComponent(Alsanor.Hex4.CId.ItemType) as Alsanor.Hex4.ItemType : null;
            if (type == null || type.id == Alsanor.Hex4.ItemTypeId.Empty || type.id == Alsanor.Hex4.ItemTypeId.None)
            {
                return ". ";
            }
            string name = type.id.ToString();
            if (!name.StartsWith("Gem_Color"))
            {
                return name.Substring(0, 2);
            }
            // A refilled gem keeps the type it was made with; its colour is set afterwards.
            Alsanor.Hex4.ItemColor color = item.GetComponent(Alsanor.Hex4.CId.ItemColor) as Alsanor.Hex4.ItemColor;
            // Without an ItemColor the digit after "Gem_Color" is used, so "Gem_Color3" gives "3
            // ".
            return (color != null ? (int)color.id : (int)char.GetNumericValue(name[9])) + " ";
        }
    }
}
