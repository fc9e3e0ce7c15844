/*
 * An avatar animation made of IAnimationLayer entries keyed by int, looked up as frame layers for
 * items, a flash layer or a layer per item ID. WeightHelper merges two layer dictionaries into one
 * numbered sequence. Each layer in the result is a fresh copy, so the source dictionaries and
 * their layers are not modified.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
namespace Alsanor.Hex4
{
	public interface IAvatarAnimation : IUpdateable
	{
		int id 				{ get; set; }
		string conditon 	{ get; set; }
		string name 		{ get; set; }
		int avatar 			{ get; set; }
		int type 			{ get; set; }
		int space 			{ get; set; }
		int reward_id 		{ get; set; }


		Dictionary<int, IAnimationLayer> animationLayers { get; }

		Dictionary<int, IAnimationLayer> GetFrameAnimation(List<int> itemIDs,int miniID);
		IAnimationLayer GetFlashAnimation();
		IAnimationLayer GetAnimationLayerByItemID(int id);
	}

	public static class WeightHelper{


		/// <summary>
		/// Builds a new TemplateAnimationLayer that copies animationName, fpaps and item_id from
		/// source and sets layer to weight. Source is only read; a null source throws
		/// NullReferenceException.
		/// </summary>
		public static IAnimationLayer ConvertToWeightLayer(IAnimationLayer source,int weight)
		{

			IAnimationLayer weightLayer = new TemplateAnimationLayer();
			weightLayer.animationName = source.animationName;
			weightLayer.fpaps = source.fpaps;
			weightLayer.layer = weight;
			weightLayer.item_id = source.item_id;

			return weightLayer;
		}

		/// <summary>
		/// Numbers the entries 1, 2, 3 and so on: first every item entry, then every mini entry, in
		/// each dictionary's enumeration order, and sets each copy's layer to its new key. For
		/// example, item keys 5 and 9 with mini key 2 become keys 1, 2 and 3, and key 3 holds the
		/// mini layer with layer = 3.
		/// </summary>
		public static Dictionary<int, IAnimationLayer> ReorginizeDictionariesAfterMerge(Dictionary<int, IAnimationLayer> item,Dictionary<int, IAnimationLayer> mini ){
			Dictionary<int, IAnimationLayer> order = new Dictionary<int, IAnimationLayer>();
			int index = 1;
			foreach(int key in item.Keys)
			{
				order.Add(index, ConvertToWeightLayer(item[key] ,index));
				index++;
			}
			foreach(int key in mini.Keys)
			{
				order.Add(index, ConvertToWeightLayer(mini[key] ,index));
				index++;
			}
			return order;
		}
	}


}
