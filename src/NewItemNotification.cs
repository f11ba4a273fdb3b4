/*
 * Drives the new-item badges from four newItem lists in the save. In the main map scene, Start
 * lights the laptop badge if any list has an entry. CreateGalleryNoticeIcon and
 * CreateHistoryNoticeIcon light the gallery and history badges and put an icon on each thumbnail
 * with a new entry. RemoveNoticeIcon, called when a thumbnail is clicked, drops that item's
 * entries, destroys its icons and recomputes both badges. Thumbnails are found by name under the
 * grids of LaptopManager and HistoryManager on the same GameObject, so those grids must be built
 * first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewItemNotification : MonoBehaviour
{
    public GameObject noticeIconLaptop;
    public GameObject noticeIconGallery;
    public GameObject noticeIconHistory;

    public GameObject NoticeIconFab;
    public GameObject NoticeIconFabHistory;

    const string typeCharacter = "character";
    const string typeLocation = "location";
    const string typeEnding = "ending";
    const string typeHistory = "history";

    void Start()
    {
        string activeScene = SceneManager.GetActiveScene().name;

        if (activeScene == "03-MainMap")
        {
            // Each query only re-selects the list's elements, so Any() is true when a list has at
            // least one entry, even an empty string.
            UserData data = DataManager.Instance.userdata;

            // search if all newItem are null
            if ((from String in data.newItem_character select String).Any()
                || (from String in data.newItem_location select String).Any()
                || (from String in data.newItem_ending select String).Any()
                || (from String in data.newItem_history select String).Any())
            {
                noticeIconLaptop.SetActive(true);
            }
            else
            {
                noticeIconLaptop.SetActive(false);
            }
        }
    }

    public void CreateGalleryNoticeIcon()
    {
        UserData data = DataManager.Instance.userdata;
        LaptopManager LaptopM = GetComponent<LaptopManager>();

        if ((from String in data.newItem_character select String).Any()
            || (from String in data.newItem_location select String).Any()
            || (from String in data.newItem_ending select String).Any())
        {
            noticeIconGallery.SetActive(true);

            if ((from String in data.newItem_character select String).Any())
            {
                foreach (var x in data.newItem_character)
                {
                    // Character entries are cut at the last underscore to get the thumbnail id, so
                    // "lu_tawei_03" gives "lu_tawei"; every entry here must contain an underscore.
                    // Two new entries for one character add two icons to the same thumbnail.
                    string characterId = x.Substring(0, x.LastIndexOf("_"));
                    AddNoticeIcon(LaptopM.CharacterThumbs, NoticeIconFab, characterId);
                }
            }

            if ((from String in data.newItem_location select String).Any())
            {
                foreach (var x in data.newItem_location)
                {
                    // Location and ending entries are used whole as thumbnail names.
                    AddNoticeIcon(LaptopM.LocationThumbs, NoticeIconFab, x);
                }
            }

            if ((from String in data.newItem_ending select String).Any())
            {
                foreach (var x in data.newItem_ending)
                {
                    AddNoticeIcon(LaptopM.EndingThumbs, NoticeIconFab, x);
                }
            }
        }
        else
        {
            noticeIconGallery.SetActive(false);
        }
    }
    public void CreateHistoryNoticeIcon()
    {

        UserData data = DataManager.Instance.userdata;
        HistoryManager HistoryM = GetComponent<HistoryManager>();

        if ((from String in data.newItem_history select String).Any())
        {
            noticeIconHistory.SetActive(true);

            foreach (var x in data.newItem_history)
            {
                // History icons use their own prefab and go under HistoryManager's grid.
                AddNoticeIcon(HistoryM.HistoryThumbs, NoticeIconFabHistory, x);
            }
        }
        else
        {
            noticeIconHistory.SetActive(false);
        }
    }

    /// <summary>
    /// Transform.Find with a plain name searches only direct children, so a thumbnail named target
    /// must sit directly under parent.
    /// </summary>
    private void AddNoticeIcon(Transform parent, GameObject prefab, string target)
    {
        var iconTmp = Instantiate(prefab);
        iconTmp.transform.SetParent(parent.Find(target).transform, false);
    }

    public void RemoveNoticeIcon(string type, string target)
    {

        UserData data = DataManager.Instance.userdata;
        LaptopManager LaptopM = GetComponent<LaptopManager>();
        HistoryManager HistoryM = GetComponent<HistoryManager>();
        // Each caller passes one of the four types, whose case finds the thumbnail.
        Transform thumbnail = null;

        switch (type)
        {
            case typeCharacter:
                // Prefix match: target "naomi_oshiro" removes "naomi_oshiro_01" and
                // "naomi_oshiro_02" together, along with any other entry that begins with the same
                // text.
                data.newItem_character.RemoveAll(x => x.StartsWith(target));
                thumbnail = LaptopM.CharacterThumbs.Find(target).transform;
                break;

            case typeLocation:
                data.newItem_location.RemoveAll(x => x.StartsWith(target));
                thumbnail = LaptopM.LocationThumbs.Find(target).transform;
                break;

            case typeEnding:
                data.newItem_ending.RemoveAll(x => x.StartsWith(target));
                thumbnail = LaptopM.EndingThumbs.Find(target).transform;
                break;

            case typeHistory:
                data.newItem_history.RemoveAll(x => x.StartsWith(target));
                thumbnail = HistoryM.HistoryThumbs.Find(target).transform;
                break;
        }

        // Clones keep their prefab's name plus "(Clone)", so the icon prefabs' names must contain
        // "NoticeIcon". Destroy takes effect at the end of the frame, so destroying children
        // inside this loop is allowed.
        foreach (Transform child in thumbnail)
        {
            if (child.name.Contains("NoticeIcon"))
            {
                Destroy(child.gameObject);
            }
        }


        // Badges are recomputed from what is left; the laptop badge is set only in Start.
        if ((from String in data.newItem_character select String).Any()
            || (from String in data.newItem_location select String).Any()
            || (from String in data.newItem_ending select String).Any())
        {
            noticeIconGallery.SetActive(true);
        }
        else
        {
            noticeIconGallery.SetActive(false);
        }

        if ((from String in data.newItem_history select String).Any())
        {
            noticeIconHistory.SetActive(true);
        }
        else
        {
            noticeIconHistory.SetActive(false);
        }
    }
}
