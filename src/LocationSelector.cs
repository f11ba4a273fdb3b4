using System.Globalization;

/// <summary>
/// Reads a location's coordinates, which the service sends as text, as numbers for the map.
/// </summary>
public static class LocationSelector
{
    /// <summary>
    /// Returns {latitude, longitude} of the location at index.
    /// </summary>
    public static float[] RefineLocation(int index, LocationLoader.LocationInfo info)
    {
        LocationLoader.Location location = info.location[index];

        float latitude = float.Parse(location.latitude, CultureInfo.InvariantCulture);
        float longitude = float.Parse(location.longitude, CultureInfo.InvariantCulture);

        return new float[] { latitude, longitude };
    }
}
