/*
 * Selects whether a compression stream compresses or decompresses data.
 */
namespace Mapbox.IO.Compression
{
	public enum CompressionMode
	{
		Decompress,
		Compress
	}
}
