/*
 * Grows an NGUI sprite's width toward the width set through progress, tweenStep pixels per frame,
 * and can hide the bar at zero.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ProgressBar : MonoBehaviour
	{
		public bool hideZero;
		public int maxWidth;
		public int tweenStep;
		public UISprite bar;

		private float _progress;
		private int _targetWidth;
		private bool _isVisible;

		public float progress
		{
			get { return _progress; }
			set {
				_progress = value;
				// For example, maxWidth 200 and progress 0.456 give 91; the result is capped at
				// maxWidth.
				var _calculatedWidth = Mathf.FloorToInt(maxWidth * progress);
				_targetWidth = Mathf.Min(_calculatedWidth, maxWidth);
				_isVisible = !(hideZero && progress == 0);
			}
		}

		void Update () 
		{
			NGUITools.SetActive(bar.gameObject, _isVisible);
			if(_isVisible)
			{
				int width = bar.width;
				// If the bar is wider than the target, it drops to 0 and grows again.
				bar.width = width <= _targetWidth ? Mathf.Min(width + tweenStep, _targetWidth) : 0;
			}
		}
	}
}
