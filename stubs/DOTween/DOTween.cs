// Stand-in for DOTween (DG.Tweening): tweens with easing and paths, advanced every frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only three eases are defined, and their numbers differ from DOTween's Ease, which starts
    /// with Unset, then Linear, then the Sine eases, so an ease stored as its number does not carry
    /// over.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    /// <summary>
    /// Tweens in this stub cannot be paused or killed, unlike DOTween, whose Kill stops a tween at
    /// once; here a tween ends only when it completes or its target is destroyed.
    /// </summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal Ease m_Ease = Ease.OutQuad;
        internal float m_Duration;
        internal float m_Elapsed;
        internal Object m_Target;

        internal bool targetLost
        {
            get { return !ReferenceEquals(m_Target, null) && m_Target == null; }
        }

        /// <summary>
        /// Moves the tween on by deltaTime and returns true once it has reached its end.
        /// </summary>
        internal abstract bool Advance(float deltaTime);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                default:
                    return t;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> m_Startup;
        Action<float> m_Apply;

        /// <summary>
        /// startup runs on the tween's first update, reads the start value and returns the setter
        /// taking the eased progress 0..1.
        /// </summary>
        internal Tweener(Object target, float duration, Func<Action<float>> startup)
        {
            m_Target = target;
            m_Duration = duration;
            m_Startup = startup;
        }

        internal override bool Advance(float deltaTime)
        {
            if (m_Apply == null)
            {
                m_Apply = m_Startup();
            }
            m_Elapsed += deltaTime;
            float t = m_Duration > 0f ? Mathf.Clamp01(m_Elapsed / m_Duration) : 1f;
            m_Apply(Evaluate(m_Ease, t));
            return t >= 1f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// Tweens only the alpha of the colour; red, green and blue are read anew on every update.
        /// </summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            // The tween is given no target, so the runner never drops it as lost. An exception
            // from the getter or setter leaves the runner's Update. DOTween's safe mode instead
            // catches such an exception and kills the tween.
            return TweenRunner.Add(new Tweener(null, duration, () =>
            {
                float from = getter().a;
                return t =>
                {
                    Color c = getter();
                    c.a = from + (endValue - from) * t;
                    setter(c);
                };
            }));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return t => target.position = Vector3.LerpUnclamped(from, endValue, t);
            }));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(new Tweener(target, duration, () =>
            {
                float from = target.localPosition.y;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    p.y = from + (endValue - from) * t;
                    if (snapping)
                    {
                        p.y = (float)Math.Round(p.y);
                    }
                    target.localPosition = p;
                };
            }));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = Vector3.LerpUnclamped(from, endValue, t);
            }));
        }

        /// <summary>
        /// Moves the position from where it is through every waypoint at constant speed along the
        /// path; CatmullRom curves through the points, Linear joins them with straight lines.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            return TweenRunner.Add(new Tweener(target, duration, () =>
            {
                var points = new List<Vector3> { target.position };
                points.AddRange(path);
                List<Vector3> line = pathType == PathType.CatmullRom ? CatmullRom(points) : points;
                var lengths = new float[line.Count];
                for (int i = 1; i < line.Count; i++)
                {
                    lengths[i] = lengths[i - 1] + Vector3.Distance(line[i - 1], line[i]);
                }
                return t => target.position = PointAt(line, lengths, t);
            }));
        }

        static List<Vector3> CatmullRom(List<Vector3> p)
        {
            const int steps = 16;
            var line = new List<Vector3> { p[0] };
            for (int i = 0; i + 1 < p.Count; i++)
            {
                Vector3 p0 = p[Math.Max(i - 1, 0)];
                Vector3 p1 = p[i];
                Vector3 p2 = p[i + 1];
                Vector3 p3 = p[Math.Min(i + 2, p.Count - 1)];
                for (int s = 1; s <= steps; s++)
                {
                    float u = (float)s / steps;
                    float u2 = u * u;
                    float u3 = u2 * u;
                    line.Add(0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3));
                }
            }
            return line;
        }

        static Vector3 PointAt(List<Vector3> line, float[] lengths, float t)
        {
            float total = lengths[lengths.Length - 1];
            if (line.Count == 1 || total <= 0f)
            {
                return line[line.Count - 1];
            }
            float d = Mathf.Clamp01(t) * total;
            int i = 1;
            while (i < line.Count - 1 && lengths[i] < d)
            {
                i++;
            }
            float segment = lengths[i] - lengths[i - 1];
            return Vector3.LerpUnclamped(line[i - 1], line[i], segment > 0f ? (d - lengths[i - 1]) / segment : 1f);
        }
    }

    /// <summary>
    /// Hidden object that advances every live tween by Time.deltaTime once a frame and calls
    /// onComplete at each tween's end; a tween whose target was destroyed is dropped silently.
    /// </summary>
    sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner s_Instance;

        readonly List<Tween> m_Tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            if (s_Instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<TweenRunner>();
            }
            s_Instance.m_Tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween tween in m_Tweens.ToArray())
            {
                if (tween.targetLost)
                {
                    m_Tweens.Remove(tween);
                }
                else if (tween.Advance(Time.deltaTime))
                {
                    m_Tweens.Remove(tween);
                    if (tween.onComplete != null)
                    {
                        tween.onComplete();
                    }
                }
            }
        }
    }
}
