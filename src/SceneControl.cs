using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// In 00-Splash, starts the six data loaders and opens the title once each has reported its
/// preload step and the intro video has ended. On the title, a tap opens the map after the
/// tutorial, or the tutorial before it.
/// </summary>
public class SceneControl : MonoBehaviour
{
    public StreamVideo streamVideo;
    public TutorialManager tutorialManager;

    private const int preloadStepCount = 6;
    private const float fadeSpeed = 2.5f;

    private static List<int> finishedSteps = new List<int>();
    private static bool videoDone;

    void Start()
    {
        if (SceneManager.GetActiveScene().name == "00-Splash")
        {
            // The splash opens again after a reset or a change of location, and preloads afresh.
            finishedSteps.Clear();
            videoDone = false;
            streamVideo.OnBoolChange += OnVideoDone;

            GetComponent<CharacterLoader>().StartOnNetworkConnected();
            GetComponent<MissionLoader>().StartOnNetworkConnected();
            GetComponent<LocationLoader>().StartOnNetworkConnected();
            GetComponent<ItemLoader>().StartOnNetworkConnected();
            GetComponent<EndingLoader>().StartOnNetworkConnected();
            GetComponent<NoteLoader>().StartOnNetworkConnected();
        }
    }

    void OnVideoDone(bool isDone)
    {
        videoDone = isDone;
        LoadTitleWhenReady();
    }

    /// <summary>
    /// CharacterLoader reports step 1; the mission, location, item, ending and note loaders report
    /// 2 to 6.
    /// </summary>
    public static void DataPreloadProcess(int step)
    {
        if (!finishedSteps.Contains(step))
        {
            finishedSteps.Add(step);
        }
        LoadTitleWhenReady();
    }

    static void LoadTitleWhenReady()
    {
        if (finishedSteps.Count == preloadStepCount && videoDone)
        {
            InitSceneFader.Load("02-GameTitle", fadeSpeed);
        }
    }

    public static void BackToMainMap()
    {
        InitSceneFader.Load("03-MainMap", fadeSpeed);
    }

    // 標題畫面: 完成教學後進入地圖，否則進入教學
    public void OnClickTitle()
    {
        if (DataManager.Instance.userdata.tutorialFinished)
        {
            BackToMainMap();
        }
        else
        {
            tutorialManager.OnClickTutorialButton();
        }
    }
}
