/*
 * Builds the ticket screen's mission options from the player's start conditions and the note
 * table, and handles choosing one. Picking an unused option opens a confirmation. Confirming
 * spends a ticket, marks the mission's character as activated, records it through DataManager,
 * saves, and pans the camera to that character. Picking an already-used option jumps the camera
 * there at once. selectedMission and selectedTicket carry the choice from OnClickTicketOption to
 * OnClickTicketConfirm, and Start reads DataManager.Instance and LocalizationManager.Instance, so
 * both must already exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TicketManager : MonoBehaviour
{
    /// <summary>
    /// Its local position offsets every camera target in MoveToTarget and SmoothMovement.
    /// </summary>
    public GameObject _player;
    public GameObject Cam;
    public GameObject TicketScrn;
    public GameObject TicketConfirm;
    public GameObject TicketContainer;
    public GameObject TicketContentPrefab;
    public GameObject TicketContentPrefabSub;
    public GameObject TicketCount;
    public CharacterManager CM;
    public StoryCityController SC;
    public GameObject LoadingScrn;
    public GameObject TouchProtector;
    public AudioSource StartSfxPlayer;

    /// <summary>
    /// Acts as a sentinel: a target equal to (0, 36, 0) is used as the camera position as is,
    /// without the player offset.
    /// </summary>
    private Vector3 origin;
    /// <summary>
    /// Guards SmoothMovement so that a call made while a pan is active returns without moving the
    /// camera.
    /// </summary>
    private bool isCoroutineRunning;
    private Transform selectedMission;
    private Transform selectedTicket;
    /// <summary>
    /// These are fetched once in Start and reused for the count label and for marking used options.
    /// </summary>
    private string ticketNumTxt, ticketTxtPrefix, ticketUsedTxtSuffix;

    void Awake()
    {
        gameObject.SetActive(true);
        origin = new Vector3(0, 36, 0);
        isCoroutineRunning = false;
    }

    /// <summary>
    /// The localized strings are read before CreateTicketOption, because it uses ticketTxtPrefix
    /// and ticketUsedTxtSuffix to label options.
    /// </summary>
    void Start()
    {
        // 出場券數量字串
        ticketNumTxt = LocalizationManager.Instance.GetLocalizedValue("TicketManager_ticketNumTxt");
        ticketTxtPrefix = LocalizationManager.Instance.GetLocalizedValue("TicketManager_ticketTxtPrefix");
        ticketUsedTxtSuffix = LocalizationManager.Instance.GetLocalizedValue("TicketManager_ticketUsedTxtSuffix");

        // 出場券數量
        TicketCount.GetComponent<Text>().text = ticketNumTxt + DataManager.Instance.userdata.ticketCount.ToString();

        // 出場選項
        CreateTicketOption();

        // 關閉出場券畫面
        if (TicketScrn.activeSelf)
        {
            TicketScrn.SetActive(false);
        }

        // 關閉出場券確認畫面
        if (TicketConfirm.activeSelf)
        {
            TicketConfirm.SetActive(false);
        }
    }

    // 確認出場券選項生成
    void CreateTicketOption()
    {
        // Works in three stages. First, keep notes whose next_mission is not any start condition.
        // Second, keep those whose mission is a start condition. Third, drop the unchosen TP11
        // branch and the first CP note, sort by mission descending (so TP ids come before NY ids),
        // and build one toggle per note. Example: with startCondition {NY00, NY01}, a note
        // NY00→NY01 is removed in the first stage because NY01 has already started, while a note
        // NY01→NY02 survives and becomes an option.
        UserData user = DataManager.Instance.userdata;
        NoteLoader.NoteInfo noteInfo = NoteLoader.noteInfo;

        // ----- 找出條件相符的任務 -----
        List<NoteLoader.Note> NoteList = new List<NoteLoader.Note>();

        // 找出(已觸發之任務)資料
        foreach (string mission in user.startCondition)
        {
            // 由於任務之間的條件機制有跳線
            // 誤用條件 會使任務連關係錯誤 劇情亂掉
            // 所以在這裡為所有任務做判斷 非門票選項的觸發
            var conditionMatch = noteInfo.note.FindAll(x => x.next_mission != mission);

            // 限定在同一層
            if (mission == user.startCondition[0])
            {
                // The first mission's matches seed the list; later ones only narrow it, so a list
                // that becomes empty partway through stays empty.
                NoteList.AddRange(conditionMatch);
            }
            else
            {
                // Intersect also removes duplicates, so each note appears at most once after the
                // first mission.
                NoteList = NoteList.Intersect(conditionMatch).ToList();
            }
        }

        // ----- 整理出陳列任務 -----
        List<NoteLoader.Note> ticketList = new List<NoteLoader.Note>();

        // 確認是否有觸發關聯任務
        foreach (string mission in user.startCondition)
        {
            // 會找出所有被選擇的任務跟本次的關聯任務
            var matchEffect = NoteList.FindAll(x => x.mission == mission);

            // 限定在同一層
            if (!ticketList.Any())
            {
                // The first non-empty match seeds the list, and later matches are merged with
                // Union, which also drops duplicates.
                ticketList.AddRange(matchEffect);
            }
            else
            {
                ticketList = ticketList.Union(matchEffect).ToList();
            }
        }

        // ----- 過濾不可視的出場選項 -----
        // 如果有其中一個任務觸發過
        if (ticketList.Any(x => x.mission == "TP11"))
        {
            // 可動選抉觀察
            if (user.select_effectObj.Contains("TP11_choosing_love"))
            {
                // Only the branch matching the player's recorded choice stays. This expects the
                // other branch's note to be in the list.
                int unchosenBranchIndex = ticketList.FindIndex(x => x.condition == "TP11_choosing_duty");
                ticketList.RemoveAt(unchosenBranchIndex);
            }
            else
            {
                int unchosenBranchIndex = ticketList.FindIndex(x => x.condition == "TP11_choosing_love");
                ticketList.RemoveAt(unchosenBranchIndex);
            }
        }

        // 排除出場券任務直接觸發的 CP 結局記錄
        if (ticketList.Any(x => x.next_mission.Contains("CP")))
        {
            // Only the first CP note is removed here; any further CP notes are skipped by the same
            // Contains("CP") test in the build loop below.
            int eliminationEndIndex = ticketList.FindIndex(x => x.next_mission.Contains("CP"));

            if (eliminationEndIndex != -1)
            {
                ticketList.RemoveAt(eliminationEndIndex);
            }
        }

        // 整理出場券任務順序
        ticketList = ticketList.OrderByDescending(x => x.mission).ToList();

        if (ticketList.Any())
        {
            foreach (NoteLoader.Note thisNote in ticketList)
            {
                if (!string.IsNullOrEmpty(thisNote.next_mission)
                    && !thisNote.next_mission.Contains("CP"))     // 不可視的選項:CP (指結局)
                {
                    // 正常任務在正常選項後面
                    // 子任務在正常選項前面
                    GameObject thisTicket;
                    // Main-story next missions, whose ids contain NY or TP, use the main prefab;
                    // all others use the sub prefab.
                    if (thisNote.next_mission.Contains("NY") || thisNote.next_mission.Contains("TP"))
                    {
                        thisTicket = Instantiate(TicketContentPrefab);
                    }
                    else
                    {
                        thisTicket = Instantiate(TicketContentPrefabSub);
                        // 確保動態物件生成位置
                        thisTicket.transform.SetAsLastSibling();
                    }

                    // 地圖物件的名稱更新
                    thisTicket.name = thisNote.next_mission;

                    // Passing false keeps the prefab's local layout under the container instead of
                    // preserving its world position.
                    thisTicket.transform.SetParent(TicketContainer.transform, false);

                    // 點選開啟出場券確認畫面
                    thisTicket.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool isOn) { if (isOn) { OnClickTicketOption(thisTicket, thisNote.next_mission); } });

                    // 加群組 系統控制
                    thisTicket.GetComponent<Toggle>().group = TicketContainer.GetComponent<ToggleGroup>();

                    // 禁用已選擇選項
                    // 確認地點
                    int locationIndex = LocationLoader.locationInfo.location.FindIndex(x => x.location_id == thisNote.location_id);

                    // 選項文字資訊
                    thisTicket.GetComponentInChildren<Text>().text = ticketTxtPrefix + LocalizedTicketText(LocationLoader.locationInfo.location[locationIndex], user.language);

                    // A used option gets the suffix and stays clickable so the player can jump
                    // back to it. Unused options are disabled once no tickets remain.
                    if (user.ticketActive_mission.Contains(thisNote.next_mission))
                    {
                        thisTicket.GetComponentInChildren<Text>().text += ticketUsedTxtSuffix;
                    }
                    else if (user.ticketCount < 1)
                    {
                        thisTicket.GetComponent<Toggle>().interactable = false;
                    }
                }
            }
        }
    }

    // 點選出場選項
    void OnClickTicketOption(GameObject thisTicket, string nextMission)
    {
        // 先取得對應的任務物件
        selectedMission = CM.CharacterIcons.Find(x => x.name == nextMission).transform;
        // The character icon is looked up by name; the ticket object was given the same
        // next_mission name in CreateTicketOption.
        selectedTicket = thisTicket.transform;

        // The sensor's ticketActivate flag chooses the path. False means no ticket has been spent,
        // so the confirmation opens. True means the camera jumps immediately.
        if (!selectedMission.GetComponent<CharacterSensor>().ticketActivate)
        {
            //出場券觸發
            ShowTicketConfirm(true);
        }
        else
        {
            // 已使用出場選項會直接發動攝影機移動
            // 如果是非當下城市就要轉場
            string locationId = selectedMission.GetComponent<CharacterOnTouch>().location_id;
            // story_location is a city code such as NYL or TPL. A character whose location_id does
            // not contain it triggers the flight transition first.
            if (!locationId.Contains(DataManager.Instance.userdata.story_location))
            {
                // 跳機轉場
                SC.OnClickFlight();
            }

            // 發動對應位移
            MoveToTarget(selectedMission.position);

            // 關閉出場券畫面
            HideTicketPanel();
        }
    }

    // 顯示 出場券確認畫面
    public void ShowTicketConfirm(bool isOn)
    {
        TicketConfirm.SetActive(isOn);
    }

    // 出場券確認畫面
    public void OnClickTicketConfirm(bool isConfirm)
    {
        // isConfirm false cancels the choice; true spends a ticket on selectedMission.
        UserData user = DataManager.Instance.userdata;

        if (!isConfirm)
        {
            // Turning all toggles off matters because onValueChanged only reacts to a change to
            // on, so the same option could not be reopened while it stayed checked.
            selectedMission = null;

            // 關閉所有已開啟的Toggle
            TicketContainer.GetComponent<ToggleGroup>().SetAllTogglesOff();
            TicketConfirm.SetActive(false);
        }
        else
        {
            // 若點選確認 會強制發動任務出場券的動畫
            // 目標角色(不啟用 CharacterOnTouch) (NeedSensor 要啟用)
            selectedMission.GetComponent<CharacterSensor>().ticketActivate = true;
            selectedMission.GetComponent<CharacterOnTouch>().missionReady = true;

            // 比對角色出場訊號 附加在任務選項上 (開啟選項由此判斷)
            selectedTicket.GetComponentInChildren<Text>().text += ticketUsedTxtSuffix;

            // 如果是非當下城市就要轉場
            string locationId = selectedMission.GetComponent<CharacterOnTouch>().location_id;
            if (!locationId.Contains(user.story_location))
            {
                // 跳機轉場
                SC.OnClickFlight();
            }

            // 扣除出場券
            user.ticketCount--;
            // Nothing checks the count here; an option was interactable only while at least one
            // ticket remained.
            TicketCount.GetComponent<Text>().text = ticketNumTxt + user.ticketCount.ToString();

            // 存出場券道具使用
            DataManager.Instance.UpdateTicketActiveMission(selectedMission.name, true);

            // With the last ticket spent, the unused options are disabled as CreateTicketOption does
            if (user.ticketCount < 1)
            {
                foreach (Transform option in TicketContainer.transform)
                {
                    // This mirrors CreateTicketOption once the count reaches zero. Options named
                    // in ticketActive_mission stay usable, and the one just confirmed was added
                    // above under the same name.
                    option.GetComponent<Toggle>().interactable = user.ticketActive_mission.Contains(option.name);
                }
            }

            // 存檔
            DataManager.Instance.SaveUserData();

            // 發動對應位移
            StartCoroutine(SmoothMovement(selectedMission.position));

            // 關閉出場券畫面
            HideTicketPanel();
        }
    }

    // 拿取多語系地點文字
    string LocalizedTicketText(LocationLoader.Location loc, string lang)
    {
        // Only "zh_tw" selects the Chinese name; every other value, including null or empty, falls
        // back to the English name.
        string str = string.Empty;

        if (lang == "zh_tw")
        {
            str = loc.location_zh_tw;
        }
        else
        {
            str = loc.location_en_us;
        }

        return str;
    }

    // 關閉整個出場券畫面
    public void HideTicketPanel()
    {
        // 關閉出場券使用確認畫面
        TicketConfirm.SetActive(false);

        // 關閉所有出場券畫面開啟
        TicketContainer.GetComponent<ToggleGroup>().SetAllTogglesOff();

        // 關閉出場券畫面
        TicketScrn.gameObject.SetActive(false);

        // 重新貼回UI畫布圖層
        TouchProtector.SetActive(false);
    }

    // 攝影機快速移動
    void MoveToTarget(Vector3 target)
    {
        // Converts a world point into a camera local position. x and z are shifted by the player's
        // local position, z by 5 more units, and y keeps the camera's height. Example: target (10,
        // 0, 20) with the player at (2, 0, 3) and camera y 36 gives (8, 36, 12).
        if (target != origin)
        {
            target.x -= _player.transform.localPosition.x;
            target.y = Cam.transform.localPosition.y;
            target.z -= (_player.transform.localPosition.z + 5.0f);
        }
        else
        {
            target = origin;
        }

        Cam.transform.localPosition = target;
    }

    // 攝影機平滑移動
    IEnumerator SmoothMovement(Vector3 target)
    {
        // At 500 units per second, a 1000-unit pan takes about two seconds.
        float moveSpeed = 500f;

        if (target != origin)
        {
            target.x = target.x - _player.transform.localPosition.x;
            target.y = Cam.transform.localPosition.y;
            target.z = target.z - (_player.transform.localPosition.z + 5.0f);
        }
        else
        {
            target = origin;
        }

        // While a pan is running, a new call exits here and the first pan continues toward its own
        // target.
        if (!isCoroutineRunning)
        {
            isCoroutineRunning = true;

            while (Cam.transform.localPosition != target)
            {
                // The loading screen is shown on every frame in which SC is not running its own
                // coroutine, and it is hidden once the camera arrives.
                if (!SC.isCoroutineRunning)
                {
                    //Loading畫面 主要因為這個轉場在跳機之後 可能會很久
                    LoadingScrn.SetActive(true);
                }

                // MoveTowards lands exactly on the target when it is within one step, which is
                // what lets the exact-equality loop end.
                Cam.transform.localPosition = Vector3.MoveTowards(Cam.transform.localPosition, target, Time.deltaTime * moveSpeed);
                yield return null;
            }
            isCoroutineRunning = false;

            // 關閉Loading畫面
            LoadingScrn.SetActive(false);
        }

    }
}
