/*
 * Lists the Uncompressed, Static and Dynamic block kinds of a deflate stream.
 */
namespace Mapbox.IO.Compression
{
	internal enum BlockType
	{
		Uncompressed,
		Static,
		Dynamic
	}
}
