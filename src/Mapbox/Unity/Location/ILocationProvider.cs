/*
 * Source of location and heading updates delivered through events, plus the current location as a
 * Vector2d.
 */
using Mapbox.Utils;
using System;
namespace Mapbox.Unity.Location
{
	public interface ILocationProvider
	{
		event EventHandler<LocationUpdatedEventArgs> OnLocationUpdated;
		event EventHandler<HeadingUpdatedEventArgs> OnHeadingUpdated;
		Vector2d Location { get; }

	}
}
