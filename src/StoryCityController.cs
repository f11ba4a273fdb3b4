/*
 * Switches the map between two story cities, with the save's story_location holding "NYL" or
 * "TPL". OnClickFlight flips that value and starts SwitchStoryCity. That coroutine fades in a
 * flying screen, waits, updates the city label, shows only the location and character icons whose
 * location_id contains the city code, then fades the screen out. isCoroutineRunning keeps two
 * switches from overlapping.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StoryCityController : MonoBehaviour {

    public CharacterManager cm;
    public LocationManager lm;

    public GameObject ButtonFly;
    public GameObject FlyingScrn;
    public GameObject TouchProtector;
    public Text StoryCityText;

    public AudioSource sfx_airplane;

    private const float fadeSpeed = 0.25f;

    public bool isCoroutineRunning = false;

    void Start () {
        // The flight button appears only once the save's startCondition contains "NY07".
        if (!DataManager.Instance.userdata.startCondition.Contains("NY07"))
        {
            ButtonFly.SetActive(false);
        }
        else
        {
            ButtonFly.SetActive(true);
        }

        // The screen is made active and set fully transparent at once, so it can cross-fade later
        // without showing at start.
        if (!FlyingScrn.activeSelf)
        {
            FlyingScrn.SetActive(true);
        }
        FlyingScrn.GetComponent<RawImage>().canvasRenderer.SetAlpha(0.0f);

        SetFlyingScreen(false);
        SetCityText(DataManager.Instance.userdata.story_location);
    }

    public IEnumerator SwitchStoryCity(string city)
    {
        if (!isCoroutineRunning)
        {
            isCoroutineRunning = true;

            SetFlyingScreen(true);

            // Longer than the 0.25 s fade, so the icons change while the screen fully covers them.
            yield return new WaitForSeconds(1.25f);

            SetCityText(DataManager.Instance.userdata.story_location);

            foreach (var x in lm.LocationIcons)
            {
                var lid = x.GetComponent<LocationOnTouch>().location_id;

                // Substring match: an id containing "TPL" is shown for Taipei and hidden for New
                // York.
                if (lid.Contains(city))
                {
                    x.SetActive(true);
                }
                else
                {
                    x.SetActive(false);
                }
            }

            foreach (var x in cm.CharacterIcons)
            {
                var lid = x.GetComponent<CharacterOnTouch>().location_id;

                if (lid.Contains(city))
                {
                    x.SetActive(true);
                }
                else
                {
                    x.SetActive(false);
                }
            }

            SetFlyingScreen(false);
            isCoroutineRunning = false;
        }
    }

    private void SetFlyingScreen(bool isOn)
    {
        float alpha = isOn ? 1.0f : 0.0f;
        // While on, the image takes raycasts and TouchProtector is active, so taps on the map are
        // blocked.
        FlyingScrn.GetComponent<RawImage>().raycastTarget = isOn;
        FlyingScrn.GetComponent<RawImage>().CrossFadeAlpha(alpha, fadeSpeed, false);
        TouchProtector.SetActive(isOn);
    }

    private void SetCityText(string city)
    {
        // Any other code leaves the label as it was.
        switch (city)
        {
            case "NYL":
                StoryCityText.text = "New York";
                break;

            case "TPL":
                StoryCityText.text = "Taipei";
                break;
        }
    }
    public void OnClickFlight()
    {
        // A tap during a running switch is ignored, so the saved city stays the one the icons show
        if (isCoroutineRunning)
        {
            return;
        }

        var storyLocation = DataManager.Instance.userdata.story_location;
        // A value other than the two codes stays unchanged, and the switch below still runs with
        // it.
        if (storyLocation == "NYL")
        {
            DataManager.Instance.userdata.story_location = "TPL";
        }
        else if (storyLocation == "TPL")
        {
            DataManager.Instance.userdata.story_location = "NYL";
        }

        StartCoroutine(SwitchStoryCity(DataManager.Instance.userdata.story_location));

        // sfx
        if (sfx_airplane.isPlaying)
        {
            sfx_airplane.Stop();
        }
        sfx_airplane.Play();
    }

}
