/*
 * Shows the int "score" option as text and, when a "color" option is present, tints the text face
 * with it; the score key is required.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

namespace Alsanor.Hex4
{
	public class ScoreEffectView : EffectView 
	{
		public TextMeshPro textMesh;
		
		public override void Init (IDictionary<string, object> options)
		{
			textMesh.text = ((int)options["score"]).ToString();
			
			if(options.ContainsKey("color"))
			{
				textMesh.faceColor = (Color)options["color"];
			}
		}
	}
}
