/*
 * Starts an asynchronous request for a URI and passes the Response to a callback; timeout defaults
 * to 10.
 */
using Mapbox.Map;
using System;
namespace Mapbox.Platform
{
	public interface IFileSource
	{
		IAsyncRequest Request(string uri, Action<Response> callback, int timeout = 10, CanonicalTileId tileId = default(CanonicalTileId), string mapId = null);
	}
}
