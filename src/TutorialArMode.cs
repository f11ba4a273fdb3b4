/*
 * Starts the tutorial scene. Start reads the mission id and shows the loading screen. When
 * OnDialogueReady is invoked, it loads textures, switches music to the mission's BGM, and shows
 * the dialogue from entry dialogueNum, which stays at its default 0. It then hides the loading
 * screen and plays the opening voice line.
 */
using System.Collections;
using UnityEngine;

public class TutorialArMode : MonoBehaviour
{
    public GameObject DialogueScrn;
    public GameObject LoadingScrn;

    private TutorialDialogue td;
    private MusicManager mm;

    private string missionId;
    private int dialogueNum;

    void Awake()
    {
        mm = GameObject.Find("MusicManager").GetComponent<MusicManager>();
        td = GameObject.Find("TutorialDialogue").GetComponent<TutorialDialogue>();
    }

    void Start()
    {
        missionId = MissionInfoCarrier.thisMissionId;

        // --- 載入Loading畫面 ---
        LoadingScrn.SetActive(true);
    }

    public void OnDialogueReady()
    {
        TextureLoader.Load();
        mm.OnSwitchBGM(DialogueLoader.dialogueInfo.mission.bgm);
        td.ShowDialogueScreen(missionId, dialogueNum);
        StartCoroutine(SetLoadingScreen(false));
    }

    IEnumerator SetLoadingScreen(bool isOn)
    {
        LoadingScrn.SetActive(isOn);
        // NY00001 is voiced here; TutorialDialogue skips that order so the line is not played
        // again from ShowDialogueScreen.
        VoicePlayer.PlayVoice("NY00001");
        yield return null;
    }
}
