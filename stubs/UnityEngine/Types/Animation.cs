// Stand-in for UnityEngine (AnimationModule): legacy Animation/AnimationState and Animator - play state tracked in game time, no pose is sampled.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Only three of Unity's values exist here; Clamp, PingPong and ClampForever are absent.
    /// </summary>
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class AnimationState
    {
        private readonly Animation _owner;
        private float _speed = 1f;
        private float _anchorTime;
        private float _anchorValue;
        private bool _playing;

        internal AnimationState(Animation owner, AnimationClip clip, string name, bool made)
        {
            _owner = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
            madeForName = made;
        }

        // True for the empty clips made for names the component does not hold.
        internal bool madeForName { get; private set; }

        public string name { get; private set; }
        public AnimationClip clip { get; private set; }
        public WrapMode wrapMode { get; set; }

        public float length
        {
            get { return clip.length; }
        }

        public float speed
        {
            get { return _speed; }
            set
            {
                Anchor(time);
                _speed = value;
            }
        }

        public float time
        {
            get
            {
                Advance();
                return Raw();
            }
            set
            {
                Anchor(value);
            }
        }

        internal bool playing
        {
            get
            {
                Advance();
                return _playing;
            }
        }

        internal void Start()
        {
            Advance();
            if (!_playing)
            {
                Anchor(_anchorValue);
                _playing = true;
            }
        }

        // Stopping rewinds, as Unity does.
        internal void Halt()
        {
            _playing = false;
            Anchor(0f);
        }

        private bool Loops
        {
            get { return (wrapMode != WrapMode.Default ? wrapMode : _owner.wrapMode) == WrapMode.Loop; }
        }

        private float Raw()
        {
            return _playing ? _anchorValue + (Time.time - _anchorTime) * _speed : _anchorValue;
        }

        private void Anchor(float value)
        {
            _anchorValue = value;
            _anchorTime = Time.time;
        }

        private void Advance()
        {
            if (_playing && !Loops)
            {
                float t = Raw();
                if ((_speed >= 0f && t >= length) || (_speed < 0f && t <= 0f))
                {
                    Halt();
                }
            }
        }

        public static implicit operator bool(AnimationState state)
        {
            return state != null;
        }
    }

    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip m_Animation;
        [SerializeField] private WrapMode m_WrapMode;
        [SerializeField] private List<AnimationClip> m_Animations = new List<AnimationClip>();
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public AnimationClip clip
        {
            get { return m_Animation; }
            set { m_Animation = value; }
        }

        // Sets the wrap mode of every state, and the default for states made later.
        public WrapMode wrapMode
        {
            get
            {
                return m_WrapMode;
            }
            set
            {
                m_WrapMode = value;
                foreach (AnimationState state in _states.Values)
                {
                    state.wrapMode = value;
                }
            }
        }

        // A name the component holds no clip for gets an empty clip of that name.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!_states.TryGetValue(name, out state))
                {
                    AnimationClip held = m_Animations.Find(c => c.name == name);
                    bool known = held != null || (m_Animation != null && m_Animation.name == name);
                    AnimationClip source = known ? held ?? m_Animation : new AnimationClip { name = name };
                    state = new AnimationState(this, source, name, !known);
                    _states[name] = state;
                }
                return state;
            }
        }

        // The clip itself is held, under newName (Unity holds a renamed copy).
        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            m_Animations.Add(clip);
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in _states.Values)
                {
                    if (state.playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public int GetClipCount()
        {
            int count = m_Animation != null && !_states.ContainsKey(m_Animation.name) ? 1 : 0;
            count += m_Animations.FindAll(c => !_states.ContainsKey(c.name)).Count;
            foreach (AnimationState state in _states.Values)
            {
                if (!state.madeForName)
                {
                    count++;
                }
            }
            return count;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state;
            return _states.TryGetValue(name, out state) && state.playing;
        }

        public bool Play()
        {
            return m_Animation != null && Play(m_Animation.name);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        // All states share one layer, so both modes stop the others. A state already playing
        // carries on without rewinding.
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState target = this[animation];
            foreach (AnimationState state in _states.Values)
            {
                if (state != target)
                {
                    state.Halt();
                }
            }
            target.Start();
            // Always true here, even for a name with no clip, which gets an empty one; Unity
            // returns false when no such animation exists.
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in _states.Values)
            {
                state.Halt();
            }
        }

        public void Stop(string name)
        {
            AnimationState state;
            if (_states.TryGetValue(name, out state))
            {
                state.Halt();
            }
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int _shortNameHash;
        private readonly int _fullPathHash;

        internal AnimatorStateInfo(string stateName)
        {
            _shortNameHash = Animator.StringToHash(stateName);
            _fullPathHash = Animator.StringToHash("Base Layer." + stateName);
        }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == _shortNameHash || hash == _fullPathHash;
        }

        // States hold no clips here, so each one has run its course as soon as it starts.
        public float length
        {
            get { return 0f; }
        }

        public float normalizedTime
        {
            get { return 1f; }
        }
    }

    // No controller asset is loaded: parameters are stored, triggers stay set until reset, and
    // the current state is the one last passed to Play.
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, string> _currentStates = new Dictionary<int, string>();
        private float _speed = 1f;

        /// <summary>
        /// Stored only: no state advances here, so speed changes nothing, unlike Unity's playback
        /// rate.
        /// </summary>
        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public static int StringToHash(string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name ?? string.Empty);
            return (int)Png.Crc32(0, bytes, 0, bytes.Length);
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            _parameters[id] = true;
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(StringToHash(name));
        }

        public void ResetTrigger(int id)
        {
            _parameters[id] = false;
        }

        public void SetInteger(string name, int value)
        {
            _parameters[StringToHash(name)] = value;
        }

        /// <summary>
        /// normalizedTime is ignored and a negative layer is stored as layer 0 here; Unity uses the
        /// time and, for -1, looks the state up on any layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _currentStates[layer < 0 ? 0 : layer] = stateName;
        }

        /// <summary>
        /// A layer never passed to Play reports a state with an empty name here, where Unity
        /// reports the controller's default state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string stateName;
            _currentStates.TryGetValue(layerIndex, out stateName);
            return new AnimatorStateInfo(stateName ?? string.Empty);
        }
    }
}
