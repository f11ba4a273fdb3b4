/*
 * Fetches the character list as JSON from a web endpoint in a coroutine started by
 * StartOnNetworkConnected, and keeps it in two static fields: characterInfo, sorted by
 * character_id, and characterInGallery, the same sorted list minus entries whose gallery is
 * "false". If the request fails, it reads a JSON copy from streaming assets instead. Once data is
 * in place it raises OnBoolChange a single time, and the handler that OnEnable subscribes reports
 * one finished step to SceneControl.DataPreloadProcess, so the component must be enabled before
 * loading ends or the step goes unreported.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class CharacterLoader : MonoBehaviour
{
    const string domain = "https://content-service.example/";
    const string subdomain = "character";

    public static CharacterInfo characterInfo;
    /// <summary>
    /// Filled only on the network path, so after the local fallback it keeps whatever value it had
    /// before.
    /// </summary>
    public static CharacterInfo characterInGallery; // removed chatacters
    private bool loadingError = false;
    private string errorMsg = string.Empty;

    /// <summary>
    /// JsonUtility needs an object at the top level, so the JSON is read as {"character": [...]},
    /// with keys matching these field names exactly.
    /// </summary>
    [System.Serializable]
    public class CharacterInfo
    {
        public List<Character> character;

        public static CharacterInfo CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<CharacterInfo>(jsonString);
        }
    }

    [System.Serializable]
    public class Character
    {
        public string character_id;
        public string name_en_us;
        public string name_zh_tw;

        public string gallery;
    }

    public delegate void OnBoolChangeDelegate(bool changedBool);
    public event OnBoolChangeDelegate OnBoolChange;

    // check if data fetched and running scene change after boolean freeze
    [HideInInspector] public bool IsCharacterLoaded = false;
    /// <summary>
    /// characterLoaded records that data arrived; IsCharacterLoaded is set to match only when the
    /// event is raised, so a second load finds them equal and does not report again. With no
    /// subscriber, neither the flag change nor the event happens.
    /// </summary>
    [HideInInspector] public bool characterLoaded = false;

    private void OnEnable()
    {
        // Removing with a fresh delegate in OnDisable still works, because delegates compare equal
        // by target and method.
        OnBoolChange += new OnBoolChangeDelegate(OnLoadingDone);
    }

    private void OnDisable()
    {
        OnBoolChange -= new OnBoolChangeDelegate(OnLoadingDone);
    }

    private void OnLoadingDone(bool changedBool)
    {
        SceneControl.DataPreloadProcess(1);
    }

    public void StartOnNetworkConnected()
    {
        StartCoroutine(GetCharacterInfo());
    }

    private IEnumerator GetCharacterInfo()
    {
        // StartCoroutine runs up to this first yield at once, so the request starts only after
        // StartOnNetworkConnected has returned.
        yield return new WaitForSeconds(0f);

        string CHARACTER_REQUEST_URL = domain + subdomain;
        using (UnityWebRequest www = UnityWebRequest.Get(CHARACTER_REQUEST_URL))
        {
            yield return www.Send();

            // On failure the local copy is read instead; without one, nothing is assigned and the
            // preload never hears of this step.
            if (www.isNetworkError || www.isHttpError)
            {
                loadingError = true;
                errorMsg = www.error + ": " + CHARACTER_REQUEST_URL;
                Debug.Log(errorMsg);
                GetCharacterInfoViaAsset();
            }
            else
            {
                CharacterInfo cInfoTmp = CharacterInfo.CreateFromJSON(www.downloadHandler.text);

                // sort all character by character_id
                characterInfo = cInfoTmp;
                // characterInfo is the parsed object itself; only its list is swapped for a copy
                // ordered by character_id, compared as text, so "a_10" sorts before "a_2".
                characterInfo.character = (from i in cInfoTmp.character orderby i.character_id select i).ToList();

                characterInGallery = new CharacterInfo();
                // A separate sorted list, so RemoveAll below leaves characterInfo untouched. Only
                // the exact text "false" removes an entry; "False" or a missing value stays.
                characterInGallery.character = (from i in cInfoTmp.character orderby i.character_id select i).ToList();
                characterInGallery.character.RemoveAll(x => x.gallery == "false");

                characterLoaded = true;
                if (IsCharacterLoaded != characterLoaded && OnBoolChange != null)
                {
                    IsCharacterLoaded = characterLoaded;
                    OnBoolChange(IsCharacterLoaded);
                }
            }
        }
    }

    private void GetCharacterInfoViaAsset()
    {
        // The local copy fills characterInfo unsorted and leaves characterInGallery as it was.
        string filePath = Path.Combine(Application.streamingAssetsPath, "local/" + subdomain + ".json");

        if (File.Exists(filePath))
        {
            string dataAsJson = File.ReadAllText(filePath);
            characterInfo = JsonUtility.FromJson<CharacterInfo>(dataAsJson);

            characterLoaded = true;
            if (IsCharacterLoaded != characterLoaded && OnBoolChange != null)
            {
                IsCharacterLoaded = characterLoaded;
                OnBoolChange(IsCharacterLoaded);
            }
        }
    }
}
