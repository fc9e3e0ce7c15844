using Alsanor.Utils.Math;
using UnityEngine;

// Mark Level - components
//标记一个cover或者蛋，以及永久冰的层级
namespace Alsanor.Hex4
{
	public class MarkLevel : Hex4Component
	{
        /// <summary>
        /// Layer level of the marked item.
        /// </summary>
        public int level;
	}
}
