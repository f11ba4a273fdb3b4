/*
 * Container-format writer contract: header and footer bytes, plus an update with each span of
 * input between them.
 */
namespace Mapbox.IO.Compression
{
	internal interface IFileFormatWriter
	{
		byte[] GetHeader();
		void UpdateWithBytesRead(byte[] buffer, int offset, int bytesToCopy);
		byte[] GetFooter();
	}
}
