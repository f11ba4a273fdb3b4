/*
 * Tests of the briefcase menus, meaning the store, settings, and the laptop's gallery and history
 * screens. Each test seeds a save, reaches a screen by taps and checks texts, toggles and sprites,
 * and compares the UI against user.json reloaded through Saved. Kids lists a node's children by
 * name or by their Text; Offers reads the three ticket buttons' interactable flags in the order 1,
 * 5, 10; Buy taps an offer, checks the confirmation wording, confirms and checks the panel closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// A Transform enumerates its direct children only, in sibling order; with text set, each child
    /// must have a Text component or this throws.
    /// </summary>
    private static List<string> Kids(string path, bool text = false)
    {
        var list = new List<string>();
        foreach (Transform c in Obj(path).transform)
        {
            list.Add(text ? c.GetComponent<Text>().text : c.name);
        }
        return list;
    }

    private static bool[] Offers()
    {
        return new[] { Get<Button>("Buy1Ticket").interactable, Get<Button>("Buy5Tickets").interactable, Get<Button>("Buy10Tickets").interactable };
    }

    private static string Sprite(string path)
    {
        return Get<Image>(path).sprite.name;
    }

    private void Buy(string offer, string detail)
    {
        Play("tap " + offer);
        Assert.Equal(detail, Get<Text>("CoinConfirmPanel/Detail").text);
        Play("tap CoinConfirmPanel/ButtonConfirm");
        Assert.False(Shown("CoinConfirmPanel"));
    }

    [Fact]
    public void StoreSellsTicketsWhileCoinsSuffice()
    {
        // Worked prices: 675 coins buy 10 tickets for 400, leaving 275, below 400 so the 10-pack
        // disables; 1 ticket for 50 leaves 225; 5 tickets for 225 leave 0, disabling all. Tickets
        // end at 2 + 10 + 1 + 5 = 18.
        StartOnMap(d => { d.coinCount = 675; d.ticketCount = 2; });
        Play("tap BriefcaseButton", "tap ButtonStore");
        Assert.Equal("675", Get<Text>("Coins").text);
        Assert.Equal("2", Get<Text>("Tickets").text);
        Assert.Equal(new[] { true, true, true }, Offers());
        Buy("Buy10Tickets", "Spend 400 coins for 10 tickets?");
        Assert.Equal(new[] { true, true, false }, Offers());
        // A disabled offer's label is drawn at half alpha, compared to three decimal places.
        Assert.Equal(0.5f, Get<Text>("Buy10Tickets/Text").color.a, 3);
        Buy("Buy1Ticket", "Spend 50 coins for 1 ticket?");
        Assert.Equal(new[] { true, true, false }, Offers());
        Buy("Buy5Tickets", "Spend 225 coins for 5 tickets?");
        Assert.Equal(new[] { false, false, false }, Offers());
        Assert.Equal("0", Get<Text>("Coins").text);
        Assert.Equal("18", Get<Text>("Tickets").text);
        Assert.Equal(0, Saved.coinCount);
        Assert.Equal(18, Saved.ticketCount);
        // Tapping a disabled offer opens no confirmation panel.
        Play("tap Buy1Ticket");
        Assert.False(Shown("CoinConfirmPanel"));
        Play("tap ButtonBack");
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
    }

    [Fact]
    public void CoinPacksAddCoinsOnlyWhenPaid()
    {
        StartOnMap(d => d.coinCount = 30);
        // The store is left and reopened before the coin tab, so the checks below also cover
        // entering the store a second time.
        Play("tap BriefcaseButton", "tap ButtonStore", "tap ButtonBack", "tap BriefcaseButton", "tap ButtonStore", "tap TabCoins");
        string[] packs = { "100", "250", "500" };
        string[] prices = { "0.99", "1.99", "2.99" };
        // Each pack tap rewrites the same confirmation panel with that pack's price; only the last
        // one, the 500 pack, is confirmed next.
        for (int i = 0; i < 3; i++)
        {
            Play("tap Buy" + packs[i] + "Coins");
            Assert.Equal("Pay US$" + prices[i] + " for " + packs[i] + " coins?", Get<Text>("IapConfirmPanel/Detail").text);
        }
        Play("tap IapConfirmPanel/ButtonConfirm");
        Assert.False(Shown("IapConfirmPanel"));
        // Confirming without a paid purchase closes the panel but adds nothing, on screen or in
        // the save.
        Assert.Equal("30", Get<Text>("Coins").text);
        Assert.Equal(30, Saved.coinCount);
        // Each paid pack adds to the running total: 30 + 100 = 130, then 380, then 880.
        int coins = 30;
        foreach (string pack in packs)
        {
            coins += int.Parse(pack);
            Play("tap Buy" + pack + "Coins");
            // Called before each confirm, unlike the confirm above, so this purchase goes through
            // and credits the pack.
            UnityPurchasing.PayNextPurchase();
            Play("tap IapConfirmPanel/ButtonConfirm");
            Assert.Equal(coins.ToString(), Get<Text>("Coins").text);
            Assert.Equal(coins, Saved.coinCount);
        }
        // Restoring is refused on the default Linux platform; after Application.platform is set to
        // iPhone the restore starts and continues.
        Assert.Contains("FAIL. Not supported on this platform. Current = LinuxPlayer", Logged("tap ButtonRestore"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        string log = Logged("tap ButtonRestore");
        Assert.Contains("RestorePurchases started", log);
        Assert.Contains("RestorePurchases continuing: True", log);
    }

    private static bool On(string path)
    {
        return Get<Toggle>(path).isOn;
    }

    [Fact]
    public void SettingsPanelsTickTheSavedChoices()
    {
        StartOnMap(d => d.location = "TW");
        Play("tap BriefcaseButton", "tap ButtonSetting", "tap ButtonLocation");
        Assert.True(On("LocationList/TW"));
        Assert.False(On("LocationList/US"));
        // Cancel discards the unconfirmed US pick: reopening still ticks TW, and the save keeps
        // TW.
        Play("tap LocationList/US", "tap LocationPanel/Cancel");
        Assert.False(Shown("LocationPanel"));
        Play("tap ButtonLocation");
        Assert.True(On("LocationList/TW"));
        Assert.False(On("LocationList/US"));
        // Tapping ButtonLocation while its panel is open closes it, before the language panel
        // opens.
        Play("tap ButtonLocation", "tap ButtonLanguage");
        Assert.False(Shown("LocationPanel"));
        Assert.True(On("LanguageList/en_us"));
        Assert.False(On("LanguageList/zh_tw"));
        Play("tap LanguagePanel/Cancel", "tap ButtonSound", "set Volume 0.25");
        Assert.False(Shown("LanguagePanel"));
        // The volume slider writes straight into AudioListener.volume.
        Assert.Equal(0.25f, AudioListener.volume);
        Play("tap SoundPanel/Cancel", "tap ButtonReset");
        Assert.False(Shown("SoundPanel"));
        Play("tap ResetPanel/Cancel");
        Assert.False(Shown("ResetPanel"));
        // The privacy and credits buttons only log the URL they open.
        Assert.Contains("OpenURL: http://www.sollalio.io/privacy--unforgivable", Logged("tap ButtonPrivacy"));
        Assert.Contains("OpenURL: http://www.sollalio.io/unforgivable-credit", Logged("tap ButtonCredits"));
        Assert.Equal("TW", Saved.location);
        Play("tap ButtonBack");
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
    }

    [Fact]
    public void SettingsConfirmLanguageAndLocation()
    {
        StartOnMap();
        // Confirming without picking a different language leaves the panel open.
        Play("tap BriefcaseButton", "tap ButtonSetting", "tap ButtonLanguage", "tap LanguagePanel/ButtonConfirm");
        Assert.True(Shown("LanguagePanel"));
        Play("tap LanguageList/zh_tw", "tap LanguagePanel/ButtonConfirm");
        Assert.Equal("08-Setting", EngineHost.ActiveScene);
        Assert.False(Shown("LanguagePanel"));
        Assert.Equal("zh_tw", Saved.language);
        // After confirming, localized lookups come from the zh_tw table while the scene stays on
        // settings.
        Assert.Equal("花費 ", LocalizationManager.Instance.GetLocalizedValue("StoreManager_coinDetailPre"));
        Play("tap ButtonLanguage");
        Assert.True(On("LanguageList/zh_tw"));
        Play("tap LanguagePanel/Cancel", "tap ButtonLocation", "tap LocationPanel/Cancel");
        Assert.False(Shown("LocationPanel"));
        // Confirming a new location saves it and returns to the title after the wait.
        Play("tap ButtonLocation", "tap LocationList/US", "tap LocationPanel/ButtonConfirm", "wait 5");
        Assert.Equal("US", Saved.location);
        Assert.Equal("02-GameTitle", EngineHost.ActiveScene);
    }

    [Fact]
    public void SettingsResetAndTutorial()
    {
        StartOnMap(d =>
        {
            d.startCondition.AddRange(List("NY01", "NY02", "NY07"));
            d.select_effectObj.Add("NY01_help");
            d.ticketActive_mission.Add("NY02");
        });
        // Reset keeps only NY00 in startCondition, sets the story location to NYL, clears choices
        // and tickets, and returns to the title.
        Play("tap BriefcaseButton", "tap ButtonSetting", "tap ButtonReset", "tap ResetPanel/ButtonConfirm", "wait 5");
        Assert.Equal("02-GameTitle", EngineHost.ActiveScene);
        Assert.Equal(List("NY00"), Saved.startCondition);
        Assert.Equal("NYL", Saved.story_location);
        Assert.Empty(Saved.select_effectObj);
        Assert.Empty(Saved.ticketActive_mission);
        Play("tap Title", "tap BriefcaseButton", "tap ButtonSetting", "tap ButtonTutorial");
        Assert.Equal("Tutorial", EngineHost.ActiveScene);
        // The tutorial button opens the tutorial scene with NY00 as the current mission.
        Assert.Equal("NY00", MissionInfoCarrier.thisMissionId);
    }

    [Fact]
    public void GalleryUnlocksGainedCharacters()
    {
        StartOnMap(d =>
        {
            d.language = "zh_tw";
            // The empty entry sits between real ids; the gallery still lists five thumbnails in
            // alphabetical order and unlocks only characters with a gained id.
            d.gainedItem_character.AddRange(List("naomi_oshiro_02", "", "danny_lin_01"));
            d.newItem_character.Add("naomi_oshiro_02");
        });
        Play("tap BriefcaseButton", "tap ButtonLaptop");
        Assert.True(Shown("ButtonGallery/NoticeIcon"));
        Assert.False(Shown("ButtonHistory/NoticeIcon"));
        Play("tap ButtonGallery");
        Assert.Equal(List("danny_lin", "lin_kaishi", "lu_tawei", "mrs_oshiro", "naomi_oshiro"), Kids("CharacterThumbs"));
        Assert.Equal("button_laptop_naomi_oshiro", Sprite("CharacterThumbs/naomi_oshiro"));
        Assert.Equal("button_laptop_locked", Sprite("CharacterThumbs/lu_tawei"));
        // Notice icons are cloned onto thumbnails of new items only; opening the detail clears
        // newItem_character and both icons.
        Assert.True(Shown("naomi_oshiro/NoticeIcon(Clone)"));
        Assert.False(Shown("danny_lin/NoticeIcon(Clone)"));
        // Tapping a locked thumbnail opens no detail.
        Play("tap CharacterThumbs/lu_tawei", "tap CharacterThumbs/naomi_oshiro");
        Assert.False(Shown("CharacterDetail/lu_tawei"));
        Assert.Equal("大城直美\nNaomi Oshiro", Get<Text>("naomi_oshiro/TitlePanel/Name").text);
        Assert.Equal("button_laptop_naomi_oshiro", Get<RawImage>("naomi_oshiro/TitlePanel/Thumb").texture.name);
        // A character's description lines unlock one by one: having only the _02 id leaves the
        // first and third lines locked.
        Assert.Equal(List("Locked", "直美養了一隻灰貓。", "Locked"), Kids("naomi_oshiro/DescriptionPanel/Scroll View/Viewport/DescriptionContent", true));
        Assert.False(Shown("naomi_oshiro/NoticeIcon(Clone)"));
        Assert.Empty(DataManager.Instance.userdata.newItem_character);
        Assert.False(Shown("ButtonGallery/NoticeIcon"));
        Play("tap naomi_oshiro/ButtonClose", "tap CharacterThumbs/danny_lin");
        Assert.False(Shown("CharacterDetail/naomi_oshiro"));
        Assert.Equal(List("丹尼在台北長大。", "Locked"), Kids("danny_lin/DescriptionPanel/Scroll View/Viewport/DescriptionContent", true));
    }

    [Fact]
    public void LaptopListsLocationsEndingsAndHistory()
    {
        StartOnMap(d =>
        {
            d.gained_Location.Add("NYL01");
            d.newItem_location.Add("NYL01");
            d.gainedItem_ending.Add("ending_01");
            d.newItem_ending.Add("ending_01");
            d.gainedItem_history.AddRange(List("history_01", "history_02"));
            d.newItem_history.Add("history_02");
        });
        Play("tap BriefcaseButton", "tap ButtonLaptop", "tap ButtonGallery", "tap TabLocations");
        // Nine location thumbnails, one per loaded location; only the gained NYL01 shows its own
        // sprite.
        Assert.Equal(9, Kids("LocationThumbs").Count);
        Assert.Equal("button_location_NYL01", Sprite("LocationThumbs/NYL01"));
        Assert.Equal("button_laptop_locked", Sprite("LocationThumbs/NYL00"));
        Play("tap LocationThumbs/NYL00", "tap LocationThumbs/NYL01");
        Assert.False(Shown("LocationDetail/NYL00"));
        Assert.Equal("自由女神像\nStatue of Liberty", Get<Text>("LocationDetail/NYL01/Title").text);
        Assert.Equal("An island in the harbour.", Get<Text>("LocationDetail/NYL01/Description").text);
        Assert.False(Shown("NYL01/NoticeIcon(Clone)"));
        // The gallery notice stays while ending_01 is still new; opening that ending empties both
        // new lists and removes it.
        Assert.True(Shown("ButtonGallery/NoticeIcon"));
        Play("tap TabEndings");
        Assert.Equal(List("ending_01", "ending_02", "ending_03"), Kids("EndingThumbs"));
        Assert.Equal("button_ending_01", Sprite("EndingThumbs/ending_01"));
        Assert.Equal("button_laptop_locked", Sprite("EndingThumbs/ending_02"));
        Assert.True(Shown("ending_01/NoticeIcon(Clone)"));
        Play("tap EndingThumbs/ending_01");
        Assert.Equal("ending_01", Get<RawImage>("EndingDetail/ending_01").texture.name);
        Assert.False(Shown("ending_01/NoticeIcon(Clone)"));
        Assert.False(Shown("ButtonGallery/NoticeIcon"));
        Assert.Empty(DataManager.Instance.userdata.newItem_location);
        Assert.Empty(DataManager.Instance.userdata.newItem_ending);
        Play("tap GalleryScrn/ButtonClose", "tap ButtonHistory");
        // Only history_02, the one in newItem_history, gets a notice icon, and opening it clears
        // the list and the button's notice.
        Assert.Equal(List("history_01", "history_02"), Kids("HistoryThumbs"));
        Assert.False(Shown("history_01/NoticeIconHistory(Clone)"));
        Assert.True(Shown("history_02/NoticeIconHistory(Clone)"));
        Assert.True(Shown("ButtonHistory/NoticeIcon"));
        Play("tap HistoryThumbs/history_02");
        Assert.False(Shown("history_02/NoticeIconHistory(Clone)"));
        Assert.False(Shown("ButtonHistory/NoticeIcon"));
        Assert.Empty(DataManager.Instance.userdata.newItem_history);
        Play("tap ButtonBack");
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
    }
}
