/*
 * Maps a LayerId to a string. ILevel's layer methods take layer ids as strings.
 */
namespace Alsanor.Hex4
{
	public interface ILayerMap
	{
		string Get(LayerId layerId);
	}
}
