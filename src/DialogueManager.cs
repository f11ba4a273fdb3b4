/*
 * Drives a mission's dialogue UI from the static DialogueLoader.dialogueInfo. Each step clears
 * contentContainer, instantiates a box for the current line and wires its Button to the handler
 * for the next step. Dialog entries advance through NextDialogue. Question entries open
 * ShowSelection, and OnClickSelection then either plays the chosen option's following lines
 * through CreateAnswer and NextAnswer or continues with NextDialogue. The index fields carry the
 * position between these click handlers. When the list runs out, ShowMissionComplete shows the end
 * screen for the recorded missionComplete_type, and OnClickMissionComplete updates user data,
 * saves and loads the next scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


/// <summary>
/// Character and ending images appear only if TextureLoader has filled its lists for this mission
/// before ShowDialogueScreen is called, because lookups in empty lists find nothing and hide the
/// images.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    public GameObject Cam;

    public GameObject DialogueScrn;
    public GameObject MissionEndScrn;
    /// <summary>
    /// Indexed by option count minus two, so element 0 serves two-option questions and element 1
    /// three-option ones. Each prefab needs children named "0", "1" and so on, each holding a
    /// Button and a Text.
    /// </summary>
    public GameObject[] SelectionPrefabs = new GameObject[2];
    public GameObject DialoguePrefab;
    public RawImage dsCharImg;
    public RawImage endingImg;
    public GameObject contentContainer;
    public Transform charName;

    public GameObject YellowfilterScrn;
    public GameObject ItemScrn;
    public GameObject ButtonShowItemFab;
    /// <summary>
    /// Element 0 is the default end image, element 1 is used for restart-complete, and element 2 is
    /// the ending image for the missions listed in ShowMissionComplete.
    /// </summary>
    public Texture2D[] missionComplete_list = new Texture2D[3];
    /// <summary>
    /// Holds the last non-empty effect type seen on a shown line. SetMissionCompleteTexture never
    /// resets it to empty, so an earlier line's type persists until another non-empty type replaces
    /// it.
    /// </summary>
    public string missionComplete_type;
    public AudioSource DialogueSfxPlayer;


    /// <summary>
    /// Index of the dialogue entry last built by CreateDialogue. OnClickQuestion, OnClickSelection,
    /// the answer methods and OnClickMissionComplete all read it.
    /// </summary>
    int currentDialogue;
    int nextDialogue;
    /// <summary>
    /// Index of the following line last shown by ShowAnswer. OnClickMissionComplete reads it to
    /// find the effect of the final answer.
    /// </summary>
    int currentAnswer;
    /// <summary>
    /// Index of the following line that CreateAnswer shows next. OnClickSelection resets it to 0,
    /// and ShowAnswer sets it to one past the line just shown.
    /// </summary>
    int nextAnswer;
    /// <summary>
    /// The option chosen in the current question, parsed from the clicked button's name.
    /// </summary>
    int selectNum;
    /// <summary>
    /// Passed to InitSceneFader.Load for both scene changes in IsEndOfGame.
    /// </summary>
    const float fadeSpeed = 2.5f;

    /// <summary>
    /// Only its alpha is changed, to 1 or 0, to show or hide the character image while keeping the
    /// tint white.
    /// </summary>
    Color charImgAlpha = Color.white;

    void Awake()
    {
        // Fields start at 0, so this yields 1. CreateDialogue overwrites it every time it builds
        // an entry.
        nextDialogue = currentDialogue + 1;
    }

    void Start()
    {
        // Hides every overlay so nothing shows until ShowDialogueScreen is called.
        DialogueScrn.SetActive(false);
        YellowfilterScrn.SetActive(false);
        ItemScrn.SetActive(false);
        MissionEndScrn.SetActive(false);
        endingImg.enabled = false;
    }

    void OnDisable()
    {
        // Empties the shared static texture lists when this manager is disabled, so
        // TextureLoader.Load must run again before the next dialogue.
        TextureLoader.UnLoad();
    }


    /// <summary>
    /// Renders entry diaNum: it builds the entry's box, then applies the name plate, face, ending
    /// image, background, filter, items, end-screen type, voice and sound. An entry whose type is
    /// neither "dialog" nor "question" gets no box but still receives the other settings.
    /// </summary>
    public void ShowDialogueScreen(string missionId, int diaNum)
    {
        // Removes the previous box or option buttons, so only this entry's content sits in
        // contentContainer.
        DestroyDiaContent();

        DialogueLoader.DialogueInfo dialogueInfo = DialogueLoader.dialogueInfo;

        DialogueScrn.SetActive(true);

        //create dialogue
        if (dialogueInfo.dialogue[diaNum].type == "dialog")
        {
            // The entry type "dialog" is passed as "dialogue", the name that CreateDialogue checks
            // before attaching NextDialogue.
            CreateDialogue("dialogue", diaNum);
        }
        else if (dialogueInfo.dialogue[diaNum].type == "question")
        {
            CreateDialogue("question", diaNum);
        }

        // set character name
        if (!string.IsNullOrEmpty(dialogueInfo.dialogue[diaNum].character))
        {
            // The name plate image shows only when the entry names a speaker.
            charName.GetComponent<Image>().enabled = true;
        }
        else
        {
            charName.GetComponent<Image>().enabled = false;
        }

        //set character image
        SetDialogueTexture("facial_exp", dialogueInfo.dialogue[diaNum].facial_exp);

        //set ending image
        if (DialogueLoader.dialogueInfo.dialogue[diaNum].effect_obj.type == "ending")
        {
            // The ending image is set only for ending effects; other lines leave endingImg as it
            // was.
            SetDialogueTexture("ending", dialogueInfo.dialogue[diaNum].effect_obj.target);
        }

        //set background image
        SetBackgroundImg(dialogueInfo.dialogue[diaNum].background_image);

        //set filter
        SetFilter(dialogueInfo.dialogue[diaNum].effect_obj.type);

        //show item
        ShowItem(dialogueInfo.dialogue[diaNum].items);

        //set end-of-game image
        SetMissionCompleteTexture(dialogueInfo.dialogue[diaNum].effect_obj.type);

        //play voice
        VoicePlayer.PlayVoice(dialogueInfo.dialogue[diaNum].order);

        // Uses currentDialogue, which CreateDialogue has just set to diaNum for dialog and
        // question entries.
        SfxPlayer.DialogueSfx("dialogue", currentDialogue, 0, 0);
    }

    /// <summary>
    /// Sets currentDialogue and nextDialogue first, so the click handlers added below act on this
    /// entry.
    /// </summary>
    void CreateDialogue(string type, int diaNum)
    {
        DataManager manager = DataManager.Instance;
        DialogueLoader.DialogueInfo dialogueInfo = DialogueLoader.dialogueInfo;

        currentDialogue = diaNum;
        nextDialogue = diaNum + 1;

        //create dialogue screen
        GameObject dialogueBox = Instantiate(DialoguePrefab);
        dialogueBox.name = type;
        dialogueBox.transform.SetParent(contentContainer.transform, false); // parents the new object under contentContainer keeping its local transform

        //set text
        dialogueBox.GetComponentInChildren<Text>().text = dialogueInfo.dialogue[diaNum].content;

        //set character name
        charName.Find("Name").gameObject.GetComponent<Text>().text = dialogueInfo.dialogue[diaNum].character;

        //add event listener to button
        if (type == "dialogue")
        {
            // Dialog boxes advance straight to the next entry, while question boxes open the
            // option buttons instead.
            dialogueBox.GetComponent<Button>().onClick.AddListener(NextDialogue);
        }
        else if (type == "question")
        {
            dialogueBox.GetComponent<Button>().onClick.AddListener(OnClickQuestion);
        }
        // Added after the type-specific handler, so the click sound listener runs second.
        dialogueBox.GetComponent<Button>().onClick.AddListener(PlayButtonSfx);



        //update info
        manager.UpdateEffectBranch(dialogueInfo.dialogue[currentDialogue].effect_obj.type, dialogueInfo.dialogue[currentDialogue].effect_obj.target);
    }

    /// <summary>
    /// Shows nextDialogue while it is inside the list and otherwise ends the mission. For example,
    /// with 5 entries, after entry 4 nextDialogue is 5, so the end screen appears.
    /// </summary>
    void NextDialogue()
    {
        DialogueLoader.DialogueInfo dialogueInfo = DialogueLoader.dialogueInfo;
        string mission_id = dialogueInfo.mission.mission_id;

        if (dialogueInfo.dialogue.Count > nextDialogue) // dialogue list can continue
        {
            ShowDialogueScreen(mission_id, nextDialogue);
        }
        else // the end of this mission
        {
            ShowMissionComplete(mission_id, missionComplete_type);
        }
    }

    void OnClickQuestion()
    {
        ShowSelection(currentDialogue);
    }

    void ShowSelection(int diaNum)
    {
        DestroyDiaContent();

        DialogueLoader.DialogueInfo dialogueInfo = DialogueLoader.dialogueInfo;

        //create selection screen

        GameObject selectionBox = Instantiate(SelectionPrefabs[dialogueInfo.dialogue[diaNum].select.Count - 2]);
        selectionBox.transform.SetParent(contentContainer.transform, false);

        // Child i of the prefab is found by the name i, which OnClickSelection later parses back
        // into the option index.
        for (int i = 0; i < dialogueInfo.dialogue[diaNum].select.Count; i++)
        {
            //set text
            selectionBox.gameObject.transform.Find(i.ToString()).GetComponentInChildren<Text>().text = dialogueInfo.dialogue[diaNum].select[i].content;

            //add event listener to button
            selectionBox.gameObject.transform.Find(i.ToString()).GetComponent<Button>().onClick.AddListener(OnClickSelection);
        }
    }


    void OnClickSelection()
    {
        DestroyDiaContent();

        DataManager manager = DataManager.Instance;
        DialogueLoader.DialogueInfo dialogueInfo = DialogueLoader.dialogueInfo;

        // Reads the option index from the clicked button's name. For example, a button named "1"
        // selects select[1], so the name must be a plain integer.
        selectNum = int.Parse(EventSystem.current.currentSelectedGameObject.name);

        //update info
        manager.UpdateEffectBranch(dialogueInfo.dialogue[currentDialogue].select[selectNum].effect_obj.type, dialogueInfo.dialogue[currentDialogue].select[selectNum].effect_obj.target);

        //update answer, if followingDialogue is empty then to next dialogue; otherwise, to answer
        if (dialogueInfo.dialogue[currentDialogue].select[selectNum].following.Count > 0)
        {
            // CreateAnswer starts from nextAnswer, so each chosen option's replies start at its
            // first.
            nextAnswer = 0;
            CreateAnswer();
        }
        else
        {
            NextDialogue();
        }
    }


    /// <summary>
    /// Fills ansBox from following[ansNum] of option selNum of the current entry. It applies the
    /// same display steps as ShowDialogueScreen, records the line's effect, then advances
    /// currentAnswer and nextAnswer. The box is parented here, so CreateAnswer only instantiates
    /// it.
    /// </summary>
    private void ShowAnswer(GameObject ansBox, int selNum, int ansNum)
    {
        DataManager manager = DataManager.Instance;
        DialogueLoader.DialogueInfo dialogueInfo = DialogueLoader.dialogueInfo;

        //create dialogue screen
        ansBox.name = "answer";
        ansBox.transform.SetParent(contentContainer.transform, false);

        //set text
        ansBox.GetComponentInChildren<Text>().text = dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].content;

        //set character name
        charName.Find("Name").gameObject.GetComponent<Text>().text = dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].character;

        if (!string.IsNullOrEmpty(dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].character))
        {
            charName.GetComponent<Image>().enabled = true;
        }
        else
        {
            charName.GetComponent<Image>().enabled = false;
        }

        //set character image
        SetDialogueTexture("facial_exp", dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].facial_exp);

        //set ending image
        if (dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].effect_obj.type == "ending")
        {
            SetDialogueTexture("ending", dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].effect_obj.target);
        }

        //set background image
        SetBackgroundImg(dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].background_image);

        //set filter
        SetFilter(dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].effect_obj.type);

        //show item
        ShowItem(dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].items);

        //set end-of-game image
        SetMissionCompleteTexture(dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].effect_obj.type);

        //play voice
        VoicePlayer.PlayVoice(dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].order);

        SfxPlayer.DialogueSfx("answer", currentDialogue, selNum, ansNum);

        //update info
        manager.UpdateEffectBranch(dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].effect_obj.type, dialogueInfo.dialogue[currentDialogue].select[selNum].following[ansNum].effect_obj.target);

        // For example, after following[0] is shown, currentAnswer is 0 and nextAnswer is 1, so
        // NextAnswer shows following[1] if it exists.
        currentAnswer = ansNum;
        nextAnswer = ansNum + 1;
    }

    /// <summary>
    /// Clears the previous box and builds a new one, then wires NextAnswer so that each click shows
    /// one following line.
    /// </summary>
    void CreateAnswer()
    {
        DestroyDiaContent();

        GameObject ansBox = Instantiate(DialoguePrefab);

        ShowAnswer(ansBox, selectNum, nextAnswer);

        ansBox.GetComponent<Button>().onClick.AddListener(NextAnswer);
        ansBox.GetComponent<Button>().onClick.AddListener(PlayButtonSfx);
    }

    /// <summary>
    /// With 2 following lines, nextAnswer is 2 after the second line, so the next click falls back
    /// to NextDialogue and the main list resumes.
    /// </summary>
    void NextAnswer()
    {
        if (DialogueLoader.dialogueInfo.dialogue[currentDialogue].select[selectNum].following.Count > nextAnswer) // dialogue list can continue
        {
            CreateAnswer();
        }
        else // answer done
        {
            NextDialogue();
        }
    }

    void PlayButtonSfx()
    {
        DialogueSfxPlayer.Play();
    }

    /// <summary>
    /// Looks up fileName by texture name in the list that TextureLoader filled. A missing facial
    /// texture hides the character image through alpha 0, and a missing ending texture disables
    /// endingImg. An empty fileName hides the character image for either imgType.
    /// </summary>
    void SetDialogueTexture(string imgType, string fileName)
    {
        if (!string.IsNullOrEmpty(fileName))
        {
            // Each case assigns from a Find result.
            Texture image = null;

            switch (imgType)
            {
                case "facial_exp":
                    image = TextureLoader.facialExp_List.Find(x => x.name == fileName);

                    if (image != null)
                    {
                        dsCharImg.texture = image;

                        charImgAlpha.a = 1.0f;
                    }
                    else
                    {
                        charImgAlpha.a = 0;
                    }

                    dsCharImg.color = charImgAlpha;
                    break;
                case "ending":
                    image = TextureLoader.endingImg_List.Find(x => x.name == fileName);

                    if (image != null)
                    {
                        endingImg.texture = image;
                        endingImg.enabled = true;
                    }
                    else //not found
                    {
                        endingImg.enabled = false;
                    }
                    break;
            }
        }
        else // texture is empty
        {
            charImgAlpha.a = 0;
            dsCharImg.color = charImgAlpha;
        }
    }


    void ShowItem(List<DialogueLoader.Item> items)
    {
        UserData userdata = DataManager.Instance.userdata;

        if (items != null)
        {
            foreach (DialogueLoader.Item item in items)
            {
                // Taken before OnGainItem updates user data, so isOld reflects ownership before
                // this line was shown.
                bool isOld = userdata.gainedItem_item.Contains(item.item_id);

                //update userdata and check if it is the new item
                ItemOrganizer.OnGainItem(item.type, item.item_id);

                // Only a mission item that was not owned beforehand gets a button in the content
                // area.
                if (item.type == "mission" && isOld == false)
                {
                    //create item button
                    GameObject button = Instantiate(ButtonShowItemFab);
                    button.transform.SetParent(contentContainer.transform, false);

                    //add event listener
                    button.GetComponent<Button>().onClick.AddListener(() => ItemOrganizer.OnClickShowItem(ItemScrn, button));
                }
            }
        }
    }

    /// <summary>
    /// Turns the yellow filter on for "scenes_yellowfilter" and turns it off only when the type is
    /// empty. Any other non-empty type leaves the filter as it was.
    /// </summary>
    void SetFilter(string type)
    {
        if (!string.IsNullOrEmpty(type))
        {
            if (type == "scenes_yellowfilter")
            {
                YellowfilterScrn.SetActive(true);
            }
        }
        else
        {
            YellowfilterScrn.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the type for ShowMissionComplete; empty types do not overwrite the stored one.
    /// </summary>
    void SetMissionCompleteTexture(string type)
    {
        if (!string.IsNullOrEmpty(type))
        {
            missionComplete_type = type;
        }
    }

    /// <summary>
    /// Picks the end image and sets MissionInfoCarrier.endOfGameType, which EndOfGameManger reads
    /// later. An "ending" type outside missions TP12 and TP13 changes neither. An empty type skips
    /// the switch, so the screen keeps its previous texture. The end screen and the reward are
    /// shown in every case.
    /// </summary>
    public void ShowMissionComplete(string missionId, string type)
    {
        if (!string.IsNullOrEmpty(type))
        {
            switch (type)
            {
                case "restart-complete":
                    MissionEndScrn.GetComponent<RawImage>().texture = missionComplete_list[1];
                    MissionInfoCarrier.endOfGameType = "game_over";
                    break;
                case "ending":
                    if (missionId == "TP12" || missionId == "TP13")
                    {
                        MissionEndScrn.GetComponent<RawImage>().texture = missionComplete_list[2]; //ending image
                        MissionInfoCarrier.endOfGameType = "the_end";
                    }
                    break;
                default:
                    MissionEndScrn.GetComponent<RawImage>().texture = missionComplete_list[0];
                    MissionInfoCarrier.endOfGameType = string.Empty;
                    break;
            }
        }

        //show End Screen
        MissionEndScrn.SetActive(true);

        // show reward
        GameObject.Find("RewardManager").GetComponent<RewardManager>().OnShowMissionComplete();
    }



    public void StopDialogueScreen()
    {
        DialogueScrn.SetActive(false);

        // cam start
        Cam.GetComponent<ArCamera>().StartAndStopCamera(false);
    }

    /// <summary>
    /// Chooses between restarting and finishing, based on the last line shown. A restart-complete
    /// effect on a dialog entry or on the last answer, or either of missions TP12 and TP13, trims
    /// startCondition and goes to the end-of-game scene. Otherwise the mission and location are
    /// recorded and the Note scene loads.
    /// </summary>
    public void OnClickMissionComplete()
    {
        UserData userdata = DataManager.Instance.userdata;
        DialogueLoader.DialogueInfo dialogueInfo = DialogueLoader.dialogueInfo;

        // if handled with restart-complete
        if (dialogueInfo.dialogue[currentDialogue].type == "dialog" && dialogueInfo.dialogue[currentDialogue].effect_obj.type == "restart-complete")
        {
            // Cuts startCondition from the target onward; for example, [A, B, C, D] with target C
            // becomes [A, B]. The target must be in the list, because IndexOf returns -1 otherwise
            // and RemoveRange rejects a negative index.
            int countInStart = userdata.startCondition.IndexOf(dialogueInfo.dialogue[currentDialogue].effect_obj.target);
            userdata.startCondition.RemoveRange(countInStart, userdata.startCondition.Count - countInStart);

            IsEndOfGame(true);
        }
        else if (dialogueInfo.dialogue[currentDialogue].type == "question" && dialogueInfo.dialogue[currentDialogue].select[selectNum].following.Count != 0)
        {
            if (dialogueInfo.dialogue[currentDialogue].select[selectNum].following[currentAnswer].effect_obj.type == "restart-complete")
            {
                int countInStart = userdata.startCondition.IndexOf(dialogueInfo.dialogue[currentDialogue].select[selectNum].following[currentAnswer].effect_obj.target);
                userdata.startCondition.RemoveRange(countInStart, userdata.startCondition.Count - countInStart);
                // The answer's target is also removed from select_effectObj before the end-of-game
                // cleanup.
                userdata.select_effectObj.Remove(dialogueInfo.dialogue[currentDialogue].select[selectNum].following[currentAnswer].effect_obj.target);

                IsEndOfGame(true);
            }
            else
            {
                DataManager.Instance.UpdateFinishedMission(dialogueInfo.mission.mission_id);
                DataManager.Instance.UpdateEncounteredLocation(dialogueInfo.mission.location_id);

                IsEndOfGame(false);
            }
        }
        else if (dialogueInfo.mission.mission_id == "TP12" || dialogueInfo.mission.mission_id == "TP13")
        {
            // For these two missions, the list is cut back from "TP01" onward.
            int countInStart = userdata.startCondition.IndexOf("TP01");
            userdata.startCondition.RemoveRange(countInStart, userdata.startCondition.Count - countInStart);

            IsEndOfGame(true);
        }
        else
        {
            // if not
            DataManager.Instance.UpdateFinishedMission(dialogueInfo.mission.mission_id);
            DataManager.Instance.UpdateEncounteredLocation(dialogueInfo.mission.location_id);

            IsEndOfGame(false);
        }
    }

    /// <summary>
    /// Removes every select_effectObj entry whose prefix before the first underscore is no longer
    /// in startCondition. For example, "A_x" is dropped once "A" has been trimmed. Each entry needs
    /// an underscore, because IndexOf would return -1 and Substring would throw.
    /// </summary>
    void ClearSelectObj()
    {
        UserData userdata = DataManager.Instance.userdata;

        // clear out of date select effect
        List<string> outOfDateList = new List<string>();

        foreach (var oneSelect in userdata.select_effectObj)
        {
            string startMission = oneSelect.Substring(0, oneSelect.IndexOf("_"));

            // list to remove from select_obj
            if (!userdata.startCondition.Contains(startMission))
            {
                outOfDateList.Add(oneSelect);
            }
        }

        foreach (var item in outOfDateList)
        {
            userdata.select_effectObj.Remove(item);
            userdata.select_effectObj.TrimExcess();
        }
    }

    /// <summary>
    /// For a normal finish, saves user data and loads the Note scene. When the game ends, it clears
    /// stale selection effects, saves and loads EndOfGame. Clearing comes before saving so the
    /// saved data already excludes those effects.
    /// </summary>
    void IsEndOfGame(bool isGameEnd)
    {
        // save userdata
        if (!isGameEnd)
        {
            DataManager.Instance.SaveUserData();

            // change to Note
            InitSceneFader.Load("05-Note", fadeSpeed);
        }
        else
        {
            ClearSelectObj();

            // save userdata
            DataManager.Instance.SaveUserData();

            // change to end of game page
            InitSceneFader.Load("EndOfGame", fadeSpeed);
        }
    }


    /// <summary>
    /// An empty name keeps the current texture, and missions whose id contains "CP" also get a
    /// black tint. A name missing from the list sets the texture to null with a white tint.
    /// </summary>
    void SetBackgroundImg(string fileName)
    {
        if (!string.IsNullOrEmpty(fileName))
        {
            Texture2D image = TextureLoader.bgImage_List.Find(x => x.name == fileName);
            DialogueScrn.GetComponent<RawImage>().color = Color.white;
            DialogueScrn.GetComponent<RawImage>().texture = image;
        }
        else
        {
            if (MissionInfoCarrier.thisMissionId.Contains("CP"))
            {
                DialogueScrn.GetComponent<RawImage>().color = Color.black;
            }
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old children still exist while the
    /// caller adds the new box in the same frame.
    /// </summary>
    void DestroyDiaContent()
    {
        foreach (Transform child in contentContainer.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
