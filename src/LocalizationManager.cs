using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the localized strings of the player's language, read from StreamingAssets/&lt;lang&gt;.json
/// as {"items":[{"key":…,"value":…}]}. It sits beside DataManager, which keeps the object across
/// scenes and removes later copies.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager Instance = null;

    private const string defaultLanguage = "en_us";
    private Dictionary<string, string> localizedText = new Dictionary<string, string>();

    [System.Serializable]
    public class LocalizationData
    {
        public List<LocalizationItem> items;
    }

    [System.Serializable]
    public class LocalizationItem
    {
        public string key;
        public string value;
    }

    void Awake()
    {
        Instance = this;
    }

    public void OnUserDataLoaded(string lang)
    {
        // 第一次遊玩沒有語言設定，預設英文
        if (string.IsNullOrEmpty(lang))
        {
            lang = defaultLanguage;
            DataManager.Instance.UpdatePlayerLanguage(lang);
        }

        LoadLocalizedText(lang + ".json");
    }

    public void LoadLocalizedText(string fileName)
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);
        LocalizationData data = JsonUtility.FromJson<LocalizationData>(File.ReadAllText(filePath));

        localizedText.Clear();
        foreach (LocalizationItem item in data.items)
        {
            localizedText[item.key] = item.value;
        }
    }

    /// <summary>
    /// A key with no text in the loaded file is returned as it is.
    /// </summary>
    public string GetLocalizedValue(string key)
    {
        string value;
        return localizedText.TryGetValue(key, out value) ? value : key;
    }
}
