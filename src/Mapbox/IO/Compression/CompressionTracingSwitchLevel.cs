/*
 * Verbosity levels for compression tracing, ranging from off through informational to verbose.
 */
namespace Mapbox.IO.Compression
{
	internal enum CompressionTracingSwitchLevel
	{
		Off,
		Informational,
		Verbose
	}
}
