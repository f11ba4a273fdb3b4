using UnityEngine;

/// <summary>
/// On the map camera: a tap that hits a 3D object, such as a mission marker, sends it OnTouchDown.
/// </summary>
[RequireComponent(typeof(Camera))]
public class TouchInput : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                hit.transform.gameObject.SendMessage("OnTouchDown", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
