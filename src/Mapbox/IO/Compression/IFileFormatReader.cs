/*
 * Container-format reader contract: read a header and footer from an InputBuffer, receive each
 * span of output bytes, then Validate.
 */
namespace Mapbox.IO.Compression
{
	internal interface IFileFormatReader
	{
		bool ReadHeader(InputBuffer input);
		bool ReadFooter(InputBuffer input);
		void UpdateWithBytesRead(byte[] buffer, int offset, int bytesToCopy);
		void Validate();
	}
}
