// The scenes of the game, built in code as Unity would load them from its scene files: objects,
// names, components, field references, tags and the inspector's OnClick and OnValueChanged calls.
using Mapbox.Unity.Map;
using Mapbox.Utils;
using PedometerU.Tests;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Build;

public static class Scenes
{
    /// <summary>
    /// Each scene gets a name and a build index. 05-Note and 07-Item build nothing, so loading them
    /// gives a scene with no objects.
    /// </summary>
    public static void Register()
    {
        Add("00-Splash", 0, Splash);
        Add("02-GameTitle", 2, Title);
        Add("03-MainMap", 3, MainMap);
        Add("04-Dialogue", 4, Dialogue);
        Add("05-Note", 5, () => { });
        Add("06-Store", 6, Store);
        Add("07-Item", 7, () => { });
        Add("08-Setting", 8, Setting);
        Add("09-Laptop", 9, Laptop);
        Add("Tutorial", 10, Tutorial);
        Add("EndOfGame", 11, EndOfGame);
    }

    private static void Add(string name, int buildIndex, Action build)
    {
        // Begin clears the table of root objects before each build. Without it, a scene's "Canvas"
        // or "SceneControl" path would resolve to the root of the same name left by the previous
        // scene.
        EngineHost.RegisterScene(name, buildIndex, () =>
        {
            Begin();
            build();
        });
    }

    private static void Splash()
    {
        Make("UserData", typeof(DataManager), typeof(LocalizationManager));
        Make("DataPersistor", typeof(DataPersistor));
        GameObject music = Make("MusicManager", typeof(AudioSource), typeof(MusicManager), typeof(ObjectDestroyer));
        // The music object is given its tag here, with looping set on its AudioSource.
        music.tag = "MusicManager";
        music.GetComponent<AudioSource>().loop = true;

        // One path makes both the root Canvas and its StreamVideo child.
        GameObject video = Make("Canvas/StreamVideo", typeof(RawImage), typeof(AudioSource), typeof(StreamVideo));
        StreamVideo stream = video.GetComponent<StreamVideo>();
        // The video draws into the RawImage on its own object.
        stream.image = video.GetComponent<RawImage>();
        stream.videoToPlay = new VideoClip("intro", 3);

        // The scene's loaders and SceneControl share one object, and SceneControl gets the stream
        // built above.
        Make("SceneControl", typeof(CharacterLoader), typeof(MissionLoader), typeof(LocationLoader), typeof(ItemLoader),
            typeof(EndingLoader), typeof(NoteLoader), typeof(SceneControl)).GetComponent<SceneControl>().streamVideo = stream;
    }

    private static void Title()
    {
        GameObject canvas = Make("Canvas");
        SceneControl control = Make("SceneControl", typeof(SceneControl)).GetComponent<SceneControl>();
        Button(canvas, "Title", "Tap to start", control, "OnClickTitle");
        // ButtonTutorial is made first with only the TutorialManager. The Button call below finds
        // the same object by path and adds the Image, Button and label to it.
        GameObject tutorial = Make(canvas, "ButtonTutorial", typeof(TutorialManager));
        // This must be set before the next line: if the target passed there were null, Button
        // would add no OnClick call.
        control.tutorialManager = tutorial.GetComponent<TutorialManager>();
        Button(canvas, "ButtonTutorial", "Tutorial", control.tutorialManager, "OnClickTutorialButton");
    }

    /// <summary>
    /// The loading screen is shared by the map, dialogue and tutorial scenes. Only the map scene
    /// hides it at once.
    /// </summary>
    private static GameObject LoadingScreen(GameObject canvas)
    {
        GameObject loading = Make(canvas, "LoadingScrn", typeof(RawImage));
        loading.GetComponent<RawImage>().texture = Texture("ui/loading");
        return loading;
    }

    private static GameObject Marker(string name)
    {
        GameObject marker = Prefab(name, typeof(CharacterSensor), typeof(CharacterOnTouch), typeof(GeoToWorldConverter),
            typeof(BoxCollider), typeof(MeshRenderer));
        // The collider size is in local units, so with the half scale set next its world extent is
        // 1 by 1 by 1.
        marker.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        marker.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // The marker holds Image and ButtonChat children, each with its own MeshRenderer.
        Make(marker, "Image", typeof(MeshRenderer));
        Make(marker, "ButtonChat", typeof(MeshRenderer));
        return marker;
    }

    private static GameObject TicketOption(string name)
    {
        GameObject option = Prefab(name, typeof(Image), typeof(Toggle));
        // An empty label child sits under each ticket option's Toggle.
        Label(option, "Text", "");
        return option;
    }

    private static void MainMap()
    {
        AbstractMap map = Make("Map", typeof(AbstractMap)).GetComponent<AbstractMap>();
        map.CenterLatitudeLongitude = new Vector2d(40.7580, -73.9855);
        GameObject player = Make("player");
        GameObject cam = Make("Main Camera", typeof(Camera), typeof(TouchInput));
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0, 36, 0);
        // With no parent the player is a root object; playOnAwake is off, so it stays silent until
        // played.
        AudioSource startSfx = Audio(null, "StartSfxPlayer", "sfx/start");
        GameObject canvas = Make("Canvas");
        // Hidden returns the same object, so the manager fields below still reach the loading
        // screen and touch protector while they are inactive.
        GameObject loading = Hidden(LoadingScreen(canvas));
        GameObject touchProtector = Hidden(Make(canvas, "TouchProtector", typeof(Image)));

        CharacterManager cm = Make("CharacterManager", typeof(CharacterManager)).GetComponent<CharacterManager>();
        cm.map = map;
        cm.player = player.transform;
        cm.CharactersContainer = Make("Characters").transform;
        // The three kinds of character marker are all built by Marker and differ only in their
        // names.
        cm.CharacterPrefabs = Marker("CharacterMain");
        cm.CharacterPrefabsSub = Marker("CharacterSub");
        cm.CharacterPrefabsCp = Marker("CharacterCp");
        cm.LoadingScrn = loading.GetComponent<RawImage>();

        LocationManager lm = Make("LocationManager", typeof(LocationManager)).GetComponent<LocationManager>();
        lm.map = map;
        lm.LocationsContainer = Make("Locations").transform;
        lm.LocationPrefab = Prefab("Location", typeof(LocationOnTouch), typeof(GeoToWorldConverter), typeof(MeshRenderer));
        // The location prefab's MeshRenderer takes its material from Resources.
        lm.LocationPrefab.GetComponent<MeshRenderer>().material = Resources.Load<Material>("materials/location_icon");

        MissionPointer pointer = Make(canvas, "MissionPointer", typeof(MissionPointer)).GetComponent<MissionPointer>();
        // The arrow starts hidden as a child of the pointer.
        pointer.Arrow = Hidden(Make(pointer.gameObject, "Arrow", typeof(Image)));

        GameObject briefcase = Make(canvas, "Briefcase", typeof(BriefcaseManager));
        BriefcaseManager bm = briefcase.GetComponent<BriefcaseManager>();
        bm.BriefcaseOff = Make(briefcase, "BriefcaseOff", typeof(Image));
        bm.BriefcaseOn = Make(briefcase, "BriefcaseOn", typeof(Image));
        bm.BriefcaseButton = Button(briefcase, "BriefcaseButton", "Briefcase", bm, "OnClickBriefcase").gameObject;
        // One chained assignment stores the container in the briefcase's field and in a local, so
        // the buttons below go into it.
        GameObject buttons = bm.ButtonContainer = Make(briefcase, "ButtonContainer");
        Button(buttons, "ButtonNote", "Notes", bm, "OnClickNote");
        // Method names are passed as strings and must match the target's methods as written.
        Button(buttons, "ButtonStore", "Store", bm, "OnClickeStore");
        Button(buttons, "ButtonItem", "Items", bm, "OnClickItem");
        Button(buttons, "ButtonSetting", "Settings", bm, "OnClickSetting");
        // The laptop and ticket buttons are kept for later: the ticket button gets a second
        // OnClick call, and the laptop button holds the notice icon.
        Button laptop = Button(buttons, "ButtonLaptop", "Laptop", bm, "OnClickLaptop");
        Button ticket = Button(buttons, "ButtonTicket", "Tickets", bm, "OnClickTicket");
        bm.TouchProtector = touchProtector;

        // The ticket screen is shared by the briefcase and the ticket manager.
        GameObject ticketScrn = bm.TicketScrn = Make(canvas, "TicketScrn", typeof(Image));
        TicketManager tm = Make("TicketManager", typeof(TicketManager)).GetComponent<TicketManager>();
        tm._player = player;
        tm.Cam = cam;
        tm.TicketScrn = ticketScrn;
        tm.TicketCount = Label(ticketScrn, "TicketCount", "").gameObject;
        tm.TicketContainer = Make(ticketScrn, "TicketContainer", typeof(ToggleGroup));
        tm.TicketConfirm = Make(ticketScrn, "TicketConfirm", typeof(Image));
        Label(tm.TicketConfirm, "Text", "Use a ticket?");
        // Both buttons call the same method, with true for Yes and false for No.
        Button(tm.TicketConfirm, "ButtonYes", "Yes", tm, "OnClickTicketConfirm", true);
        Button(tm.TicketConfirm, "ButtonNo", "No", tm, "OnClickTicketConfirm", false);
        Button(ticketScrn, "ButtonClose", "Close", tm, "HideTicketPanel");
        tm.TicketContentPrefab = TicketOption("TicketOption");
        tm.TicketContentPrefabSub = TicketOption("TicketOptionSub");
        tm.CM = cm;
        tm.LoadingScrn = loading;
        tm.TouchProtector = touchProtector;
        tm.StartSfxPlayer = startSfx;

        TicketWarning tw = Make("TicketWarning", typeof(TicketWarning)).GetComponent<TicketWarning>();
        tw.TicketZeroWarning = Make(canvas, "TicketZeroWarning", typeof(Image));
        Label(tw.TicketZeroWarning, "Text", "No ticket left");
        // The close button hides the very warning panel that contains it.
        Switch(tw.TicketZeroWarning, "ButtonClose", "Close", tw.TicketZeroWarning, false);
        // The ticket button now has two OnClick calls: the briefcase's, added first, then the
        // warning's.
        ticket.onClick.AddPersistentListener(tw, "OnClickTicket");

        StepCounter steps = Make("StepCounter", typeof(StepCounter)).GetComponent<StepCounter>();
        // The step panel is shared by the briefcase and the step counter.
        GameObject stepPanel = bm.StepCounterPanel = steps.StepCounterPanel = Make(canvas, "StepCounterPanel", typeof(Image));
        steps.stepText = Label(stepPanel, "Steps", "");
        steps.buttonExchange = Button(stepPanel, "ButtonExchange", "Exchange for coins", steps, "OnClickExchangeSteps");
        // The panel's own close button hides it, and the Steps button in the briefcase shows it.
        Switch(stepPanel, "ButtonClose", "Close", stepPanel, false);
        Switch(buttons, "ButtonSteps", "Steps", stepPanel, true);

        StoryCityController city = Make("StoryCityController", typeof(StoryCityController)).GetComponent<StoryCityController>();
        city.cm = cm;
        city.lm = lm;
        city.ButtonFly = Button(canvas, "ButtonFly", "Fly", city, "OnClickFlight").gameObject;
        city.FlyingScrn = Make(canvas, "FlyingScrn", typeof(RawImage));
        city.FlyingScrn.GetComponent<RawImage>().texture = Texture("ui/flying");
        city.TouchProtector = touchProtector;
        city.StoryCityText = Label(canvas, "StoryCity", "");
        city.sfx_airplane = Audio(null, "AirplaneSfxPlayer", "sfx/airplane");
        // The ticket manager gets its controller only here, as the controller is made after it.
        tm.SC = city;

        NewItemNotification noti = Make("NewItemNotification", typeof(NewItemNotification)).GetComponent<NewItemNotification>();
        // The notice icon is a child of the laptop button made in the briefcase.
        noti.noticeIconLaptop = Make(laptop.gameObject, "NoticeIcon", typeof(Image));
    }

    private static GameObject DialogueBox(string name)
    {
        GameObject box = Prefab(name, typeof(Image), typeof(Button));
        Label(box, "Text", "");
        // Each dialogue box has an empty label and a Hint child with the hint effect.
        Make(box, "Hint", typeof(Image), typeof(TriangleHintEffect));
        return box;
    }

    /// <summary>
    /// Selection(3) makes a prefab named "Selection3" with button children "0", "1" and "2". Each
    /// has a label, as "" is not null.
    /// </summary>
    private static GameObject Selection(int count)
    {
        GameObject selection = Prefab("Selection" + count);
        for (int i = 0; i < count; i++)
        {
            Button(selection, i.ToString(), "");
        }
        return selection;
    }

    /// <summary>The parts that the mission dialogue and the tutorial share.</summary>
    private static GameObject DialogueParts(GameObject canvas, out GameObject itemScrn, out GameObject itemButton)
    {
        // These players and the loader are root objects, so each scene that calls this gets its
        // own.
        Make("DialogueLoader", typeof(DialogueLoader));
        Make("SfxPlayer", typeof(AudioSource), typeof(SfxPlayer));
        Make("VoicePlayer", typeof(AudioSource), typeof(VoicePlayer));
        itemScrn = Make(canvas, "ItemScrn", typeof(Image));
        Label(itemScrn, "Description", "");
        Switch(itemScrn, "ButtonClose", "Close", itemScrn, false);
        // The item button is a prefab and is handed back to the caller through itemButton.
        itemButton = Prefab("ButtonShowItem", typeof(Image), typeof(Button));
        Label(itemButton, "Text", "New item");

        GameObject endScrn = Make(canvas, "MissionEndScrn", typeof(RawImage), typeof(Button));
        RewardManager reward = Make("RewardManager", typeof(RewardManager)).GetComponent<RewardManager>();
        reward.MissionEndScrn = endScrn.GetComponent<Button>();
        reward.rewardCoinText = Label(endScrn, "Coins", "");
        reward.rewardPurchaseText = Label(endScrn, "Tickets", "");
        // RewardManager's call is added first; each caller then adds its own call to this button,
        // so a click runs both.
        reward.MissionEndScrn.onClick.AddPersistentListener(reward, "OnClickMissionComplete");
        return endScrn;
    }

    private static void Dialogue()
    {
        GameObject canvas = Make("Canvas");
        // One camera object is shared by the dialogue manager, the AR manager and the AR switch.
        GameObject cam = Make(canvas, "Cam", typeof(RawImage), typeof(ArCamera));
        GameObject arScrn = Make(canvas, "ArScrn", typeof(RawImage));
        GameObject dialogueScrn = Make(canvas, "DialogueScrn", typeof(RawImage));
        GameObject endScrn = DialogueParts(canvas, out GameObject itemScrn, out GameObject itemButton);
        GameObject loading = LoadingScreen(canvas);

        DialogueManager dm = Make("DialogueManager", typeof(DialogueManager)).GetComponent<DialogueManager>();
        dm.Cam = cam;
        dm.DialogueScrn = dialogueScrn;
        dm.MissionEndScrn = endScrn;
        // Index 0 holds the two-button selection and index 1 the three-button one.
        dm.SelectionPrefabs = new[] { Selection(2), Selection(3) };
        dm.DialoguePrefab = DialogueBox("DialogueBox");
        dm.dsCharImg = Make(dialogueScrn, "CharacterImage", typeof(RawImage)).GetComponent<RawImage>();
        dm.endingImg = Make(dialogueScrn, "EndingImage", typeof(RawImage)).GetComponent<RawImage>();
        dm.charName = Make(dialogueScrn, "CharName", typeof(Image)).transform;
        // This label child is named Name; the tutorial scene names its own Text.
        Label(dm.charName.gameObject, "Name", "");
        dm.contentContainer = Make(dialogueScrn, "Content");
        dm.YellowfilterScrn = Make(canvas, "YellowFilter", typeof(Image));
        // Red 1, green 1, blue 0 and alpha 0.3 give yellow at 30% opacity.
        dm.YellowfilterScrn.GetComponent<Image>().color = new Color(1, 1, 0, 0.3f);
        dm.ItemScrn = itemScrn;
        dm.ButtonShowItemFab = itemButton;
        // The textures go in this order: 0 mission_complete, 1 game_over, 2 the_end.
        dm.missionComplete_list = new[] { Texture("ui/mission_complete/mission_complete"), Texture("ui/mission_complete/game_over"), Texture("ui/mission_complete/the_end") };
        dm.DialogueSfxPlayer = Audio(null, "DialogueSfxPlayer", "sfx/button");
        endScrn.GetComponent<Button>().onClick.AddPersistentListener(dm, "OnClickMissionComplete");

        ArModeManager ar = Make("ArModeManager", typeof(ArModeManager)).GetComponent<ArModeManager>();
        ar.Cam = cam;
        ar.ArScrn = arScrn;
        ar.DialogueScrn = dialogueScrn;
        ar.LoadingScrn = loading;
        ar.arCharImg = Make(arScrn, "ArCharacter", typeof(RawImage)).GetComponent<RawImage>();
        // With null text, the conversation button gets no label child.
        ar.conversationBtn = Button(arScrn, "ButtonConversation", null, ar, "OnClickStartDialogue");
        // Index 0 is the en_us sprite and index 1 the zh_tw one.
        ar.conversationBtn_Sprite = new[] { Resources.Load<Sprite>("ui/button/button_chat_ar_en_us"), Resources.Load<Sprite>("ui/button/button_chat_ar_zh_tw") };
        Button(arScrn, "ButtonBack", "Back", ar, "BackToMap");

        GameObject arSwitch = Make(arScrn, "ArSwitchControl", typeof(Toggle), typeof(ArSwitchControl));
        Label(arSwitch, "Text", "AR");
        Toggle arToggle = arSwitch.GetComponent<Toggle>();
        // The toggle is set on before its listener is added, so this starting value calls no
        // ArCameraToggle.
        arToggle.isOn = true;
        ArSwitchControl control = arSwitch.GetComponent<ArSwitchControl>();
        control.ArScrn = arScrn;
        control.DialogueScrn = dialogueScrn;
        control.Cam = cam;
        arToggle.onValueChanged.AddPersistentListener(control, "ArCameraToggle");
    }

    private static void Tutorial()
    {
        GameObject canvas = Make("Canvas");
        GameObject dialogueScrn = Make(canvas, "DialogueScrn", typeof(RawImage));
        GameObject endScrn = DialogueParts(canvas, out GameObject itemScrn, out GameObject itemButton);
        GameObject loading = LoadingScreen(canvas);

        // The tutorial has no camera or AR manager of its own. Its AR mode only gets the dialogue
        // and loading screens.
        TutorialArMode arMode = Make("TutorialArMode", typeof(TutorialArMode)).GetComponent<TutorialArMode>();
        arMode.DialogueScrn = dialogueScrn;
        arMode.LoadingScrn = loading;

        TutorialDialogue td = Make("TutorialDialogue", typeof(TutorialDialogue)).GetComponent<TutorialDialogue>();
        td.DialogueScrn = dialogueScrn;
        td.MissionEndScrn = endScrn;
        td.dsCharImg = Make(dialogueScrn, "CharacterImage", typeof(RawImage)).GetComponent<RawImage>();
        td.charName = Make(dialogueScrn, "CharName", typeof(Image)).transform;
        Label(td.charName.gameObject, "Text", "");
        td.contentContainer = Make(dialogueScrn, "Content");
        // The tutorial's dialogue box is built in the scene under the content container, not as a
        // prefab.
        GameObject box = Make(td.contentContainer, "ContentDialogue", typeof(Image), typeof(Button));
        Label(box, "Text", "");
        Make(box, "Hint", typeof(Image), typeof(TriangleHintEffect));
        td.ItemScrn = itemScrn;
        td.ButtonShowItemFab = itemButton;
        endScrn.GetComponent<Button>().onClick.AddPersistentListener(td, "OnClickMissionComplete");
    }

    private static void Store()
    {
        StoreManager store = Make("StoreManager", typeof(StoreManager)).GetComponent<StoreManager>();
        Purchaser purchaser = Make("Purchaser", typeof(Purchaser)).GetComponent<Purchaser>();
        // The field name puchaser is used as written.
        store.puchaser = purchaser;
        GameObject canvas = Make("Canvas");
        // One label is shared as the coin amount of both the store and the purchaser.
        store.coinAmount = purchaser.coinAmount = Label(canvas, "Coins", "");
        store.ticketAmount = Label(canvas, "Tickets", "");
        GameObject coinPanel = store.coinPanel = Make(canvas, "CoinPanel", typeof(Image));
        GameObject iapPanel = store.iapPanel = Make(canvas, "IapPanel", typeof(Image));
        // Each tab shows its panel and hides the other: clicking TabCoins sets iapPanel active and
        // coinPanel inactive.
        Switch(canvas, "TabTickets", "Tickets", coinPanel, true).onClick.AddPersistentListener(iapPanel, "SetActive", false);
        Switch(canvas, "TabCoins", "Coins", iapPanel, true).onClick.AddPersistentListener(coinPanel, "SetActive", false);
        Button(canvas, "ButtonBack", "Back", store, "BackToMainMap");

        // These buttons get no OnClick call here; the store holds them in its fields.
        store.coinBtnS = Button(coinPanel, "Buy1Ticket", "1 ticket for 50 coins");
        store.coinBtnM = Button(coinPanel, "Buy5Tickets", "5 tickets for 225 coins");
        store.coinBtnL = Button(coinPanel, "Buy10Tickets", "10 tickets for 400 coins");
        GameObject coinConfirm = store.coinConfirmPanel = Make(canvas, "CoinConfirmPanel", typeof(Image));
        store.coinDetail = Label(coinConfirm, "Detail", "");
        store.coinConfirmBtn = Button(coinConfirm, "ButtonConfirm", "Confirm");
        Switch(coinConfirm, "ButtonCancel", "Cancel", coinConfirm, false);

        GameObject iapConfirm = store.iapConfirmPanel = Make(canvas, "IapConfirmPanel", typeof(Image));
        store.iapDetail = Label(iapConfirm, "Detail", "");
        store.iapConfirmBtn = Button(iapConfirm, "ButtonConfirm", "Confirm");
        Switch(iapConfirm, "ButtonCancel", "Cancel", iapConfirm, false);
        // The age panel starts hidden.
        store.agePanel = Hidden(Make(canvas, "AgePanel", typeof(Image)));
        string[] packs = { "100", "250", "500" };
        for (int i = 0; i < packs.Length; i++)
        {
            // For i = 0 the button is "Buy100Coins", labelled "100 coins", and calls
            // OnClickBuyCoin(1); for i = 2 it is "Buy500Coins" with 3. Each button then also shows
            // the confirm panel.
            Button(iapPanel, "Buy" + packs[i] + "Coins", packs[i] + " coins", store, "OnClickBuyCoin", i + 1)
                .onClick.AddPersistentListener(iapConfirm, "SetActive", true);
        }
        Button(iapPanel, "ButtonRestore", "Restore purchases", purchaser, "RestorePurchases");
    }

    /// <summary>Toggles in one group, each named by the value it stands for.</summary>
    private static Transform Choices(GameObject panel, string name, params string[] valuesAndLabels)
    {
        // The values come in pairs of name then label, so their count must be even. ("US", "United
        // States", "TW", "Taiwan") makes toggles named US and TW.
        GameObject list = Make(panel, name, typeof(ToggleGroup));
        for (int i = 0; i < valuesAndLabels.Length; i += 2)
        {
            GameObject choice = Make(list, valuesAndLabels[i], typeof(Image), typeof(Toggle));
            // Joining the group lets only one choice in the list be on at a time.
            choice.GetComponent<Toggle>().group = list.GetComponent<ToggleGroup>();
            Label(choice, "Text", valuesAndLabels[i + 1]);
        }
        return list.transform;
    }

    private static void Setting()
    {
        SettingManager setting = Make("SettingManager", typeof(SettingManager)).GetComponent<SettingManager>();
        GameObject canvas = Make("Canvas");
        Button(canvas, "ButtonLocation", "Location", setting, "OnClickLocation");
        Button(canvas, "ButtonLanguage", "Language", setting, "OnClickLanguage");
        Button(canvas, "ButtonSound", "Sound", setting, "OnClickSound");
        Button(canvas, "ButtonTutorial", "Tutorial", setting, "OnClickTutorial");
        Button(canvas, "ButtonPrivacy", "Privacy policy", setting, "OnClickPrivacy");
        Button(canvas, "ButtonCredits", "Credits", setting, "OnClickTeam");
        Button(canvas, "ButtonReset", "Reset", setting, "OnClickReset");
        Button(canvas, "ButtonBack", "Back", setting, "BackToMap");

        setting.LocationPanel = Make(canvas, "LocationPanel", typeof(Image));
        // The setting manager keeps the list's transform, whose children are named by their
        // values.
        setting.LocationList = Choices(setting.LocationPanel, "LocationList", "US", "United States", "TW", "Taiwan");
        Button(setting.LocationPanel, "ButtonConfirm", "Confirm", setting, "OnClickLocationSelectionConfirm");
        Button(setting.LocationPanel, "Cancel", "Cancel", setting, "Cancel");

        setting.LanguagePanel = Make(canvas, "LanguagePanel", typeof(Image));
        setting.LanguageList = Choices(setting.LanguagePanel, "LanguageList", "en_us", "English", "zh_tw", "中文");
        Button(setting.LanguagePanel, "ButtonConfirm", "Confirm", setting, "OnClickLanguageSelectionConfirm");
        Button(setting.LanguagePanel, "Cancel", "Cancel", setting, "Cancel");

        setting.SoundPanel = Make(canvas, "SoundPanel", typeof(Image));
        Slider volume = Make(setting.SoundPanel, "Volume").Get<Slider>();
        // The slider starts at the current listener volume, set before its listener is added.
        volume.value = AudioListener.volume;
        volume.onValueChanged.AddPersistentListener(setting, "SoundVolumeSlider");
        Button(setting.SoundPanel, "Cancel", "Close", setting, "Cancel");

        setting.ResetPanel = Make(canvas, "ResetPanel", typeof(Image));
        Label(setting.ResetPanel, "Text", "Reset the story to its start?");
        Button(setting.ResetPanel, "ButtonConfirm", "Reset", setting, "OnClickResetConfirm");
        Button(setting.ResetPanel, "Cancel", "Cancel", setting, "Cancel");
    }

    /// <summary>A gallery tab: shows its own list and hides the other two.</summary>
    private static void Tab(GameObject parent, string name, string text, GameObject show, GameObject hide1, GameObject hide2)
    {
        // Switch shows the tab's own list, and the two further calls hide the other lists.
        Button tab = Switch(parent, name, text, show, true);
        tab.onClick.AddPersistentListener(hide1, "SetActive", false);
        tab.onClick.AddPersistentListener(hide2, "SetActive", false);
    }

    private static void Laptop()
    {
        // One object carries the laptop, notification and history components.
        GameObject laptop = Make("Laptop", typeof(LaptopManager), typeof(NewItemNotification), typeof(HistoryManager));
        LaptopManager lm = laptop.GetComponent<LaptopManager>();
        NewItemNotification noti = laptop.GetComponent<NewItemNotification>();
        HistoryManager hm = laptop.GetComponent<HistoryManager>();
        GameObject canvas = Make("Canvas");
        // Each notice icon is made as a child of the button just created.
        noti.noticeIconGallery = Make(Button(canvas, "ButtonGallery", "Gallery", lm, "OnClickGalleryScreen").gameObject, "NoticeIcon", typeof(Image));
        noti.noticeIconHistory = Make(Button(canvas, "ButtonHistory", "History", lm, "OnClickHistoryScreen").gameObject, "NoticeIcon", typeof(Image));
        Button(canvas, "ButtonBack", "Back", lm, "BackToMain");

        GameObject gallery = lm.GalleryScrn = Make(canvas, "GalleryScrn", typeof(Image));
        Button(gallery, "ButtonClose", "Close", lm, "OnClickGalleryScreen");
        lm.CharacterScrn = Make(gallery, "CharacterScrn");
        lm.LocationScrn = Make(gallery, "LocationScrn");
        lm.EndingScrn = Make(gallery, "EndingScrn");
        // The character and location views are scroll views holding the thumbs. The ending view is
        // the thumbs object itself.
        GameObject characterView = Make(lm.CharacterScrn, "CharacterScrollView");
        GameObject locationView = Make(lm.LocationScrn, "LocationScrollView");
        lm.CharacterThumbs = Make(characterView, "CharacterThumbs").transform;
        lm.LocationThumbs = Make(locationView, "LocationThumbs").transform;
        lm.EndingThumbs = Make(lm.EndingScrn, "EndingThumbs").transform;
        GameObject endingView = lm.EndingThumbs.gameObject;
        // Each tab sits in its own screen: TabLocations shows locationView and hides the character
        // and ending views.
        Tab(lm.CharacterScrn, "TabCharacters", "Characters", characterView, locationView, endingView);
        Tab(lm.LocationScrn, "TabLocations", "Locations", locationView, characterView, endingView);
        Tab(lm.EndingScrn, "TabEndings", "Endings", endingView, characterView, locationView);
        Make(gallery, "CharacterDetail");
        Make(gallery, "LocationDetail");
        Make(gallery, "EndingDetail");

        lm.HistoryScrn = Make(canvas, "HistoryScrn", typeof(Image));
        hm.HistoryThumbs = Make(lm.HistoryScrn, "HistoryThumbs").transform;
        Button(lm.HistoryScrn, "ButtonClose", "Close", lm, "OnClickHistoryScreen");
        lm.StartSfxPlayer = Audio(null, "StartSfxPlayer", "sfx/start");
        lm.CancelSfxPlayer = Audio(null, "CancelSfxPlayer", "sfx/cancel");

        lm.ThumbFab = Prefab("Thumb", typeof(Image), typeof(Button));
        hm.HistoryThumbFab = Prefab("HistoryThumb", typeof(Image), typeof(Button));
        noti.NoticeIconFab = Prefab("NoticeIcon", typeof(Image));
        noti.NoticeIconFabHistory = Prefab("NoticeIconHistory", typeof(Image));
        lm.CharacterDescriptionFab = Prefab("Description", typeof(Text));
        lm.CharacterDescriptionLockedFab = Prefab("DescriptionLocked", typeof(Text));
        lm.CharacterDescriptionLockedFab.GetComponent<Text>().text = "Locked";

        GameObject character = lm.CharacterDetailFab = Prefab("CharacterPage", typeof(Image));
        // The path also makes the TitlePanel parent; the longer path below makes all four levels.
        Make(character, "TitlePanel/Thumb", typeof(RawImage));
        Label(character, "TitlePanel/Name", "");
        Make(character, "DescriptionPanel/Scroll View/Viewport/DescriptionContent");
        // The page's close button hides the page object itself.
        Switch(character, "ButtonClose", "Close", character, false);

        GameObject location = lm.LocationDetailFab = Prefab("LocationPage", typeof(Image));
        Make(location, "Thumb", typeof(RawImage));
        Label(location, "Title", "");
        Label(location, "Description", "");
        Switch(location, "ButtonClose", "Close", location, false);

        lm.EndingDetailFab = Prefab("EndingPage", typeof(RawImage), typeof(Button));
        // Clicking anywhere on the ending page hides it.
        lm.EndingDetailFab.GetComponent<Button>().onClick.AddPersistentListener(lm.EndingDetailFab, "SetActive", false);
    }

    private static void EndOfGame()
    {
        EndOfGameManger end = Make("EndOfGameManger", typeof(EndOfGameManger)).GetComponent<EndOfGameManger>();
        GameObject layer = Make("Canvas/Layer", typeof(RawImage), typeof(Button));
        end.layer = layer.GetComponent<RawImage>();
        layer.GetComponent<Button>().onClick.AddPersistentListener(end, "OnClickScreen");
        // Make("Canvas") finds the root Canvas already made with Layer, so the text goes under the
        // same canvas.
        end.endingText = Label(Make("Canvas"), "EndingText", "");
        // Index 0 is game_over and index 1 the_end.
        end.endOfGame_Image = new[] { Texture("ui/end_of_game/game_over"), Texture("ui/end_of_game/the_end") };
    }
}
