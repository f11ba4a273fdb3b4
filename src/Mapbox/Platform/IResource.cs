/*
 * Resource that can produce the URL used to request it.
 */
namespace Mapbox.Platform
{
	public interface IResource
	{
		string GetUrl();
	}
}
