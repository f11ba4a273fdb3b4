/*
 * Runs the tutorial conversation from DialogueLoader.dialogueInfo. ShowDialogueScreen draws one
 * entry: text, speaker plate, item buttons, expression, background and voice. Each click on the
 * content button calls NextDialogue, which shows the next entry until none remain and then opens
 * the mission-complete screen. OnClickMissionComplete records the tutorial as finished, puts the
 * mission first in startCondition and gained_Reward, saves, and fades to the main map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialDialogue : MonoBehaviour
{
    [Header("UI")]
    public GameObject DialogueScrn;
    public GameObject MissionEndScrn;
    public RawImage dsCharImg;
    public GameObject contentContainer;
    public Transform charName;

    [Header("道具相關")]
    public GameObject ItemScrn;
    public GameObject ButtonShowItemFab;

    [Header("目前對話進度")]
    public int currentDialogue = 0;
    /// <summary>
    /// This is always currentDialogue + 1; NextDialogue compares it with the entry count to choose
    /// between showing the next entry and ending.
    /// </summary>
    public int nextDialogue;

    private const float fadeSpeed = 2.5f;         //場景淡入淡出速度
    /// <summary>
    /// A reused Color whose alpha shows (1) or hides (0) the character portrait.
    /// </summary>
    private Color charImgAlpha = Color.white;

    void Awake()
    {
        // 下一句對白
        nextDialogue = currentDialogue + 1;
    }

    void Start()
    {
        // 打開對白畫面
        DialogueScrn.SetActive(true);
        ItemScrn.SetActive(false);
        MissionEndScrn.SetActive(false);
        // The listener is added once, here, so each click advances exactly one entry.
        contentContainer.transform.Find("ContentDialogue").GetComponent<Button>().onClick.AddListener(NextDialogue);
    }

    // 對話畫面
    public void ShowDialogueScreen(string missionId, int diaNum)
    {
        DialogueLoader.DialogueInfo dialogueInfo = DialogueLoader.dialogueInfo;

        // Calls for any other mission id are ignored, and diaNum must be a valid index into
        // dialogue.
        if (dialogueInfo.mission.mission_id == missionId)
        {
            currentDialogue = diaNum;

            // 下一句對白
            nextDialogue = diaNum + 1;

            // 文本内容
            contentContainer.transform.Find("ContentDialogue").GetComponentInChildren<Text>().text = dialogueInfo.dialogue[diaNum].content;

            // 角色名稱
            charName.Find("Text").gameObject.GetComponent<Text>().text = dialogueInfo.dialogue[diaNum].character;

            // The name plate background is hidden when the entry has no speaker.
            if (!string.IsNullOrEmpty(dialogueInfo.dialogue[diaNum].character))
            {
                charName.GetComponent<Image>().enabled = true;
            }
            else
            {
                charName.GetComponent<Image>().enabled = false;
            }

            // 顯示道具
            ShowItem(dialogueInfo.dialogue[diaNum].items);

            // 設定對白角色表情
            SetDialogueImg(dialogueInfo.dialogue[diaNum].facial_exp);

            // 設定聊天室的背景圖片
            SetBackgroundImg(dialogueInfo.dialogue[diaNum].background_image);

            // 對話框音效
            if (dialogueInfo.dialogue[diaNum].order != "NY00001")
            {
                // TutorialArMode plays NY00001 itself when the loading screen closes.
                VoicePlayer.PlayVoice(dialogueInfo.dialogue[diaNum].order);
            }

            SfxPlayer.DialogueSfx("dialogue", currentDialogue, 0, 0);
        }
    }

    #region 自動執行
    // 下一句對白
    void NextDialogue()
    {
        DialogueLoader.DialogueInfo dialogueInfo = DialogueLoader.dialogueInfo;

        // Example: with 5 entries, after index 4 is shown nextDialogue is 5, 5 > 5 is false, so
        // the mission-complete screen opens.
        if (dialogueInfo.dialogue.Count > nextDialogue)
        {
            ShowDialogueScreen(dialogueInfo.mission.mission_id, nextDialogue);
        }
        else
        {
            // 顯示任務完成畫面
            ShowMissionComplete();
        }
    }

    // 設定對白室的對白框角色表情
    void SetDialogueImg(string imgPath)
    {
        // An empty path leaves the previous portrait and alpha unchanged; only a named but missing
        // texture hides the portrait.
        if (!string.IsNullOrEmpty(imgPath))
        {
            var texture = TextureLoader.facialExp_List.Find(x => x.name == imgPath);
            if (texture != null)
            {
                dsCharImg.texture = texture;

                //表情(去背圖) 開啟顯示開關
                charImgAlpha.a = 1;
            }
            else
            {
                //沒有表情(去背圖) 關閉顯示開關(避免殘影殘留)
                charImgAlpha.a = 0;
            }
            dsCharImg.color = charImgAlpha;
        }
    }

    #endregion

    #region 道具系統

    // 顯示道具
    void ShowItem(List<DialogueLoader.Item> items)
    {
        UserData user = DataManager.Instance.userdata;

        if (items != null)
        {
            foreach (DialogueLoader.Item item in items)
            {
                // This is read before OnGainItem runs, so a button appears only for mission items
                // the player did not have before this entry.
                bool isContained = user.gainedItem_item.Contains(item.item_id);

                ItemOrganizer.OnGainItem(item.type, item.item_id);

                // 系統不會二次顯示
                if (item.type == "mission" && !isContained)
                {
                    // Buttons are parented under the content container, alongside the dialogue
                    // text.
                    GameObject button = Instantiate(ButtonShowItemFab);
                    button.transform.SetParent(contentContainer.transform, false);
                    button.GetComponent<Button>().onClick.AddListener(delegate { ItemOrganizer.OnClickShowItem(ItemScrn, button); });
                }
            }
        }

    }

    #endregion

    #region 任務完成系統

    // 任務完成時產生的事件(UI彈跳)
    void ShowMissionComplete()
    {
        // 開啟任務完成 Donate 畫面
        MissionEndScrn.SetActive(true);

        // 開啟道具清單
        GameObject.Find("RewardManager").GetComponent<RewardManager>().OnShowMissionComplete();
    }

    // 任務完成後通知按鈕跳轉場景
    public void OnClickMissionComplete()
    {
        // 儲存進度
        DataManager dm = DataManager.Instance;
        // UpdateTutorialProgress already saves, but the start-condition changes that follow only
        // reach the file through the second save below.
        dm.UpdateTutorialProgress(true);

        //存檔
        UpdateTutorialStartCondition();
        dm.SaveUserData();

        //淡入淡出場景轉換
        InitSceneFader.Load("03-MainMap", fadeSpeed);
    }

    #endregion

    // 設定對白室的背景圖片
    void SetBackgroundImg(string fileName)
    {
        if (!string.IsNullOrEmpty(fileName))
        {
            var texture = TextureLoader.bgImage_List.Find(x => x.name == fileName);
            // List.Find returns null when no name matches, which clears the background texture.
            DialogueScrn.GetComponent<RawImage>().texture = texture;
        }
    }

    // 讀檔 更新開場條件
    private void UpdateTutorialStartCondition()
    {
        UserData user = DataManager.Instance.userdata;

        if (!user.startCondition.Contains(DialogueLoader.dialogueInfo.mission.mission_id))
        {
            // Index 0 makes the tutorial mission startCondition[0], which CreateTicketOption uses
            // to seed its first stage.
            user.startCondition.Insert(0, DialogueLoader.dialogueInfo.mission.mission_id);
        }

        // 獎勵領取狀態更新
        if (!user.gained_Reward.Contains(DialogueLoader.dialogueInfo.mission.mission_id))
        {
            user.gained_Reward.Insert(0, DialogueLoader.dialogueInfo.mission.mission_id);
        }
    }
}
