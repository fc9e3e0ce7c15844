/*
 * Holds alternative bezier paths and returns one at random, or null when there are none; the int
 * Random.Range excludes its upper bound, so every index can be picked.
 */
using System;
using UnityEngine;
using GalveTor;

namespace Alsanor.Hex4
{
	public class TrajectoryTargetSection : MonoBehaviour
	{
		public PolyBezier[] splines;
		
		public PolyBezier GetRandom ()
		{
			if (splines.Length == 0) 
            {
                return null;
			}

			if (splines.Length == 1) 
            {
                return splines [0];
            }


            return splines[UnityEngine.Random.Range(0, splines.Length)];
		}
	}
}
