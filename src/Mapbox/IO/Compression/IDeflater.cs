/*
 * Chunked compressor contract: check NeedsInput, pass an input slice with SetInput, copy output
 * with GetDeflateOutput, and call Finish at the end.
 */
using System;
namespace Mapbox.IO.Compression
{
	internal interface IDeflater : IDisposable
	{
		bool NeedsInput();
		void SetInput(byte[] inputBuffer, int startIndex, int count);
		int GetDeflateOutput(byte[] outputBuffer);
		bool Finish(byte[] outputBuffer, out int bytesRead);
	}
}
