/*
 * Public choice of compression effort, from Optimal through Fastest to NoCompression.
 */
namespace Mapbox.IO.Compression
{
	public enum CompressionLevel
	{
		Optimal,
		Fastest,
		NoCompression
	}
}
