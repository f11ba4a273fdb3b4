/*
 * Persistent singleton that owns the player's save record. On Start it loads user.json from the
 * persistent data path, or creates the file with defaults, and then fills in derived fields. Its
 * update methods add mission, location, ending, choice and item ids to the lists in UserData, and
 * most of them skip ids that are already present. Only the location, language, tutorial and reset
 * methods write the file themselves, so callers of the other updaters must call SaveUserData
 * afterwards. LoadUserData has to run before UserdataInitialization, because the latter reads
 * startCondition from the loaded record.
 */
using System;
using System.IO;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake. Any later copy destroys its own GameObject, so Instance
    /// stays the first one across scene loads.
    /// </summary>
    public static DataManager Instance = null;

    /// <summary>
    /// When a save file exists, this is replaced wholesale by the deserialized object. Otherwise
    /// the inspector-serialized instance is kept and given defaults.
    /// </summary>
    public UserData userdata;

    private const string fileName = "user.json";
    private const string effectType_Select = "select";
    private const string effectType_Ending = "ending";
    private const string itemType_character = "character";
    private const string itemType_mission = "mission";
    private const string itemType_history = "history";

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else if (Instance != this)
        {
            DestroyImmediate(this.gameObject);
        }
    }

    void Start()
    {
        LoadUserData();
        UserdataInitialization();
    }

    /// <summary>
    /// story_location is recomputed here rather than taken from the file: "TPL" once NY07 is in
    /// startCondition, "NYL" otherwise. For example, {NY00, NY07} gives TPL. lastLoginTime is
    /// filled only when empty, and the stored language is then handed to LocalizationManager.
    /// </summary>
    private void UserdataInitialization()
    {
        // 主畫面劇情地點
        userdata.story_location = !userdata.startCondition.Contains("NY07") ? "NYL" : "TPL";

        if (string.IsNullOrEmpty(userdata.lastLoginTime))
        {
            // DateTime.ToString() uses the current culture's default format, so the stored text
            // depends on the device locale.
            userdata.lastLoginTime = DateTime.Now.ToString();
        }

        // 取得玩家的地區設定
        LocalizationManager.Instance.OnUserDataLoaded(userdata.language);
    }

    #region 系統參數更新機制

    // 更新完成任務
    public void UpdateFinishedMission(string mission_id)
    {
        // startCondition and gained_Reward act as sets here, so calling this twice for the same
        // mission changes nothing the second time.
        if (!userdata.startCondition.Contains(mission_id))
        {
            userdata.startCondition.Add(mission_id);
        }

        // 獎勵領取狀態更新
        if (!userdata.gained_Reward.Contains(mission_id))
        {
            userdata.gained_Reward.Add(mission_id);
        }

        //换城
        if (mission_id == "NY07")
        {
            // This applies the same NY07 rule as UserdataInitialization, so the city switches at
            // once without a reload.
            userdata.story_location = "TPL";
        }
    }

    // 更新已開始討論過的地點
    public void UpdateEncounteredLocation(string location_name)
    {
        // 沒有解鎖過
        if (!userdata.gained_Location.Contains(location_name) && !string.IsNullOrEmpty(location_name))
        {
            // A location is recorded only on first encounter, both as gained and as new. Null or
            // empty names are ignored.
            userdata.gained_Location.Add(location_name);
            userdata.newItem_location.Add(location_name);
        }
    }

    // 更新結局
    public void UpdateEffectBranch(string type, string target)
    {
        // An empty or unrecognized type leaves the data unchanged. Choice targets are recorded
        // only in select_effectObj, while endings are also flagged in newItem_ending.
        if (!string.IsNullOrEmpty(type))
        {
            switch (type)
            {
                // 選項
                case effectType_Select:
                    if (!userdata.select_effectObj.Contains(target))
                    {
                        userdata.select_effectObj.Add(target);
                    }
                    break;
                // 結局
                case effectType_Ending:
                    if (!userdata.gainedItem_ending.Contains(target))
                    {
                        userdata.gainedItem_ending.Add(target);
                        userdata.newItem_ending.Add(target);
                    }
                    break;
            }
        }
    }

    // 更新出場狀態
    public void UpdateTicketActiveMission(string missionId, bool isAdd)
    {
        if (isAdd)
        {
            // There is no duplicate check here, so adding the same id twice stores it twice, and
            // List.Remove drops only the first occurrence.
            userdata.ticketActive_mission.Add(missionId);
        }
        else
        {
            userdata.ticketActive_mission.Remove(missionId);
        }
    }

    // 更新道具
    public void UpdateGainedItem(string type, string item_id)
    {
        if (!string.IsNullOrEmpty(type))
        {
            switch (type)
            {
                //角色
                case itemType_character:
                    if (!userdata.gainedItem_character.Contains(item_id))
                    {
                        userdata.gainedItem_character.Add(item_id);
                        userdata.newItem_character.Add(item_id);
                    }
                    break;

                //任務
                case itemType_mission:
                    // Mission items go only to gainedItem_item. Unlike the character and history
                    // cases, nothing is added to a new-item list.
                    if (!userdata.gainedItem_item.Contains(item_id))
                    {
                        userdata.gainedItem_item.Add(item_id);
                    }
                    break;

                //文獻
                case itemType_history:
                    if (!userdata.gainedItem_history.Contains(item_id))
                    {
                        userdata.gainedItem_history.Add(item_id);
                        userdata.newItem_history.Add(item_id);
                    }
                    break;

                default:
                    break;
            }
        }
    }

    // 換機轉換世界
    public void UpdatePlayerLocation(string city)
    {
        userdata.location = city;
        // This setter and the two below persist immediately.
        SaveUserData();
    }

    // 更改語言
    public void UpdatePlayerLanguage(string lang)
    {
        userdata.language = lang;
        SaveUserData();
    }

    // 教學關卡結束紀錄讀取紀錄
    public void UpdateTutorialProgress(bool isFinished)
    {
        userdata.tutorialFinished = isFinished;
        SaveUserData();
    }

    // 重設進度
    public void ResetGameProgress()
    {
        // A reset clears start conditions, choice flags and ticket usage. Gained items, locations,
        // endings, rewards, counts and the tutorial flag are kept.
        userdata.startCondition.Clear();
        userdata.startCondition.TrimExcess();

        userdata.select_effectObj.Clear();
        userdata.select_effectObj.TrimExcess();

        userdata.ticketActive_mission.Clear();
        userdata.ticketActive_mission.TrimExcess();

        // 入門條件
        if (!userdata.startCondition.Contains("NY00"))
        {
            // After the Clear calls the list is empty, so NY00 becomes the only start condition
            // and therefore startCondition[0].
            userdata.startCondition.Insert(0, "NY00");
        }

        userdata.story_location = "NYL";

        SaveUserData();
    }

    #endregion

    #region 資料存檔機制

    // 讀取 存檔資料
    public void LoadUserData()
    {
        string filePath = Path.Combine(Application.persistentDataPath, fileName);

        if (File.Exists(filePath))
        {
            string dataAsJson = File.ReadAllText(filePath);
            // JsonUtility.FromJson builds a new object; fields absent from the JSON keep their
            // default values.
            userdata = JsonUtility.FromJson<UserData>(dataAsJson);

            Debug.Log("----- Load User File -----");
        }
        else
        {
            // 紙本測試用資料
            userdata.coinCount = 30;

            // 城市(NYL 第一陳述)
            userdata.story_location = "NYL";

            // This creates an empty file and closes the handle at once, so SaveUserData below can
            // write to the same path.
            StreamWriter writer = File.CreateText(filePath);
            writer.Close();

            Debug.Log("----- Create File -----");
        }

        // This runs in both branches: a fresh install gets its defaults written immediately, and a
        // loaded file is rewritten from the current fields.
        SaveUserData();
    }

    // 存檔
    public void SaveUserData()
    {
        string filePath = Path.Combine(Application.persistentDataPath, fileName);
        string dataAsJson = JsonUtility.ToJson(userdata);
        // The whole file is overwritten on every save.
        File.WriteAllText(filePath, dataAsJson);

        Debug.Log("----- Save User File -----");
    }

    #endregion
}
