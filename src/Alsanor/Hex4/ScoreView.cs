/*
 * Shows a level score as an animated counter and a three-star progress bar. Init places the stars
 * and thresholds, SetScore sets a target, and Update counts toward that target each frame,
 * redrawing the bar and label at every step. Each score band between stars maps linearly onto its
 * third of the bar. PlayStarAnimation lights a star after a delay.
 */
using Alsanor.NumberUtils;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Alsanor.Hex4
{
    public class ScoreView : MonoBehaviour
    {
        private const float secondsToFillTheWholeBar = 8f;
        private const int starCount = 3;


        public UILabel progressLabel;
        public StarView[] starViews;
        public UISprite bar;

        public float maxStarPosition;

        public float minProgressBarFill;
        public float maxProgressBarFill;
        public float starActivateDelay;

        private int _value;
        private int _targetValue;
        private int _stars;
        private string _thousandsSeparator;
        private IList<int> _starThresholds;

        private float _animationSpeed;
        private IList<float> _starPositions = new List<float> { 0.333f, 0.666f, 1f };

        public void Init(IList<int> starValues, string thousandsSeparator)
        {
            _starThresholds = starValues;
            _value = 0;
            _stars = 0;
            _thousandsSeparator = thousandsSeparator;

            for (int i = 0; i < starViews.Length; i++)
            {
                var starView = starViews[i];
                var localPosition = starView.transform.localPosition;
                // Star i sits at maxStarPosition times its fraction, so 300 gives x positions
                // 99.9, 199.8 and 300. starViews must not exceed the three positions.
                starView.transform.localPosition = new Vector3(maxStarPosition * _starPositions[i], localPosition.y, 0);

                starView.Reset();
            }

            UpdateView();
        }


        public void SetScore(int value)
        {
            _targetValue = value;
            // The speed is the whole gap per second, so the counter catches up in about a second:
            // 600 points at 60 fps adds 10 per frame.
            _animationSpeed = _targetValue - _value;
        }


        public void PlayStarAnimation(int starNum)
        {
            // starNum is 1-based. The star count updates at once, while the star view activates
            // only after starActivateDelay plus 0.3 seconds.
            StartCoroutine(DelayPlayStarAniamtion(starNum));
            _stars = starNum;
        }

        IEnumerator DelayPlayStarAniamtion(int starNum)
        {
            yield return new WaitForSeconds(starActivateDelay + 0.3f);
            starViews[starNum - 1].Activate();
        }

        void Update()
        {
            if (_value < _targetValue)
            {
                // Adds at least 1 per frame so that small gaps still finish; any overshoot is
                // clamped below.
                _value += System.Math.Max(1, (int)(_animationSpeed * Time.deltaTime));
                if (_value > _targetValue)
                {
                    _value = _targetValue;
                }
                UpdateView();
            }
        }

        private int GetStarsByScore(int score)
        {
            var result = 0;

            // With ascending thresholds, the result is the number of thresholds reached.
            for(int i = 0; i < _starThresholds.Count; i++)
            {
                if(score >= _starThresholds[i])
                {
                    result = i + 1;
                }
            }

            return result;
        }

        private void UpdateView()
        {
            float progress;
            var targetStars = GetStarsByScore(_value);
            if (targetStars < 3)
            {
                float leftStepPos = targetStars > 0 ? _starThresholds[targetStars - 1] : 0;
                float rightStepPos = _starThresholds[targetStars];
                // With thresholds 1000, 2000 and 3000 and a value of 1500, the score has one star
                // and is 0.5 through its band. Progress is then 0.333 + 0.333 * 0.5, about 0.5,
                // before it is mapped onto the fill range. Equal thresholds count as a full band.
                float pointsToTheNextStage = rightStepPos > leftStepPos ? (((float)_value) - leftStepPos) / (rightStepPos - leftStepPos) : 1f;

                float leftStepBar = targetStars > 0 ? _starPositions[targetStars - 1] : 0;
                float rightStepBar = _starPositions[targetStars];

                progress = leftStepBar + (rightStepBar - leftStepBar) * pointsToTheNextStage;
            }
            else
            {
                progress = 1;
            }
            bar.fillAmount = Mathf.Lerp(minProgressBarFill, maxProgressBarFill, progress);
            progressLabel.text = _value.FormatWithThousandsSeparator(_thousandsSeparator).FormatToBetterNumber();
        }
    }
}
