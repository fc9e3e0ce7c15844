using UnityEngine;
using UnityEngine.UI;

namespace calmefen
{
    /// <summary>
    /// Reveals this object's text a few characters a frame through its LimitVisibleCharacters.
    /// New text starts again from nothing; being disabled pauses it, and enabling it again goes
    /// on where it was unless the text changed. Setting skip shows the rest at once.
    /// </summary>
    [RequireComponent(typeof(LimitVisibleCharacters))]
    public class Typewriter : MonoBehaviour
    {
        public float charactersPerSecond = 20f;
        public bool skip;

        string _typingText;
        float _visibleCount;

        void OnEnable()
        {
            CheckTextChanged();
            ShowCharacters();
        }

        void Update()
        {
            CheckTextChanged();
            int length = GetComponent<Text>().text.Length;
            _visibleCount = skip ? length : Mathf.Min(length, _visibleCount + charactersPerSecond * Time.deltaTime);
            ShowCharacters();
        }

        void CheckTextChanged()
        {
            string text = GetComponent<Text>().text;
            if (text != _typingText)
            {
                _typingText = text;
                _visibleCount = 0f;
                skip = false;
            }
        }

        void ShowCharacters()
        {
            GetComponent<LimitVisibleCharacters>().visibleCharacterCount = (int)_visibleCount;
        }
    }
}
