// Stand-in for UnityEngine (VideoModule): VideoPlayer and VideoClip, playing for the clip's length without decoding.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>
        /// Seconds; a clip is never decoded here, so a loaded (blank) clip has length 0.
        /// </summary>
        public double length { get; internal set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        [SerializeField] VideoClip m_Clip;
        double m_Time;
        int m_StartFrame;

        public event EventHandler loopPointReached;

        [field: SerializeField] public bool playOnAwake { get; set; } = true;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Assigning a clip to an active player set to play on awake starts it, as in Unity.
        /// </summary>
        public VideoClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                Stop();
                if (value != null && playOnAwake && isActiveAndEnabled)
                {
                    Play();
                }
            }
        }

        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            if (!isPlaying)
            {
                m_StartFrame = Time.frameCount;
            }
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            m_Time = 0;
        }

        void OnEnable()
        {
            if (m_Clip != null && playOnAwake)
            {
                Play();
            }
        }

        void OnDisable()
        {
            Stop();
        }

        void Update()
        {
            if (!isPlaying || Time.frameCount <= m_StartFrame)
            {
                return;
            }
            m_Time += Time.deltaTime;
            if (m_Time >= m_Clip.length)
            {
                Stop();
                EventHandler handler = loopPointReached;
                if (handler != null)
                {
                    handler(this);
                }
            }
        }
    }
}
