/*
 * Builds the laptop gallery once in Start from loaded data and the player's save. For each ending,
 * location and gallery character it adds a thumbnail button to the matching grid. If the save
 * lists the item as gained, the button gets its own sprite and click handlers that open its detail
 * panel and clear its new-item notice; otherwise it gets a shared locked sprite. Each gained item
 * also gets a hidden detail panel named like its thumbnail, so a click finds it by name. The
 * static loader data and DataManager must be ready before Start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
public class LaptopManager : MonoBehaviour
{
    public GameObject GalleryScrn;

    public GameObject CharacterScrn;

    public GameObject LocationScrn;

    public GameObject EndingScrn;

    public GameObject HistoryScrn;

    public Transform CharacterThumbs; // GridLayout of Left Side of the gallery

    public Transform LocationThumbs;

    public Transform EndingThumbs;

    public GameObject ThumbFab;

    public GameObject CharacterDetailFab;

    public GameObject CharacterDescriptionFab;

    public GameObject CharacterDescriptionLockedFab;

    public GameObject LocationDetailFab;

    public GameObject EndingDetailFab;

    public AudioSource StartSfxPlayer;

    public AudioSource CancelSfxPlayer;

    private const string typeCharacter = "character";
    private const string typeLocation = "location";
    private const string typeEnding = "ending";
    private const string characterFilePath = "ui/character_laptop/button_laptop_";
    private const string locationFilePath = "ui/location_button/button_location_";
    private const string endingFilePath = "ui/ending_laptop/";
    private const string endingImgPath = "ui/ending/";
    private const float fadeSpeed = 2.5f;

    /// <summary>
    /// Hidden detail panels, one per gained item, found later by GameObject name equal to the
    /// clicked thumbnail's name.
    /// </summary>
    private List<GameObject> allCharacterDetail = new List<GameObject>();
    private List<GameObject> allLocationDetail = new List<GameObject>();
    private List<GameObject> allEndingDetail = new List<GameObject>();

    // for character details
    private string[] danny_lin = new string[2];
    /// <summary>
    /// Each array's length is the number of story entries for that character;
    /// CreateCharacterDictionary fills in the keys.
    /// </summary>
    private string[] naomi_oshiro = new string[3];
    private string[] mrs_oshiro = new string[3];
    private string[] lu_tawei = new string[5];
    private string[] lin_kaishi = new string[7];
    /// <summary>
    /// Zero length, so this character's detail panel gets no description rows.
    /// </summary>
    private string[] greg_washington = new string[0];
    
    /// <summary>
    /// Maps a field name such as "naomi_oshiro" to that field's key array; the name must equal the
    /// character id derived from the save for story rows to appear.
    /// </summary>
    private Dictionary<string, string[]> characters = new Dictionary<string, string[]>();

    private void Start()
    {
        // Must run before CreateCharacterObject, which looks up story keys here.
        CreateCharacterDictionary();

        CreateEndingObject();
        CreateLocationObject();
        CreateCharacterObject();

        // Runs after the thumbnails exist, because notice icons are attached by finding each
        // thumbnail by id under the grids.
        GetComponent<NewItemNotification>().CreateGalleryNoticeIcon();

        // Hidden only after all panels are built; GameObject.Find in the create methods sees only
        // active objects.
        GalleryScrn.SetActive(false);
        HistoryScrn.SetActive(false);
        LocationScrn.transform.Find("LocationScrollView").gameObject.SetActive(false);
        EndingThumbs.gameObject.SetActive(false);
    }

    private void CreateCharacterDictionary()
    {
        // GetVariableName turns the lambda into the field's name, so the key here is "danny_lin".
        characters.Add(GetVariableName(() => danny_lin), danny_lin);
        characters.Add(GetVariableName(() => naomi_oshiro), naomi_oshiro);
        characters.Add(GetVariableName(() => mrs_oshiro), mrs_oshiro);
        characters.Add(GetVariableName(() => lu_tawei), lu_tawei);
        characters.Add(GetVariableName(() => lin_kaishi), lin_kaishi);
        characters.Add(GetVariableName(() => greg_washington), greg_washington);

        // Fills each array in place with numbered keys: danny_lin becomes ["danny_lin_01",
        // "danny_lin_02"] and lin_kaishi runs up to "lin_kaishi_07". The "_0" is fixed text, so a
        // tenth entry would read "_010".
        foreach (KeyValuePair<string, string[]> entry in characters)
        {
            for (int i = 0; i < entry.Value.Length; i++)
            {
                var newkey = entry.Key + "_0" + (i + 1);
                entry.Value[i] = newkey;
            }
        }
    }

    /// <summary>
    /// Reads the member name from the expression tree; the lambda body must be a plain field or
    /// property access, or the cast throws.
    /// </summary>
    static string GetVariableName<T>(Expression<System.Func<T>> expr)
    {
        var body = ((MemberExpression)expr.Body);
        return body.Member.Name;
    }

    /// <summary>
    /// Shows or hides the gallery and its three section screens together, depending on
    /// GalleryScrn's current state.
    /// </summary>
    public void OnClickGalleryScreen()
    {
        if (!GalleryScrn.activeSelf)
        {
            CharacterScrn.SetActive(true);
            LocationScrn.SetActive(true);
            EndingScrn.SetActive(true);
            GalleryScrn.SetActive(true);
        }
        else
        {
            CharacterScrn.SetActive(false);
            LocationScrn.SetActive(false);
            EndingScrn.SetActive(false);
            GalleryScrn.SetActive(false);
        }
    }

    public void OnClickHistoryScreen()
    {
        if (!HistoryScrn.activeSelf)
        {
            HistoryScrn.SetActive(true);
        }
        else
        {
            HistoryScrn.SetActive(false);
        }
    }

    public void BackToMain()
    {
        InitSceneFader.Load("03-MainMap", fadeSpeed);
    }

    /// <summary>
    /// Plays the open sound and activates the detail panel named thisName from that type's list.
    /// Only unlocked thumbnails call this, and their panels are built from the same gained list, so
    /// the lookup finds one.
    /// </summary>
    private void OnClickShowFileDetail(string type, string thisName)
    {
        StartSfxPlayer.Play();

        switch (type)
        {
            case typeCharacter:
                GameObject characterDetail = allCharacterDetail.Find(x => x.name == thisName);
                characterDetail.SetActive(true);
                break;

            case typeLocation:
                GameObject locationDetail = allLocationDetail.Find(x => x.name == thisName);
                locationDetail.SetActive(true);
                break;

            case typeEnding:
                GameObject endingDetail = allEndingDetail.Find(x => x.name == thisName);
                endingDetail.SetActive(true);
                break;
        }

    }

    private void CreateCharacterObject()
    {
        var userdata = DataManager.Instance.userdata;

        List<string> target = new List<string>();

        // need to check if existed...
        foreach (var x in userdata.gainedItem_character)
        {
            // Gained ids look like "<character>_<nn>"; cutting at the last underscore leaves the
            // character id, so "naomi_oshiro_02" gives "naomi_oshiro". An id without an underscore,
            // such as an empty entry, is kept whole.
            var characterId = x.LastIndexOf("_") < 0 ? x : x.Substring(0, x.LastIndexOf("_"));
            // Several gained entries of one character collapse to one id, so each character gets
            // one detail panel.
            if (!target.Contains(characterId))
            {
                target.Add(characterId);

            }

        }

        // create all button, set color by userdata
        for (int i = 0; i < CharacterLoader.characterInGallery.character.Count; i++)
        {
            // One thumbnail per gallery character, in the order CharacterLoader sorted;
            // characterInGallery must already be filled.
            GameObject iconTmp = Instantiate(ThumbFab);
            iconTmp.transform.SetParent(CharacterThumbs, false);
            // This id-as-name is what OnClickShowFileDetail and NewItemNotification use to look up
            // thumbnails.
            iconTmp.name = CharacterLoader.characterInGallery.character[i].character_id;

            // if userdata get this charercter, add OnClick event. else set locked button. 
            if (target.Contains(iconTmp.name))
            {
                // link to Assets/Resources
                Sprite tmpSprite = Resources.Load<Sprite>(characterFilePath + iconTmp.name);
                // For example "ui/character_laptop/button_laptop_naomi_oshiro" under a Resources
                // folder; a missing file loads null and leaves the image without a sprite.
                iconTmp.GetComponent<Image>().sprite = tmpSprite;

                AddOnClickListener(iconTmp, typeCharacter);
            }
            else
            {
                // The same locked sprite is used for characters, locations and endings.
                Sprite tmpSprite = Resources.Load<Sprite>("ui/character_laptop/" + "button_laptop_locked");
                iconTmp.GetComponent<Image>().sprite = tmpSprite;
            }

        }

        for (int i = 0; i < target.Count; i++)
        {
            // Skips the empty id that an empty gained entry produces.
            if (!string.IsNullOrEmpty(target[i]))
            {
                GameObject GalleryCharacter = Instantiate(CharacterDetailFab);
                GalleryCharacter.name = target[i];

                // Attached under the object named "CharacterDetail", which must be active for
                // GameObject.Find to return it.
                GalleryCharacter.transform.SetParent(GameObject.Find("CharacterDetail").transform, false);

                var chara_detail_prefab_title = GalleryCharacter.gameObject.transform.Find("TitlePanel");
                var chara_detail_prefab_description = GalleryCharacter.gameObject.transform.Find("DescriptionPanel/Scroll View/Viewport/DescriptionContent");
                // The same resource as the thumbnail sprite, loaded as a texture for the panel's
                // RawImage.
                Texture2D tmpTex = Resources.Load<Texture2D>(characterFilePath + target[i]);
                chara_detail_prefab_title.gameObject.transform.Find("Thumb").GetComponentInChildren<RawImage>().texture = tmpTex;

                for (int j = 0; j < CharacterLoader.characterInGallery.character.Count; j++)
                {
                    if (CharacterLoader.characterInGallery.character[j].character_id == target[i])
                    {
                        // The title shows the Chinese name over the English one, joined by a
                        // newline.
                        var name_char = CharacterLoader.characterInGallery.character[j].name_zh_tw + "\n" + CharacterLoader.characterInGallery.character[j].name_en_us;
                        chara_detail_prefab_title.GetComponentInChildren<Text>().text = name_char;
                    }
                }

                // Only characters listed in the dictionary get story rows; any other gained
                // character gets a panel with just its title and picture.
                if (characters.ContainsKey(target[i]))
                {
                    string[] characterStoryKeys = characters[target[i]];

                    // One row per story key, in key order: naomi_oshiro has three keys, so with
                    // only "naomi_oshiro_02" gained the panel shows locked, unlocked, locked.
                    for (int j = 0; j < characterStoryKeys.Length; j++)
                    {
                        string cValue = characterStoryKeys[j];
                        if (userdata.gainedItem_character.Contains(cValue))
                        {
                            GameObject unlockDescriptionPrefab = Instantiate(CharacterDescriptionFab);
                            // The story key is looked up as an item_id in ItemLoader; each gained
                            // key must be present there, because the index goes straight into the
                            // item list.
                            int index = ItemLoader.itemInfo.item.FindIndex(x => x.item_id == cValue);
                            unlockDescriptionPrefab.GetComponentInChildren<Text>().text = LocalizedDescription(typeCharacter, index, userdata.language);
                            unlockDescriptionPrefab.transform.SetParent(chara_detail_prefab_description.transform, false);
                        }
                        else
                        {
                            GameObject lockDescriptionPrefab = Instantiate(CharacterDescriptionLockedFab);
                            lockDescriptionPrefab.transform.SetParent(chara_detail_prefab_description.transform, false);
                        }
                    }
                }

                // Plays the cancel sound from the first Button found in the panel.
                GalleryCharacter.GetComponentInChildren<Button>().onClick.AddListener(() => { CancelSfxPlayer.Play(); });

                if (!allCharacterDetail.Contains(GalleryCharacter))
                {
                    allCharacterDetail.Add(GalleryCharacter);
                }
                // Hidden until its thumbnail is clicked.
                GalleryCharacter.SetActive(false);
            }
        }
    }

    private void CreateLocationObject()
    {
        var userdata = DataManager.Instance.userdata;

        // create all button, set color by userdata
        for (int i = 0; i < LocationLoader.locationInfo.location.Count; i++)
        {
            GameObject iconTmp = Instantiate(ThumbFab);
            iconTmp.transform.SetParent(LocationThumbs, false);
            iconTmp.name = LocationLoader.locationInfo.location[i].location_id;

            // if userdata get this location, add OnClick event. else set locked button. 
            if (userdata.gained_Location.Contains(iconTmp.name))
            {
                // link to Assets/Resources
                Sprite tmpSprite = Resources.Load<Sprite>(locationFilePath + iconTmp.name);
                iconTmp.GetComponent<Image>().sprite = tmpSprite;

                AddOnClickListener(iconTmp, typeLocation);
            }
            else
            {
                Sprite tmpSprite = Resources.Load<Sprite>("ui/character_laptop/" + "button_laptop_locked");
                iconTmp.GetComponent<Image>().sprite = tmpSprite;
            }

        }

        // create detail window prefab
        for (int i = 0; i < userdata.gained_Location.Count; i++)
        {
            // Empty entries get no panel.
            if (userdata.gained_Location[i] != string.Empty)
            {
                GameObject locationDetailPrefab = Instantiate(LocationDetailFab);
                locationDetailPrefab.name = userdata.gained_Location[i];

                // show file detail
                locationDetailPrefab.transform.SetParent(GameObject.Find("LocationDetail").transform, false);

                Texture2D tmpTex = Resources.Load<Texture2D>(locationFilePath + userdata.gained_Location[i]);
                locationDetailPrefab.gameObject.transform.Find("Thumb").GetComponent<RawImage>().texture = tmpTex;

                // Each gained location must exist in LocationLoader's list, because this index is
                // used directly for the title and for LocalizedDescription.
                var index = LocationLoader.locationInfo.location.FindIndex(x => x.location_id == userdata.gained_Location[i]);
                var name_location = LocationLoader.locationInfo.location[index].location_zh_tw + "\n" + LocationLoader.locationInfo.location[index].location_en_us;

                locationDetailPrefab.gameObject.transform.Find("Title").GetComponent<Text>().text = name_location;
                locationDetailPrefab.gameObject.transform.Find("Description").GetComponent<Text>().text = LocalizedDescription(typeLocation, index, userdata.language);

                locationDetailPrefab.GetComponentInChildren<Button>().onClick.AddListener(() => { CancelSfxPlayer.Play(); });

                if (!allLocationDetail.Contains(locationDetailPrefab))
                {
                    allLocationDetail.Add(locationDetailPrefab);
                }
                locationDetailPrefab.SetActive(false);
            }

        }
    }

    private void CreateEndingObject()
    {
        var userdata = DataManager.Instance.userdata;

        // create all button, set color by userdata
        for (int i = 0; i < EndingLoader.endingInfo.ending.Count; i++)
        {
            GameObject iconTmp = Instantiate(ThumbFab);
            iconTmp.transform.SetParent(EndingThumbs, false);
            iconTmp.name = EndingLoader.endingInfo.ending[i].ending_id;

            // if userdata get this ending, add OnClick event. else set locked button. 
            if (userdata.gainedItem_ending.Contains(iconTmp.name))
            {
                // link to Assets/Resources
                Sprite tmpSprite = Resources.Load<Sprite>(endingFilePath + "button_" + iconTmp.name);
                iconTmp.GetComponent<Image>().sprite = tmpSprite;

                AddOnClickListener(iconTmp, typeEnding);
            }
            else
            {
                Sprite tmpSprite = Resources.Load<Sprite>("ui/character_laptop/" + "button_laptop_locked");
                iconTmp.GetComponent<Image>().sprite = tmpSprite;
            }

        }

        // create detail window prefab
        for (int i = 0; i < userdata.gainedItem_ending.Count; i++)
        {
            if (userdata.gainedItem_ending[i] != string.Empty)
            {
                GameObject endingDetailPrefab = Instantiate(EndingDetailFab);
                endingDetailPrefab.name = userdata.gainedItem_ending[i];

                // show file detail
                endingDetailPrefab.transform.SetParent(GameObject.Find("EndingDetail").transform, false);

                Texture2D tmpTex = Resources.Load<Texture2D>(endingImgPath + userdata.gainedItem_ending[i]);
                // The panel is a single RawImage with a Button on the same object, so a tap
                // anywhere on it plays the cancel sound.
                endingDetailPrefab.GetComponent<RawImage>().texture = tmpTex;

                endingDetailPrefab.GetComponent<Button>().onClick.AddListener(() => { CancelSfxPlayer.Play(); });

                if (!allEndingDetail.Contains(endingDetailPrefab))
                {
                    allEndingDetail.Add(endingDetailPrefab);
                }
                endingDetailPrefab.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Adds two listeners that run in order on each click: open the detail panel, then clear the
    /// new-item notice. The name is read from the captured object at click time, and type must be
    /// one of the three type constants that RemoveNoticeIcon also switches on.
    /// </summary>
    private void AddOnClickListener(GameObject target, string type)
    {
        NewItemNotification noti = GetComponent<NewItemNotification>();
        target.GetComponent<Button>().onClick.AddListener(() => { OnClickShowFileDetail(type, target.name); });        
        target.GetComponent<Button>().onClick.AddListener(() => { noti.RemoveNoticeIcon(type, target.name); });
    }

    /// <summary>
    /// Picks the Chinese text only when lang is exactly "zh_tw"; any other value, null included,
    /// gives English. Characters read ItemLoader items and locations read LocationLoader entries at
    /// idx, and any other type returns an empty string.
    /// </summary>
    private string LocalizedDescription(string type, int idx, string lang)
    {
        string description = string.Empty;

        switch (type)
        {
            case typeCharacter:
                if (lang == "zh_tw")
                {
                    description = ItemLoader.itemInfo.item[idx].description_zh_tw;
                }
                else
                {
                    description = ItemLoader.itemInfo.item[idx].description_en_us;
                }
                break;

            case typeLocation:
                if (lang == "zh_tw")
                {
                    description = LocationLoader.locationInfo.location[idx].description_zh_tw;
                }
                else
                {
                    description = LocationLoader.locationInfo.location[idx].description_en_us;
                }
                break;
        }

        return description;
    }
}
