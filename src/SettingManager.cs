using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// To handle all the settings involved in the game
/// </summary>
public class SettingManager : MonoBehaviour {

    #region Declaration
    // UI Objects
    public GameObject LocationPanel;
    /// <summary>
    /// All four panels are hidden in Start and opened or closed by their own buttons.
    /// </summary>
    public GameObject LanguagePanel;
    public GameObject SoundPanel;
    public GameObject ResetPanel;

    // Location Info
    public Transform LocationList;

    // Language Info
    public Transform LanguageList;
    private string playerLanguage;

    // Location Info
    private string playerLocation;

    //fade speed
    private const float fadeSpeed = 2.5f;
    #endregion

    #region Methods

    // Use this for initialization
    private void Awake()
    {
        //Initiate Selection Info
        LocationSelection(DataManager.Instance.userdata.location);
        // Runs in Awake so the saved choices are ticked before Start hides the panels.
        LanguageSelection(DataManager.Instance.userdata.language);
    }

    // Method Start
    void Start () {
        LocationPanel.SetActive(false);
        LanguagePanel.SetActive(false);
        SoundPanel.SetActive(false);
        ResetPanel.SetActive(false);
    }

    //LocationPanel 
    public void OnClickLocation() {
        if (!LocationPanel.activeSelf)
        {
            LocationPanel.SetActive(true);
        }
        else
        {
            LocationPanel.SetActive(false);
        }
    }

    // LanguagePanel setting
    public void OnClickLanguage() {
        if (!LanguagePanel.activeSelf)
        {
            LanguagePanel.SetActive(true);
        }
        else
        {
            LanguagePanel.SetActive(false);
        }
    }

    // SoundPanel Setting
    public void OnClickSound() {
        if (!SoundPanel.activeSelf)
        {
            SoundPanel.SetActive(true);
        }
        else
        {
            SoundPanel.SetActive(false);
        }
    }

    // TutorialPanel Setting 
    public void OnClickTutorial() {
        //Initiate Tutorial Status
        MissionInfoCarrier.thisMissionId = MissionLoader.missionTutorial.mission_id;
        // These three values are set before the scene load starts.
        MissionInfoCarrier.thisCharacterAr = MissionLoader.missionTutorial.ar_pop_up;
        MissionInfoCarrier.thisLocationId = MissionLoader.missionTutorial.location_id;

        // Switch to Tutorial Scene
        StartCoroutine(SwitchToTutorial());
    }

    // PrivacyPanel Setting
    public void OnClickPrivacy() {
        //Open PrivacyPolicyWeblink
        Application.OpenURL("http://www.sollalio.io/privacy--unforgivable");
    }

    // Team Credit
    public void OnClickTeam() {
        //Open TeamCreditWeblink
        Application.OpenURL("http://www.sollalio.io/unforgivable-credit");
    }

    // Reset Panel
    public void OnClickReset() {
        if (!ResetPanel.activeSelf)
        {
            ResetPanel.SetActive(true);
        }
        else
        {
            ResetPanel.SetActive(false);
        }
    }

    // HELPER : Set Location Toggle Option
    private void LocationSelection(string location)
    {
        // Add listeners to the location toggles
        foreach (Transform child in LocationList)
        {
            // Each lambda captures its own child, because the foreach variable is new on each
            // pass.
            child.GetComponent<Toggle>().onValueChanged.AddListener((bool value) => {
                OnClickLocationSelection(child);
            });
        }

        // If player location is set
        if (!string.IsNullOrEmpty(location))
        {
            // The saved value must exactly match a child's name. Otherwise Find returns null and
            // .gameObject throws.
            GameObject locationToggle = LocationList.transform.Find(location).gameObject;
            // Turning the toggle on runs the listener added above and sets playerLocation, so the
            // listeners must be added first. Confirming without a change then saves and reloads
            // nothing.
            locationToggle.GetComponent<Toggle>().isOn = true;
        }
    }

    // Toggle the selection of location
    // Toggle On
    private void OnClickLocationSelection(Transform selection)
    {
        // A toggle group also raises events for the toggle being turned off. Those are ignored, so
        // the name always comes from the toggle that is now on.
        if (selection.GetComponent<Toggle>().isOn)
        {
            playerLocation = selection.name;
        }
    }

    // Location confirmation
    public void OnClickLocationSelectionConfirm()
    {
        // Get userdata
        UserData userData = DataManager.Instance.userdata;

        // Check if different from current setting
        if (userData.location != playerLocation)
        {
            // Set new location
            userData.location = playerLocation;
            // Saved before the reload so the splash scene reads the new location.
            DataManager.Instance.SaveUserData();

            // Reset the scene
            InitSceneFader.Load("00-Splash", fadeSpeed);
        }
    }


    // HELPER : Set Language Toggle Option
    private void LanguageSelection(string language)
    {
        // Add listeners to the language toggles
        foreach (Transform child in LanguageList)
        {
            child.GetComponent<Toggle>().onValueChanged.AddListener((bool value) => {
                OnClickLanguageSelection(child);
            });
        }

        // If player language is set
        if (!string.IsNullOrEmpty(language))
        {
            // Same rule as for location: the saved language must match a child's name exactly.
            GameObject languageToggle = LanguageList.transform.Find(language).gameObject;
            languageToggle.GetComponent<Toggle>().isOn = true;
        }
    }

    // Toggle the selection of language
    private void OnClickLanguageSelection(Transform selection)
    {
        if (selection.GetComponent<Toggle>().isOn)
        {
            // Later used as the file name: the value plus ".json".
            playerLanguage = selection.name;
        }
    }

    // Language confirmation
    public void OnClickLanguageSelectionConfirm()
    {
        // Get userdata
        UserData userData = DataManager.Instance.userdata;

        // Check if different from current setting
        if (userData.language != playerLanguage)
        {
            // Set new language
            userData.language = playerLanguage;

            // Save into data
            DataManager.Instance.SaveUserData();

            // Load different JSON file
            LocalizationManager.Instance.LoadLocalizedText(userData.language + ".json");
            // Reloads this scene so its text is built from the newly loaded language file.
            InitSceneFader.Load("08-Setting", fadeSpeed);
        }
    }

    // Coroutine to switch to the Tutorial scene
    private IEnumerator SwitchToTutorial()
    {
        //the reason for not using InitSceneFader is because in the Special Map, there is already a fade method, and having two fade methods at the same time would results in problems
        AsyncOperation AO = SceneManager.LoadSceneAsync("Tutorial");
        // Loads the scene without InitSceneFader. The comment above gives the reason.
        while (!AO.isDone)
        {
            yield return null;
        }
    }
    #region Sound
    // Sound Slider volume adjustment
    public void SoundVolumeSlider(float newVolume)
    {
        // Sets the global listener volume, so it affects every sound in the game. The slider is
        // expected to give 0 to 1.
        AudioListener.volume = newVolume;
    }


    #endregion

    #region Reset
    // Reset Game Progress
    public void OnClickResetConfirm()
    {
        // Reset Which Mission is completed
        DataManager.Instance.ResetGameProgress();
        // Saved before the reload so the splash scene sees the reset progress.
        DataManager.Instance.SaveUserData();

        // Reload the Map Scene
        InitSceneFader.Load("00-Splash", fadeSpeed);
    }
    #endregion

    #region AllCancelButton
    //Cancel Button
    public void Cancel()
    {
        // Expects the cancel button to be a direct child of the panel it closes.
        GameObject cancelBtn = EventSystem.current.currentSelectedGameObject;
        // With no saved location there is no toggle to tick again
        if (cancelBtn.transform.parent.gameObject == LocationPanel && !string.IsNullOrEmpty(DataManager.Instance.userdata.location))
        {
            // Turning the saved toggle back on runs its listener, which puts playerLocation back
            // to the saved value. GameObject.Find only sees active objects, and the panel is open
            // at this point.
            GameObject.Find(DataManager.Instance.userdata.location).GetComponent<Toggle>().isOn = true;
        }

        // Closes the panel that holds the button, whichever panel that is.
        cancelBtn.transform.parent.gameObject.SetActive(false);
    }

    #endregion

    #region BackButton
    //Setting Menu BackBtn
    public void BackToMap()
    {
        // Leaves settings without saving any pending, unconfirmed toggle choice.
        InitSceneFader.Load("03-MainMap", fadeSpeed);
    }

    #endregion

    #endregion
}
