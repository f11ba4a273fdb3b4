/*
 * Lets a UI toggle switch between the live AR camera and the static backgrounds. When the toggle
 * is on, the camera starts and the AR and dialogue background images are hidden; when it is off,
 * the camera stops and the images are shown. Awake finds the toggle by object name and applies its
 * current state once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArSwitchControl : MonoBehaviour
{
    public GameObject ArScrn;
    public GameObject DialogueScrn;
    public GameObject Cam;
    public Toggle ArToggle;

    private void Awake()
    {
        ArToggle = GameObject.Find("ArSwitchControl").GetComponent<Toggle>();
        ArCameraToggle();
    }

    public void ArCameraToggle()
    {
        if (ArToggle.isOn == false)
        {
            Cam.GetComponent<ArCamera>().StartAndStopCamera(false);
            ArScrn.GetComponent<RawImage>().enabled = true;
            DialogueScrn.GetComponent<RawImage>().enabled = true;
        }
        else
        {
            Cam.GetComponent<ArCamera>().StartAndStopCamera(true);
            ArScrn.GetComponent<RawImage>().enabled = false;
            DialogueScrn.GetComponent<RawImage>().enabled = false;
        }
    }
}
