using System.Collections.Generic;
using Mapbox.Unity.Map;
using UnityEngine;

/// <summary>
/// Places one icon per story location once the map has started, and shows those of the current
/// story city only, as CharacterManager does with its markers.
/// </summary>
public class LocationManager : MonoBehaviour
{
    public AbstractMap map;
    public Transform LocationsContainer;
    public GameObject LocationPrefab;
    public List<GameObject> LocationIcons;

    void Awake()
    {
        map.OnInitialized += OnMapLoaded;
    }

    void OnMapLoaded()
    {
        List<LocationLoader.Location> locations = LocationLoader.locationInfo.location;

        for (int i = 0; i < locations.Count; i++)
        {
            float[] latLon = LocationSelector.RefineLocation(i, LocationLoader.locationInfo);

            GameObject icon = Instantiate(LocationPrefab);
            icon.name = locations[i].location_id;
            icon.transform.SetParent(LocationsContainer, false);
            icon.GetComponent<LocationOnTouch>().location_id = locations[i].location_id;

            GeoToWorldConverter converter = icon.GetComponent<GeoToWorldConverter>();
            converter._map = map;
            converter.latitude = latLon[0];
            converter.longitude = latLon[1];
            converter.StartConvertPosition("location");

            LocationIcons.Add(icon);
            icon.SetActive(locations[i].location_id.Contains(DataManager.Instance.userdata.story_location));
        }
    }
}
