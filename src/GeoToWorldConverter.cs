using Mapbox.Unity.Map;
using Mapbox.Utils;
using UnityEngine;

/// <summary>
/// Puts a map marker or location icon at the map's world position of its latitude and longitude.
/// Mission markers that share a spot are moved apart: the main mission to one side, a single other
/// mission to the other side, and several other missions stacked by duplicateSubIdx.
/// </summary>
public class GeoToWorldConverter : MonoBehaviour
{
    public AbstractMap _map;
    public float latitude;
    public float longitude;
    public bool isDuplicateMain;
    public bool isDuplicateSub;
    public int duplicateSubIdx;

    private const float duplicateOffset = 3f;

    public void StartConvertPosition(string type)
    {
        Vector3 position = _map.GeoToWorldPosition(new Vector2d(latitude, longitude));

        if (type == "character")
        {
            if (isDuplicateMain)
            {
                // 主線在右，與主線同地點的其他任務在左
                position.x += GetComponent<CharacterSensor>().isMainMission ? duplicateOffset : -duplicateOffset;
            }
            else if (isDuplicateSub)
            {
                // 同地點的支線在左邊由上往下排
                position.x -= duplicateOffset;
                position.z -= duplicateOffset * duplicateSubIdx;
            }
        }

        transform.position = position;
    }
}
