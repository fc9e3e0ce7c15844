/*
 * Has the same inspector fields, constants and star layout as ScoreView but no methods of its own.
 * Its star positions split the bar into thirds at 0.333, 0.666 and 1.
 */
using System.Collections.Generic;
using Alsanor.NumberUtils;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ScoreViewAnimation: MonoBehaviour
	{
		private const float secondsToFillTheWholeBar = 8f;
		private const int starCount = 3;
		
		
		public UILabel progressLabel;
		public StarView[] starViews;
		public UISprite bar;

		public float maxStarPosition;
		
		public float minProgressBarFill;
		public float maxProgressBarFill;
		
		private int _value;
		private int _targetValue;
		private int _stars;
		private string _thousandsSeparator;
		private IList<int> _starThresholds;

		private IList<float> _starPositions = new List<float>{ 0.333f, 0.666f, 1f};
	}
}
