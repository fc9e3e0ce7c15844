// Stand-in for spine-unity (Spine.Unity): SkeletonGraphic and SkeletonAnimation components driving an AnimationState each frame.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class MeshGenerator
    {
    }

    public class SkeletonGraphic : MaskableGraphic, IAnimationStateComponent
    {
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;

        Texture m_MainTexture;

        public Skeleton Skeleton { get; private set; }

        public AnimationState AnimationState { get; private set; }

        /// <summary>
        /// The atlas page is missing art here, so this is one blank texture per component.
        /// </summary>
        public override Texture mainTexture
        {
            get { return m_MainTexture ?? (m_MainTexture = new Texture2D(2, 2)); }
        }

        protected virtual void Awake()
        {
            Initialize(false);
        }

        /// <summary>
        /// Creates the skeleton and state (again if overwrite is set) and starts startingAnimation
        /// on track 0.
        /// </summary>
        public void Initialize(bool overwrite)
        {
            if (AnimationState != null && !overwrite)
            {
                return;
            }
            // Built from an empty SkeletonData; the real component loads skeletonDataAsset, which
            // has no field here.
            var data = new SkeletonData();
            Skeleton = new Skeleton(data);
            AnimationState = new AnimationState(data);
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                AnimationState.SetAnimation(0, startingAnimation, startingLoop);
                Update(0f);
            }
        }

        public virtual void Update()
        {
            if (freeze)
            {
                return;
            }
            // Always scaled time; the real component can use unscaled time instead.
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            if (AnimationState != null)
            {
                // Only the state's clock moves; the real Update also applies the animations to
                // Skeleton and rebuilds the mesh, so here the skeleton is never posed.
                AnimationState.Update(deltaTime * timeScale);
            }
        }
    }

    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class SkeletonAnimation : MonoBehaviour, IAnimationStateComponent
    {
        public bool loop;
        public float timeScale = 1f;

        [SerializeField] string _animationName;

        /// <summary>
        /// Null until Awake, as in Unity.
        /// </summary>
        public AnimationState state { get; private set; }

        public AnimationState AnimationState
        {
            get { return state; }
        }

        public Skeleton skeleton { get; private set; }

        /// <summary>
        /// The animation on track 0; setting a name starts it (with loop), setting null or an
        /// empty name clears the track.
        /// </summary>
        public string AnimationName
        {
            get
            {
                if (state == null)
                {
                    return _animationName;
                }
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (state == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        protected virtual void Awake()
        {
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite)
            {
                return;
            }
            var data = new SkeletonData();
            skeleton = new Skeleton(data);
            state = new AnimationState(data);
            if (!string.IsNullOrEmpty(_animationName))
            {
                state.SetAnimation(0, _animationName, loop);
                Update(0f);
            }
        }

        public virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            if (state != null)
            {
                // As in SkeletonGraphic, only the clock moves; the skeleton is not posed and no
                // mesh is built.
                state.Update(deltaTime * timeScale);
            }
        }
    }
}
