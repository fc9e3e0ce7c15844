/*
 * Component holding an item's hitpoint amount as an integer.
 */
using Alsanor.Utils.Math;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class Hitpoints : Hex4Component
	{
        public int amount { get; set; }
	}
}
