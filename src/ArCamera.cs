using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the device camera on this object's RawImage while it plays.
/// </summary>
public class ArCamera : MonoBehaviour
{
    private WebCamTexture webCamTexture;

    public void StartAndStopCamera(bool on)
    {
        // Made on first use, because ArSwitchControl calls this from its own Awake.
        if (webCamTexture == null)
        {
            webCamTexture = new WebCamTexture();
            GetComponent<RawImage>().texture = webCamTexture;
        }

        if (on)
        {
            webCamTexture.Play();
        }
        else
        {
            webCamTexture.Stop();
        }
    }
}
