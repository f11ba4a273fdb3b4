/*
 * Gives ContentLoader the single "item" subdomain and preload step 4; the parsed list is kept in
 * the static itemInfo, where ItemOrganizer finds the mission item by item_id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the item descriptions as preload step 4.
/// </summary>
public class ItemLoader : ContentLoader
{
    public static ItemInfo itemInfo;

    [System.Serializable]
    public class ItemInfo
    {
        public List<Item> item;
    }

    [System.Serializable]
    public class Item
    {
        public string item_id;
        /// <summary>
        /// ItemOrganizer shows this text when the player's language is zh_tw, and description_en_us
        /// for every other language.
        /// </summary>
        public string description_zh_tw;
        public string description_en_us;
    }

    protected override int PreloadStep
    {
        get { return 4; }
    }

    protected override string[] Subdomains
    {
        get { return new string[] { "item" }; }
    }

    protected override void OnDataFetched(string[] jsonTexts)
    {
        itemInfo = JsonUtility.FromJson<ItemInfo>(jsonTexts[0]);
    }
}
