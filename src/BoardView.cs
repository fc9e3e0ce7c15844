/*
 * Board MonoBehaviour that builds pooled item views and touch colliders and turns tap and drag
 * gestures on those colliders into board events raised on its own GameObject. While enabled it is
 * registered as GameMediator_UGUI.Instance.boardView, and on disable that reference is cleared.
 * Gestures are dropped unless acceptingInput is true. Each collider carries a TouchIndex whose
 * index becomes the board index in the events. Drag handling keeps origin, target and a parity
 * flag in fields across the successive OnDrag calls of one gesture and resets them when a gesture
 * starts.
 */
using System.Collections.Generic;
using System;
using PathologicalGames;
using Alsanor.Hex4;
using UnityEngine;

public class BoardView : MonoBehaviour
{
    public bool acceptingInput
    {
        get;
        set;
    }

    private void OnEnable()
    {
        GameMediator_UGUI.Instance.boardView = this;
    }

    private void OnDisable()
    {
        GameMediator_UGUI.Instance.boardView = null;
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// The prefab name is the last path segment of the trimmed path. A prefab known to the
    /// "TmpGame" pool is spawned under this transform; otherwise it is loaded into GamePool on
    /// first use and spawned there, then parented to this object. Example: "Prefabs/Game/Gem" gives
    /// the name "Gem".
    /// </summary>
    public IComponentView CreateViewComponent(string prefabPath_str, string id = null)
    {
        GlobalUtility.BeginProfilerSample("CreateViewCompoent " + prefabPath_str);
        GameObject componentObject = null;
        string[] strs = prefabPath_str.Trim().Split('/');
        string name = strs[strs.Length - 1];
        // using pool temp game first
        if (PoolManager.Pools["TmpGame"].prefabs.ContainsKey(name))
        {
            componentObject = PoolManager.Pools["TmpGame"].Spawn(name, transform).gameObject;
            ViewUtilitites.SetLayerRecursively(componentObject, componentObject.layer);
        }
        else
        {
            if (!GamePool.instance.HasPrefabPool(name))
            {
                var prefab = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject>(prefabPath_str);
                GamePool.instance.AddPrefab(prefab.transform);
            }
            componentObject = GamePool.instance.Spawn(name).gameObject;
            ViewUtilitites.AttachGameObjectAsChild(componentObject, gameObject);
        }
        // With a null id the object is named after the prefab alone; with id "7" a "Gem" prefab
        // becomes "Gem7".
        componentObject.name = name+id??componentObject.name;
        ComponentView view = componentObject.GetComponent<ComponentView>();
        SpiderComponentView spider = componentObject.GetComponent<SpiderComponentView>();
        // A ComponentView is added only when the object has neither view type; an existing
        // ComponentView is preferred over a SpiderComponentView, and whichever is returned is
        // first reset to its initial state.
        if (view == null && spider == null)
        {
            view = componentObject.AddComponent<ComponentView>();
        }

        GlobalUtility.EndProfilerSample("CreateViewCompoent " + prefabPath_str);
        if (view != null)
        {
            view.SetToInitalState();
            return view;
        }
        else if (spider != null)
        {
            spider.SetToInitalState();
            return spider;
        }
        else
        {
            Debug.LogError("BoardView CreateViewComponent null " + prefabPath_str);
        }

        return null;
    }

    /// <summary>
    /// Only the local x and y are overwritten, so the prefab's z is kept; the index stored here is
    /// what GetIndex later reads back for taps and drags.
    /// </summary>
    public void AddTouchCollider(float x, float y, int index)
    {
        GameObject touchCollider = ViewUtilitites.CreateChildObjectFromPrefab("Prefabs/Game/TouchCollider", gameObject);

        Vector3 colliderPos = touchCollider.transform.localPosition;
        colliderPos.x = x;
        colliderPos.y = y;
        touchCollider.transform.localPosition = colliderPos;

        TouchIndex touchIndex = touchCollider.GetComponent<TouchIndex>();
        touchIndex.index = index;
    }

    /// <summary>
    /// Drag state shared across OnDrag calls; int.MinValue means no index has been recorded yet.
    /// </summary>
    private int _originIndex = int.MinValue;
    private int _targetIndex = int.MinValue;
    private bool _isNegativeMove = false;

    private void OnDrag(DragGesture gesture)
    {
        if (!acceptingInput)
            return;
        if (gesture == null || gesture.StartSelection == null)
            return;
        var startSelection = gesture.StartSelection;
        var startIndex = GetIndex(startSelection);

        // On gesture start the target becomes the cell under the finger, the origin is cleared and
        // the parity flag reset, and a drag-start event is raised.
        if (gesture.State == GestureRecognitionState.Started)
        {
            _targetIndex = GetIndex(gesture.Selection);
            _originIndex = int.MinValue;
            _isNegativeMove = false;
            GamingEventArgs.BoardDragStartEventArg eventArg = new GamingEventArgs.BoardDragStartEventArg();
            eventArg.startIndex = _targetIndex;
            gameObject.InvokeEvent(eventArg);
        }
        var selection = gesture.Selection;
        if (startSelection != null && selection != null)
        {
            int endIndex = GetIndex(selection);
            switch (gesture.State)
            {
                default:
                    // Reacts only when the finger reaches a new cell, and then only on the first
                    // step or when returning to the origin. Example: start on 5, move to 6 gives
                    // origin 5, target 6, flag true and an event 5→6; moving to 7 then does
                    // nothing; moving back to 5 gives origin 6, target 5, flag false and an event
                    // 6→5.
                    if (_targetIndex != endIndex && _targetIndex > int.MinValue)
                    {
                        if (_originIndex <= int.MinValue || _targetIndex == endIndex || _originIndex == endIndex)
                        {
                            if (endIndex == startIndex)
                            {
                                _originIndex = _targetIndex;
                            }
                            else
                            {
                                _originIndex = startIndex;
                            }
                            _targetIndex = endIndex;

                            _isNegativeMove = !_isNegativeMove;
                            GamingEventArgs.BoardDragEventArg eventArg = new GamingEventArgs.BoardDragEventArg();
                            eventArg.startIndex = _originIndex;
                            eventArg.endIndex = _targetIndex;
                            gameObject.InvokeEvent(eventArg);
                        }
                    }
                    break;

                case GestureRecognitionState.Ended:
                    // A drag-end event is sent only while the flag is set, after an odd number of
                    // drag events; moving out and back leaves it false, so nothing is sent.
                    if (_isNegativeMove)
                    {
                        GamingEventArgs.BoardDragEndEventArg eventArg = new GamingEventArgs.BoardDragEndEventArg();
                        eventArg.startIndex = _originIndex;
                        eventArg.endIndex = _targetIndex;
                        gameObject.InvokeEvent(eventArg);
                    }
                    break;
            }
        }
        else if (_isNegativeMove)
        {
            // Reached when there is no current selection, whatever the gesture state; a pending
            // odd move is then reported as ended with the stored origin and target.
            GamingEventArgs.BoardDragEndEventArg eventArg = new GamingEventArgs.BoardDragEndEventArg();
            eventArg.startIndex = _originIndex;
            eventArg.endIndex = _targetIndex;
            gameObject.InvokeEvent(eventArg);
        }
    }

    /// <summary>
    /// A tap is reported only when it hits a selected object; the board index comes from that
    /// object's TouchIndex.
    /// </summary>
    private void OnTap(TapGesture gesture)
    {
        if (!acceptingInput)
            return;
        if (gesture == null)
            return;
        if (gesture.Selection != null)
        {
            GamingEventArgs.BoardTapEventArg eventArg = new GamingEventArgs.BoardTapEventArg();
            eventArg.index = GetIndex(gesture.Selection);
            gameObject.InvokeEvent(eventArg);
        }
    }

    /// <summary>
    /// Expects the selected object to carry a TouchIndex, as colliders built by AddTouchCollider
    /// do.
    /// </summary>
    private int GetIndex(GameObject selection)
    {
        TouchIndex touchIndex = selection.GetComponent<TouchIndex>();
        return touchIndex.index;
    }

    /// <summary>
    /// Each ComponentView, inactive ones included, has Remove() called before all children are
    /// destroyed; any exception is caught and logged rather than passed on.
    /// </summary>
    public void ClearBoard()
    {
        try
        {
            if (transform != null)
            {
                ComponentView[] views = GetComponentsInChildren<ComponentView>(true);
                for (int i = 0; views != null && i < views.Length; i++)
                {
                    views[i].Remove();
                }
                NGUITools.DestroyChildren(transform);
            }
        }
        catch (Exception e)
        {
            Log.Error("BoardView Clear null " + transform, string.Empty);
        }
    }
}
