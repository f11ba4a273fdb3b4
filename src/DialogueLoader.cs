/*
 * Fetches the current mission's dialogue as JSON from a server folder chosen by mission id and
 * language, and reads a local StreamingAssets file when the request fails. The parsed result goes
 * into the static dialogueInfo. The first successful load raises OnBoolChange, which this
 * component handles while enabled: the handler starts the sfx, voice and reward loaders, then
 * tells the tutorial or AR manager that dialogue is ready. The nested serializable classes mirror
 * the JSON layout that JsonUtility fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System;

public class DialogueLoader : MonoBehaviour
{
    const string domain = "https://dialogue-server.example/";
    const string subdomain = "dialogue/";
    const string subdomain_sq = "sq-dialogue/";
    const string subdomain_cp = "cp-dialogue/";

    /// <summary>
    /// Static so other components can read the dialogue; it holds the most recent successful load.
    /// </summary>
    public static DialogueInfo dialogueInfo;
    public string mission_id;
    public string lang;
    string errorMsg = string.Empty;
    bool loadingError;
    
    [HideInInspector] public bool IsDialogueLoaded = false;
    /// <summary>
    /// dialogueLoaded marks that data arrived; IsDialogueLoaded follows it only when the event is
    /// raised, so the event fires once.
    /// </summary>
    [HideInInspector] public bool dialogueLoaded = false;
    public delegate void OnBoolChangeDelegate(bool changedBool);
    public event OnBoolChangeDelegate OnBoolChange;

    void OnEnable() {OnBoolChange += OnLoadingDone; }
    void OnDisable() { OnBoolChange -= OnLoadingDone; }
     
    void Start()
    {
        // Both come from state set before this scene loaded; the mission id is written by
        // CharacterOnTouch.StartMission.
        lang = DataManager.Instance.userdata.language;
        mission_id = MissionInfoCarrier.thisMissionId;
        StartCoroutine(GetDialogueInfo(mission_id));
    }

    void OnLoadingDone(bool changedBool)
    {
        GameObject.Find("SfxPlayer").GetComponent<SfxPlayer>().LoadSfxs();
        GameObject.Find("VoicePlayer").GetComponent<VoicePlayer>().LoadVoices();
        GameObject.Find("RewardManager").GetComponent<RewardManager>().LoadRewards();
        // In the scene named "Tutorial" the tutorial AR component is notified; any other scene
        // uses ArModeManager.
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial")
        {
            GameObject.Find("TutorialArMode").GetComponent<TutorialArMode>().OnDialogueReady();
        }
        else{
            GameObject.Find("ArModeManager").GetComponent<ArModeManager>().OnDialogueReady();
        }
    } 

    IEnumerator GetDialogueInfo(string missionId)
    {
        // The subfolder is chosen from the missionId argument, while the path below uses the
        // mission_id field; Start passes the same value to both.
        string sub = null;
        if(missionId.Contains("NY") || missionId.Contains("TP"))
        {
            sub = subdomain;
        }
        else if(missionId.Contains("SQ"))
        {
            sub = subdomain_sq;
        }
        else//CP
        {
            sub = subdomain_cp;
        }
        string DIALOGUE_REQUEST_URL = domain + sub + mission_id + "/" + lang;
        using(UnityWebRequest www = UnityWebRequest.Get(DIALOGUE_REQUEST_URL))
        {
            yield return www.Send();
            // On failure the local copy is read instead; without one, the load-done event is never
            // raised, so the dependent loaders do not run.
            if(www.isNetworkError || www.isHttpError)
            {
                loadingError = true;
                errorMsg = www.error + ": " + DIALOGUE_REQUEST_URL;
                Debug.Log(errorMsg);
                StartCoroutine(GetDialogueInfoViaAsset());
            }
            else
            {
                dialogueInfo = DialogueInfo.CreateFromJSON(www.downloadHandler.text);
                dialogueLoaded = true;
                // With no handler subscribed, IsDialogueLoaded stays false and the dependent
                // loaders are not started.
                if(IsDialogueLoaded != dialogueLoaded && OnBoolChange != null)
                {
                    IsDialogueLoaded = dialogueLoaded;
                    OnBoolChange(IsDialogueLoaded); //call delegate
                }
            }
        }
    }

    IEnumerator GetDialogueInfoViaAsset()
    {
        yield return new WaitForSeconds(1f);
        // The local file is named by mission id alone, without the language.
        string filePath = Path.Combine(Application.streamingAssetsPath, "local/dialogue/" + mission_id + ".json");
        if(File.Exists(filePath))
        {
            string dataAsJson = File.ReadAllText(filePath);
            dialogueInfo = JsonUtility.FromJson<DialogueInfo>(dataAsJson);
            dialogueLoaded = true;
            if(IsDialogueLoaded != dialogueLoaded && OnBoolChange != null)
            {
                IsDialogueLoaded = dialogueLoaded;
                OnBoolChange(IsDialogueLoaded); //call delegate
            }
        }
    }

    [Serializable]
    public class Dialogue
    {
        public string type;
        public string character;
        public string facial_exp;
        public string content;
        public string order;
        public string branch;
        public List<Selection> select;
        public obj branch_obj;
        public obj effect_obj;
        public string sound_effect;
        public List<Item> items;
        public string background_image;
    }

    /// <summary>
    /// Repeats Dialogue without select, so lines after a choice cannot offer further choices.
    /// </summary>
    [Serializable]
    public class FollowingDialogue
    {
        public string type;
        public string character;
        public string facial_exp;
        public string content;
        public string order;
        public string branch;
        public obj branch_obj;
        public obj effect_obj;
        public string sound_effect;
        public List<Item> items;
        public string background_image;
    }

    [Serializable]
    public class Selection
    {
        public string type;
        public string branch;
        public string content;
        public obj branch_obj;
        public obj effect_obj;
        public List<FollowingDialogue> following;
    }

    [Serializable]
    public class Reward
    {
        /// <summary>
        /// Ids and counts are both kept as strings, in separate lists.
        /// </summary>
        public List<string> id;
        public List<string> count;
    }

    [Serializable]
    public class Item
    {
        public string type;
        public string item_id;
    }

    [Serializable]
    public class obj
    {
        public string type;
        public string target;
    }

    [Serializable]
    public class Mission
    {
        public string mission_id;   
        public string ar_popup;  
        public string location_id;    
        public List<string> characters;        
        public string bgm;               
        public Reward reward;
    }    

    /// <summary>
    /// JsonUtility maps public fields by name, so each must match its JSON key; keys missing from
    /// the JSON leave fields at their defaults.
    /// </summary>
    [Serializable]
    public class DialogueInfo
    {
        public Mission mission;
        public List<Dialogue> dialogue;

        public static DialogueInfo CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<DialogueInfo>(jsonString);
        }
    }
}
