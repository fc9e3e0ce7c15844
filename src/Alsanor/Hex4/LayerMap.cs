/*
 * Maps the Fields, Items and Covers layers to fixed names; passing any other LayerId to Get throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class LayerMap : ILayerMap
	{
		private IDictionary<LayerId, string> _map = new Dictionary<LayerId, string>();

		public LayerMap()
		{
			_map[ LayerId.Fields ] = "fields";
			_map[ LayerId.Items ] = "items";
			_map[ LayerId.Covers ] = "covers";
		}

		public string Get( LayerId layerId )
		{
			return _map[ layerId ];	
		}
	}
}
