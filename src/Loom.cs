using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions on the main thread from its Update, at once or after a delay. The object creates
/// itself on first use, survives scene loads and is created again if something destroys it; the
/// actions queued on a destroyed instance are dropped with it.
/// </summary>
public class Loom : MonoBehaviour
{
    /// <summary>
    /// Button handlers wait this long so the press animation and the click sound start first.
    /// </summary>
    const float DEFAULT_BUTTON_DELAY = 0.15f;
    const float CLOSE_BUTTON_DELAY = 0.1f;

    struct DelayedQueueItem
    {
        public float time;
        public Action action;
    }

    static Loom _current;
    static readonly object _lock = new object();

    readonly List<Action> _actions = new List<Action>();
    readonly List<DelayedQueueItem> _delayed = new List<DelayedQueueItem>();
    readonly List<Action> _currentActions = new List<Action>();
    readonly List<DelayedQueueItem> _currentDelayed = new List<DelayedQueueItem>();

    static Loom Current
    {
        get
        {
            lock (_lock)
            {
                if (_current == null)
                {
                    GameObject go = new GameObject("Loom");
                    DontDestroyOnLoad(go);
                    _current = go.AddComponent<Loom>();
                }
                return _current;
            }
        }
    }

    /// <summary>
    /// The action runs in the next Update, or in the first Update at least delaySeconds of game
    /// time later.
    /// </summary>
    public static void QueueOnMainThread(Action action, float delaySeconds = 0f)
    {
        if (action == null)
        {
            return;
        }
        Loom loom = Current;
        lock (_lock)
        {
            if (delaySeconds > 0f)
            {
                loom._delayed.Add(new DelayedQueueItem { time = Time.time + delaySeconds, action = action });
            }
            else
            {
                loom._actions.Add(action);
            }
        }
    }

    public static void QueueOnMainThreadForDefaultButton(Action action)
    {
        QueueOnMainThread(action, DEFAULT_BUTTON_DELAY);
    }

    public static void QueueOnMainThreadForCloseButton(Action action)
    {
        QueueOnMainThread(action, CLOSE_BUTTON_DELAY);
    }

    /// <summary>
    /// Takes the work off the caller's stack; it runs in the next Update. The callers hand over
    /// work that reads and writes the shared game model (the user save), which the main thread
    /// changes every frame, so it is not run on a worker thread.
    /// </summary>
    public static void RunAsync(Action action)
    {
        QueueOnMainThread(action);
    }

    void Update()
    {
        lock (_lock)
        {
            _currentActions.Clear();
            _currentActions.AddRange(_actions);
            _actions.Clear();

            _currentDelayed.Clear();
            float now = Time.time;
            for (int i = _delayed.Count - 1; i >= 0; --i)
            {
                if (_delayed[i].time <= now)
                {
                    _currentDelayed.Add(_delayed[i]);
                    _delayed.RemoveAt(i);
                }
            }
        }

        for (int i = 0; i < _currentActions.Count; ++i)
        {
            Run(_currentActions[i]);
        }
        // Collected back to front above, so run in reverse to keep the queueing order.
        for (int i = _currentDelayed.Count - 1; i >= 0; --i)
        {
            Run(_currentDelayed[i].action);
        }
    }

    static void Run(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogError("Loom action failed: " + e);
        }
    }
}
