using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Records the items that dialogue lines give, and opens the item screen for the mission item that
/// came last, since only mission items get a button.
/// </summary>
public static class ItemOrganizer
{
    private static string missionItemId;

    public static void OnGainItem(string type, string item_id)
    {
        DataManager.Instance.UpdateGainedItem(type, item_id);

        if (type == "mission")
        {
            missionItemId = item_id;
        }
    }

    public static void OnClickShowItem(GameObject itemScrn, GameObject button)
    {
        ItemLoader.Item item = ItemLoader.itemInfo.item.Find(x => x.item_id == missionItemId);

        // 道具說明 (zh_tw 以外都用英文)
        string description = DataManager.Instance.userdata.language == "zh_tw" ? item.description_zh_tw : item.description_en_us;
        itemScrn.transform.Find("Description").GetComponent<Text>().text = description;
        itemScrn.SetActive(true);

        // 道具只顯示一次
        Object.Destroy(button);
    }
}
