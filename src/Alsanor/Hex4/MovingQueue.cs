/*
 * Component holding a queue of Moving entries, created empty in the constructor, so that moves can
 * be taken in order.
 */
using Entitas;
using UnityEngine;
using Alsanor.Utils;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Position.
    /// 移动元素的
	/// </summary>
    public class MovingQueue : Hex4Component
	{
		public MovingQueue ()
		{
			queue = new Queue<Moving>();
		}
		
		public Queue<Moving> queue {
			get;
			set;
		}
	}
}
