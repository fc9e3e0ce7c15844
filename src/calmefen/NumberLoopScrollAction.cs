using UnityEngine;
using UnityEngine.UI;

namespace calmefen
{
    /// <summary>
    /// Number label that rolls from the number it shows to a new one over duration seconds. Text
    /// that is not a whole number is shown at once.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class NumberLoopScrollAction : MonoBehaviour
    {
        public float duration = 0.5f;

        string _text = string.Empty;
        long _fromNumber;
        long _toNumber;
        float _elapsedTime;
        bool _isRolling;

        /// <summary>
        /// The text it ends on; the label may still be rolling towards it.
        /// </summary>
        public string text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                Text label = GetComponent<Text>();
                long from;
                long to;
                if (!isActiveAndEnabled || duration <= 0f || !long.TryParse(label.text, out from) || !long.TryParse(_text, out to) || from == to)
                {
                    _isRolling = false;
                    label.text = _text;
                    return;
                }
                _fromNumber = from;
                _toNumber = to;
                _elapsedTime = 0f;
                _isRolling = true;
            }
        }

        void Update()
        {
            if (!_isRolling)
            {
                return;
            }
            _elapsedTime += Time.deltaTime;
            float t = Mathf.Clamp01(_elapsedTime / duration);
            GetComponent<Text>().text = (_fromNumber + (long)((_toNumber - _fromNumber) * (double)t)).ToString();
            if (t >= 1f)
            {
                _isRolling = false;
            }
        }

        void OnDisable()
        {
            if (_isRolling)
            {
                _isRolling = false;
                GetComponent<Text>().text = _text;
            }
        }
    }
}
