// Called from global files that import no calmefen namespace as well.
global using BlockInput = calmefen.Base.BlockInput;

using UnityEngine;
using UnityEngine.UI;

namespace calmefen.Base
{
    /// <summary>
    /// Full-screen blocker drawn over every canvas: while it is shown, no UI input gets through.
    /// Made on first use and kept across scene loads.
    /// </summary>
    public class BlockInput : MonoBehaviour
    {
        const int MASK_SORTING_ORDER = short.MaxValue;

        static BlockInput _instance;

        GameObject _mask;
        float _unlockTime;
        bool _isLockedUntilUnlock;

        public static BlockInput Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("BlockInput");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<BlockInput>();
                }
                return _instance;
            }
        }

        void Awake()
        {
            _mask = new GameObject("Mask");
            _mask.AddComponent<RectTransform>();
            _mask.transform.SetParent(transform, false);
            Canvas canvas = _mask.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = MASK_SORTING_ORDER;
            _mask.AddComponent<Image>().color = new Color(0, 0, 0, 0);
            _mask.AddComponent<GraphicRaycaster>();
            _mask.SetActive(false);
        }

        /// <summary>
        /// Blocks input for the given real-time seconds, or until UnlockUI without a time. A
        /// shorter lock never cuts a longer one short.
        /// </summary>
        public void LockUI(float seconds = -1f)
        {
            if (seconds < 0f)
            {
                _isLockedUntilUnlock = true;
            }
            else if (!_mask.activeSelf || Time.unscaledTime + seconds > _unlockTime)
            {
                _unlockTime = Time.unscaledTime + seconds;
            }
            _mask.SetActive(true);
        }

        /// <summary>
        /// Ends every lock at once, timed or not.
        /// </summary>
        public void UnlockUI()
        {
            _isLockedUntilUnlock = false;
            _unlockTime = 0f;
            _mask.SetActive(false);
        }

        void Update()
        {
            if (_mask.activeSelf && !_isLockedUntilUnlock && Time.unscaledTime >= _unlockTime)
            {
                _mask.SetActive(false);
            }
        }
    }
}
