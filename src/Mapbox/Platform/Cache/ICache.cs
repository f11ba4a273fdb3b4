/*
 * Tile data cache keyed by map id and canonical tile id, with a size limit and clearing of all
 * entries or one map's.
 */
using Mapbox.Map;
namespace Mapbox.Platform.Cache
{
	public interface ICache
	{
		uint MaxCacheSize { get; }
		void Add(string mapId, CanonicalTileId tileId, byte[] data);
		byte[] Get(string mapId, CanonicalTileId tileId);
		void Clear();
		void Clear(string mapId);
	}
}
