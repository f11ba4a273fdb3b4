using UnityEngine;

/// <summary>
/// Names the location that a map icon stands for.
/// </summary>
public class LocationOnTouch : MonoBehaviour
{
    public string location_id;
}
