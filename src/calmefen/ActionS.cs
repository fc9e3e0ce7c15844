using System;
using System.Collections.Generic;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// A timed change of a GameObject, driven frame by frame. RunAction hands it to the shared
    /// delegate object, which steps it each Update until Elapsed reaches Duration. onFrameFunc gets
    /// the progress 0..1 every frame; onCompleteFunc runs once at the end. An action whose target
    /// is destroyed is dropped without completing.
    /// </summary>
    public abstract class ActionS
    {
        public float Duration { get; protected set; }
        public float Elapsed { get; private set; }
        public GameObject Target { get; private set; }
        public int Tag { get; set; }
        public Action<ActionS> onCompleteFunc;
        public Action<float> onFrameFunc;

        internal bool IsDone { get; private set; }

        public void RunAction(GameObject target)
        {
            Begin(target);
            ((ActionSDelegate)GetActionDelegate()).Add(this);
        }

        /// <summary>
        /// The hidden object that steps the actions; it also hosts coroutines that must not end
        /// with the scene.
        /// </summary>
        public static MonoBehaviour GetActionDelegate()
        {
            return ActionSDelegate.Current;
        }

        /// <summary>
        /// Stops every running action on target. With isCallCompleteFunc each stopped action's
        /// onCompleteFunc is still called, without moving it to its end state.
        /// </summary>
        public static void StopActions(GameObject target, bool isCallCompleteFunc = false)
        {
            ActionSDelegate.Current.Stop(target, isCallCompleteFunc);
        }

        internal void Begin(GameObject target)
        {
            Target = target;
            Elapsed = 0f;
            IsDone = false;
            OnBegin();
        }

        internal void Step(float deltaTime)
        {
            float elapsed = Mathf.Min(Elapsed + deltaTime, Duration);
            SetProgress(Duration > 0f ? elapsed / Duration : 1f);
        }

        /// <summary>
        /// Containers drive their inner actions through this instead of Step.
        /// </summary>
        internal void SetProgress(float percent)
        {
            percent = Mathf.Clamp01(percent);
            Elapsed = percent * Duration;
            OnUpdate(percent);
            if (onFrameFunc != null)
            {
                onFrameFunc(percent);
            }
            if (percent >= 1f && !IsDone)
            {
                Complete();
            }
        }

        internal void Complete()
        {
            IsDone = true;
            if (onCompleteFunc != null)
            {
                onCompleteFunc(this);
            }
        }

        protected virtual void OnBegin()
        {
        }

        protected abstract void OnUpdate(float percent);
    }

    internal class ActionSDelegate : MonoBehaviour
    {
        static ActionSDelegate _current;

        readonly List<ActionS> _actions = new List<ActionS>();
        readonly List<ActionS> _stepping = new List<ActionS>();

        internal static ActionSDelegate Current
        {
            get
            {
                if (_current == null)
                {
                    GameObject go = new GameObject("ActionSDelegate");
                    DontDestroyOnLoad(go);
                    _current = go.AddComponent<ActionSDelegate>();
                }
                return _current;
            }
        }

        internal void Add(ActionS action)
        {
            if (!_actions.Contains(action))
            {
                _actions.Add(action);
            }
        }

        internal void Stop(GameObject target, bool isCallCompleteFunc)
        {
            _stepping.Clear();
            for (int i = _actions.Count - 1; i >= 0; --i)
            {
                if (_actions[i].Target == target)
                {
                    _stepping.Add(_actions[i]);
                    _actions.RemoveAt(i);
                }
            }
            if (isCallCompleteFunc)
            {
                for (int i = _stepping.Count - 1; i >= 0; --i)
                {
                    _stepping[i].Complete();
                }
            }
            _stepping.Clear();
        }

        void Update()
        {
            // Actions started from a callback during this loop begin stepping next frame.
            _stepping.Clear();
            _stepping.AddRange(_actions);
            float deltaTime = Time.deltaTime;
            for (int i = 0; i < _stepping.Count; ++i)
            {
                ActionS action = _stepping[i];
                if (!_actions.Contains(action))
                {
                    continue;
                }
                if (action.Target == null)
                {
                    _actions.Remove(action);
                    continue;
                }
                action.Step(deltaTime);
                if (action.IsDone)
                {
                    _actions.Remove(action);
                }
            }
            _stepping.Clear();
        }
    }
}
