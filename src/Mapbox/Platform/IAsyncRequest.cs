/*
 * Handle to a pending asynchronous request that reports completion and can be cancelled.
 */
namespace Mapbox.Platform
{
	public interface IAsyncRequest
	{
		bool IsCompleted { get; }
		void Cancel();
	}
}
