using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the gained history items on the laptop, one thumbnail each, named by its id; a tap clears
/// its new-item badge.
/// </summary>
public class HistoryManager : MonoBehaviour
{
    public Transform HistoryThumbs;
    public GameObject HistoryThumbFab;

    void Start()
    {
        NewItemNotification noti = GetComponent<NewItemNotification>();

        foreach (string historyId in DataManager.Instance.userdata.gainedItem_history)
        {
            GameObject thumb = Instantiate(HistoryThumbFab);
            thumb.name = historyId;
            thumb.transform.SetParent(HistoryThumbs, false);
            thumb.GetComponent<Button>().onClick.AddListener(() => { noti.RemoveNoticeIcon("history", historyId); });
        }

        // Badges are parented under the thumbnails by name, so the thumbnails come first.
        noti.CreateHistoryNoticeIcon();
    }
}
