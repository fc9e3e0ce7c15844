/*
 * Component describing an explosion's radius, hit amount and whether it destroys all layers.
 */
using Alsanor.Utils.Math;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class Exploding : Hex4Component
	{
        public int radius { get; set; }
        public int amount { get; set; }
        public bool destroyAllLayers { get; set; }
	}
}
