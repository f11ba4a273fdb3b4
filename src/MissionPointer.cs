using UnityEngine;

/// <summary>
/// Shows its arrow while showArrow is true; CharacterSensor sets it once an available main mission
/// has a marker.
/// </summary>
public class MissionPointer : MonoBehaviour
{
    public bool showArrow;
    public GameObject Arrow;

    void Update()
    {
        if (Arrow.activeSelf != showArrow)
        {
            Arrow.SetActive(showArrow);
        }
    }
}
