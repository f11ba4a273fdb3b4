/*
 * Runs the AR preview screen that comes before a mission's dialogue. Awake caches the music and
 * dialogue managers and copies the mission, AR character and location ids from MissionInfoCarrier.
 * Start localizes the chat button, raises the loading overlay and builds the AR screen from a
 * background, a character image and the camera. OnDialogueReady reads DialogueLoader.dialogueInfo,
 * so it has to run after that data is filled. It loads textures, prunes select branches and
 * switches BGM, then fades the overlay out and re-enables the chat button. The chat button then
 * hands control to DialogueManager, while BackToMap stops the camera and leaves the scene.
 */
using Boomlagoon.JSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArModeManager : MonoBehaviour
{
    private DialogueManager dm;
    public GameObject Cam;
    public GameObject ArScrn;
    public GameObject DialogueScrn;
    public GameObject LoadingScrn;
    private MusicManager mm;
    private string missionId;
    private string characterAr;
    private string locationId;
    private int dialogueNum;
    [HideInInspector]
    public RawImage arCharImg;
    [HideInInspector]
    public Button conversationBtn;
    [HideInInspector]
    public Sprite[] conversationBtn_Sprite = new Sprite[2];
    private const string bgImage_Path = "ui/location_background/";

    private void Awake()
    {
        mm = GameObject.Find("MusicManager").GetComponent<MusicManager>();
        dm = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        missionId = MissionInfoCarrier.thisMissionId;
        characterAr = MissionInfoCarrier.thisCharacterAr;
        locationId = MissionInfoCarrier.thisLocationId;
    }

    private void Start()
    {
        SwitchConversationBtnSprite(DataManager.Instance.userdata.language);
        SetLoadingScreen(true);
        ShowArModeScreen();
    }

    public void OnDialogueReady()
    {
        TextureLoader.Load();
        RefineDialogue();

        // 播曲
        mm.OnSwitchBGM(DialogueLoader.dialogueInfo.mission.bgm);
        SetLoadingScreen(false);
    }

    // 移除沒有被選到的選項內容
    private void RefineDialogue()
    {
        // A select entry is kept only when its branch_obj.target matches one of the user's
        // select_effectObj keys. For example, with targets "a" and "b" and the user holding ["b"],
        // "a" is removed and "b" stays.
        bool isExist = false;

        // 找看看有沒有屬於特效的選項
        foreach (DialogueLoader.Dialogue content in DialogueLoader.dialogueInfo.dialogue.ToArray())
        {
            if (content.branch_obj.type == "select")
            {
                foreach (string select_answer in DataManager.Instance.userdata.select_effectObj) // 使用者身上特效對話key值
                {
                    if (content.branch_obj.target == select_answer)
                    {
                        isExist = true;
                        break;
                    }
                    else
                    {
                        isExist = false;
                    }
                }
            }
            else
            {
                continue;
            }

            if (!isExist) // 沒有就砍
            {
                DialogueLoader.dialogueInfo.dialogue.Remove(content);
            }
        }
    }

    private void SetLoadingScreen(bool isOn)
    {
        // The chat button stays disabled while the overlay is meant to be up, so dialogue can't
        // start before the data is refined.
        conversationBtn.interactable = !isOn;

        // The overlay is only ever activated here; hiding relies on fading its alpha to 0, not on
        // deactivating the object.
        if(!LoadingScrn.activeSelf && isOn)
        {
            LoadingScrn.SetActive(isOn);
        }
        StartCoroutine(WaitForFading(isOn));
    }

    private IEnumerator WaitForFading(bool isOn)
    {
        float alpha = isOn ? 1 : 0;
        float duration = 0.75f;
        // With raycastTarget on, the overlay swallows taps meant for controls beneath it; turning
        // it off lets taps through as soon as the fade starts.
        LoadingScrn.GetComponent<RawImage>().raycastTarget = isOn;

        // Showing snaps the alpha to 1 at once, while hiding cross-fades it to 0 over 0.75
        // seconds.
        if (isOn)
        {
            LoadingScrn.GetComponent<RawImage>().canvasRenderer.SetAlpha(alpha);
        }
        else
        {
            LoadingScrn.GetComponent<RawImage>().CrossFadeAlpha(alpha, duration, false);
            yield return new WaitForSeconds(duration);
        }

    }

    public void SwitchConversationBtnSprite(string lang)
    {
        string spriteName;

        // 檢索語言類別
        switch (lang)
        {
            case "zh_tw":
                spriteName = "button_chat_ar_" + "zh_tw";
                break;

            default:
                spriteName = "button_chat_ar_" + "en_us";
                break;
        }

        // 設定對應名字的圖片
        Sprite sprite = System.Array.Find(conversationBtn_Sprite, x => x.name == spriteName);

        conversationBtn.transform.GetComponent<Image>().sprite = sprite;
    }

    public void ShowArModeScreen()
    {
        ArScrn.SetActive(true);
        // The background image starts disabled; ArSwitchControl enables it again when the AR
        // toggle is off.
        ArScrn.GetComponent<RawImage>().enabled = false; // 畫面要先暗下來

        // 背景
        SetBackgroundImg(locationId);

        // AR角色
        Color color = Color.white;

        // The character image is opaque only when an id is set and its texture loads; otherwise
        // alpha 0 hides it.
        if (!string.IsNullOrEmpty(characterAr)) // 角色ID不為空時
        {
            // The two parts returned by PathSplitter become the folder and file name under
            // ui/character_ar/.
            string[] characterPath = TextureLoader.PathSplitter("ar_popup", characterAr);  // 角色路徑
            string filePath = "ui/character_ar/" + characterPath[0] + "/" + characterPath[1];    // 路徑拆分

            Texture2D texture = Resources.Load<Texture2D>(filePath);   // 檔案

            if (texture != null)
            {
                color.a = 1;
                arCharImg.texture = texture;
            }
            else
            {
                color.a = 0;
            }
        }
        else
        {
            color.a = 0;
        }

        arCharImg.GetComponent<RawImage>().color = color;

        Cam.GetComponent<ArCamera>().StartAndStopCamera(true);
    }

    public void StopArModeScreen()
    {
        ArScrn.SetActive(false);
    }

    public void OnClickStartDialogue()
    {
        StopArModeScreen();
        dm.ShowDialogueScreen(missionId, dialogueNum);
        DataManager.Instance.UpdateTicketActiveMission(missionId, false);
    }

    public void BackToMap()
    {
        StopArModeScreen();
        Cam.GetComponent<ArCamera>().StartAndStopCamera(false);
        // Clears the carried mission id before the map scene loads with a 2.5 fade value.
        MissionInfoCarrier.thisMissionId = null;
        InitSceneFader.Load("03-MainMap", 2.5f);
    }

    /// <summary>
    /// 根據地區設定AR場景背景圖
    /// </summary>
    /// <param name="locId"></param>
    private void SetBackgroundImg(string locId)
    {
        // For locId "L01" this loads "ui/location_background/L01/background_L01_01". The same
        // texture also becomes the dialogue screen background.
        string filePath = locId + "/background_" + locId + "_01"; // 背景圖片名稱
        Texture2D texture = Resources.Load<Texture2D>(bgImage_Path + filePath); // 拿取背景圖片

        // 如果找不到背景圖片，使用黑色
        if (texture != null)
        {
            ArScrn.GetComponent<RawImage>().color = Color.white;    // 去除黑幕
            ArScrn.GetComponent<RawImage>().texture = texture; // 放入背景圖片
            DialogueScrn.GetComponent<RawImage>().texture = texture;
        }
        else if (missionId.Contains("CP")) // 如果沒有背景圖片但是路線圖則用黑幕
        {
            ArScrn.GetComponent<RawImage>().color = Color.black;    // 使用黑幕
        }
    }
}
