/*
 * Gives ContentLoader the "location" subdomain and preload step 3; the reply is parsed into the
 * static locationInfo, which LocationManager reads once the map has initialized, building one icon
 * per entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the story locations as preload step 3. Coordinates come as text; LocationSelector turns
/// them into numbers.
/// </summary>
public class LocationLoader : ContentLoader
{
    public static LocationInfo locationInfo;

    [System.Serializable]
    public class LocationInfo
    {
        public List<Location> location;
    }

    [System.Serializable]
    public class Location
    {
        /// <summary>
        /// LocationManager names each icon by this id and shows the icon only when the id contains
        /// the player's story_location.
        /// </summary>
        public string location_id;
        public string location_zh_tw;
        public string location_en_us;
        public string description_zh_tw;
        public string description_en_us;
        /// <summary>
        /// LocationSelector parses this and longitude with the invariant culture, so a decimal
        /// point is expected whatever the device's locale: "25.03" becomes 25.03f.
        /// </summary>
        public string latitude;
        public string longitude;
    }

    protected override int PreloadStep
    {
        get { return 3; }
    }

    protected override string[] Subdomains
    {
        get { return new string[] { "location" }; }
    }

    protected override void OnDataFetched(string[] jsonTexts)
    {
        locationInfo = JsonUtility.FromJson<LocationInfo>(jsonTexts[0]);
    }
}
