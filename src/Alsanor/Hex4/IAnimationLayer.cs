/*
 * Mutable data for one animation layer: animation name, layer number, item id and fpaps.
 * WeightHelper overwrites the layer number to set an order.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;

namespace Alsanor.Hex4
{
	public interface IAnimationLayer 
	{
		string animationName 				{ get; set; }
		int layer 				{ get; set; }
		int  item_id 		{ get; set; }
		int fpaps 				{ get; set; }
	}
}
