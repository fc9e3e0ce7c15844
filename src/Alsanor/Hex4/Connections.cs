/*
 * Stores one directed link per index for each layer, mapping a from index to a to index. The
 * constructor and Reset both give every LayerId its own empty map, so a lookup for any layer finds
 * a map to read.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Utils;


namespace Alsanor.Hex4
{
	public class Connections : IConnections
	{
		private IDictionary< LayerId,IDictionary<int,int>> _connectionMap = new Dictionary<LayerId, IDictionary<int, int>>();
		public Connections()
		{
			foreach( LayerId id in EnumUtils.GetValues<LayerId>() )
			{
				_connectionMap[id] = new Dictionary<int, int>();
			}
		}

		[PostConstruct]
		public void Reset()
		{
			_connectionMap.Clear();
			foreach( LayerId id in EnumUtils.GetValues<LayerId>() )
			{
				_connectionMap[id] = new Dictionary<int, int>();
			}
		}
		public void AddConnection( LayerId layerId, int from, int to )
		{
			// A second link from the same index replaces the first.
			_connectionMap[layerId][from] = to;
		}

		public int GetConnection( LayerId layerId, int index )
		{
			int result = -1;
			_connectionMap[layerId].TryGetValue( index, out result );
			return result;
		}
	}
}
