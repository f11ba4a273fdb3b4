/*
 * Tests of the game's opening: the splash scene and character loading, the tutorial from the title
 * to the map, a tutorial replay in Chinese, and background music across scenes. Each test seeds
 * the user data, scripts input with Play commands such as "load", "wait", "tap" and "goto", and
 * then asserts on the active scene, on texts, textures and audio clips, and on the Saved user
 * data. The Text, Clip and Music helpers read a text, an audio clip name and the current music
 * source.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BeginningTests : GameTest
{
    private static string Text(string path)
    {
        return Get<Text>(path).text;
    }

    /// <summary>
    /// The AudioSource must have a clip assigned, because reading .name on a null clip throws.
    /// </summary>
    private static string Clip(string path)
    {
        return Get<AudioSource>(path).clip.name;
    }

    /// <summary>
    /// Read from the MusicManager singleton on each call, so it always gives the source currently
    /// in use.
    /// </summary>
    private static AudioSource Music
    {
        get { return MusicManager.Instance.currentMusic; }
    }

    [Fact]
    public void SplashSortsCharsAndReopensWithOneMusicManager()
    {
        // Both expected id lists are alphabetical, and the gallery list leaves out
        // greg_washington. Reloading 00-Splash must leave exactly one object tagged MusicManager,
        // and the same Instance must survive the move to 02-GameTitle. The run ends with 30 coins,
        // the amount the tutorial test below starts from.
        Start();
        Assert.Equal(List("danny_lin", "greg_washington", "lin_kaishi", "lu_tawei", "mrs_oshiro", "naomi_oshiro"),
            CharacterLoader.characterInfo.character.Select(x => x.character_id).ToList());
        Assert.Equal(List("danny_lin", "lin_kaishi", "lu_tawei", "mrs_oshiro", "naomi_oshiro"),
            CharacterLoader.characterInGallery.character.Select(x => x.character_id).ToList());
        MusicManager first = MusicManager.Instance;

        Play("load 00-Splash");
        Assert.Equal("00-Splash", EngineHost.ActiveScene);
        Assert.Equal("intro", Get<RawImage>("Canvas/StreamVideo").texture.name);
        Assert.Single(GameObject.FindGameObjectsWithTag("MusicManager"));
        Play("wait 2");
        Assert.Equal("02-GameTitle", EngineHost.ActiveScene);
        Assert.Same(first, MusicManager.Instance);
        Assert.Equal(30, Saved.coinCount);
    }

    [Fact]
    public void NoServiceKeepsSplashWithVideoAndReadsLocalCharacters()
    {
        // A character.json file is written under streamingAssets/local before startup and deleted
        // in finally so that later tests never read it. The test expects 00-Splash to stay open
        // after the waits, the log to name the default service's character path, and the
        // characters to come from the local file's single entry.
        string local = Path.Combine(Application.streamingAssetsPath, "local", "character.json");
        Directory.CreateDirectory(Path.GetDirectoryName(local));
        File.WriteAllText(local, "{\"character\":[{\"character_id\":\"local_only\"}]}");
        try
        {
            string log = Logged(() =>
            {
                Game.Start();
                Environment.SetEnvironmentVariable("CONTENT_SERVER", "http://127.0.0.1:1/");
                EngineHost.Settle(5);
                Play("wait 5");
            });
            Assert.Equal("00-Splash", EngineHost.ActiveScene);
            Assert.Contains(": https://content-service.example/character", log);
            Assert.Equal(List("local_only"), CharacterLoader.characterInfo.character.Select(x => x.character_id).ToList());
        }
        finally
        {
            File.Delete(local);
        }
    }

    [Fact]
    public void FreshTutorialThenSecondStartOpensMap()
    {
        // A fresh run traced through: the end screen shows "30 + 30" coins and "0 + 1" tickets,
        // and after the tap the saved totals are 60 coins and 1 ticket, with NY00 recorded as
        // started and rewarded.
        Start();
        Play("tap Title");
        Assert.Equal("Tutorial", EngineHost.ActiveScene);
        Assert.Equal("NY00", MissionInfoCarrier.thisMissionId);
        Assert.False(Shown("LoadingScrn"));
        Assert.Equal("Welcome to New York. I'm Danny.", Text("ContentDialogue/Text"));
        Assert.Equal("Danny Lin", Text("CharName/Text"));
        Assert.Equal("danny_lin_smile", Get<RawImage>("CharacterImage").texture.name);
        Assert.Equal("background_NYL00_01", Get<RawImage>("DialogueScrn").texture.name);
        Assert.Equal("NY00001", Clip("VoicePlayer"));
        Assert.Equal("street", Clip("SfxPlayer"));
        Assert.True(Get<AudioSource>("SfxPlayer").loop);

        // A narration line: the name box image is disabled and no item button has appeared yet.
        Play("tap ContentDialogue");
        Assert.Equal("A cold wind sweeps down the street.", Text("ContentDialogue/Text"));
        Assert.False(Get<Image>("CharName").enabled);
        Assert.Equal("NY00002", Clip("VoicePlayer"));
        Assert.False(Shown("ButtonShowItem(Clone)"));

        // The third line grants danny_lin_01, which is listed as both gained and new. Its item
        // button shows once and is hidden after the item screen opens.
        Play("tap ContentDialogue");
        Assert.True(Get<Image>("CharName").enabled);
        Assert.Equal("danny_lin_worried", Get<RawImage>("CharacterImage").texture.name);
        Assert.Equal("NY00003", Clip("VoicePlayer"));
        Assert.Equal("door", Clip("SfxPlayer"));
        UserData user = DataManager.Instance.userdata;
        Assert.Equal(List("danny_lin_01"), user.gainedItem_character);
        Assert.Equal(List("danny_lin_01"), user.newItem_character);

        Play("tap ButtonShowItem(Clone)");
        Assert.Equal("An old brass key.", Text("ItemScrn/Description"));
        Assert.False(Shown("ButtonShowItem(Clone)"));

        Play("tap ContentDialogue", "tap ContentDialogue");
        Assert.Equal("Find Naomi at the Statue of Liberty.", Text("ContentDialogue/Text"));
        Assert.Equal("30 + 30", Text("MissionEndScrn/Coins"));
        Assert.Equal("0 + 1", Text("MissionEndScrn/Tickets"));
        Play("tap MissionEndScrn");
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
        Assert.Equal(60, Saved.coinCount);
        Assert.Equal(1, Saved.ticketCount);
        Assert.True(Saved.tutorialFinished);
        Assert.Equal(List("NY00"), Saved.startCondition);
        Assert.Equal(List("NY00"), Saved.gained_Reward);
        Assert.Equal(List("danny_lin_01"), Saved.newItem_character);

        // A second start after the save: with the tutorial marked finished, the same Title tap
        // opens 03-MainMap, and coins stay at 60.
        Game.Start();
        EngineHost.Settle(5);
        Play("tap Title");
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
        Assert.Equal(60, Saved.coinCount);
    }

    [Fact]
    public void TutorialReplayInChineseGivesNoReward()
    {
        // The seed marks NY01 as started and rewarded but not NY00. The first run therefore pays
        // 30 coins (100 → 130), and NY00 is placed ahead of NY01 in both lists. The replay shows
        // "130 + 0" and leaves the coins and gained_Reward unchanged.
        Start(d =>
        {
            d.language = "zh_tw";
            d.coinCount = 100;
            d.startCondition = List("NY01");
            d.gained_Reward.Add("NY01");
            d.gainedItem_item.Add("item001");
        });
        Play("tap ButtonTutorial");
        Assert.Equal("Tutorial", EngineHost.ActiveScene);
        Assert.Equal("NY00", MissionInfoCarrier.thisMissionId);
        Assert.Equal("歡迎來到紐約，我是丹尼。", Text("ContentDialogue/Text"));
        Assert.Equal("林丹尼", Text("CharName/Text"));

        // Unlike the fresh run, no item button is expected on the third line; this seed already
        // holds item001.
        Play("tap ContentDialogue", "tap ContentDialogue");
        Assert.False(Shown("ButtonShowItem(Clone)"));
        Play("tap ContentDialogue", "tap ContentDialogue");
        Assert.Equal("100 + 30", Text("MissionEndScrn/Coins"));
        Play("tap MissionEndScrn");
        Assert.Equal(130, Saved.coinCount);
        Assert.Equal(List("NY00", "NY01"), Saved.startCondition);
        Assert.Equal(List("NY00", "NY01"), Saved.gained_Reward);

        Play("load 02-GameTitle", "tap ButtonTutorial", "tap ContentDialogue", "tap ContentDialogue",
            "tap ContentDialogue", "tap ContentDialogue");
        Assert.Equal("130 + 0", Text("MissionEndScrn/Coins"));
        Play("tap MissionEndScrn");
        Assert.Equal(130, Saved.coinCount);
        Assert.Equal(List("NY00", "NY01"), Saved.gained_Reward);
    }

    [Fact]
    public void MusicFollowsScenes()
    {
        // On the title BGM06 is loaded but stopped until Title is tapped. Dialogue keeps BGM06,
        // and after five seconds its volume has dropped to about 0.145. Back on the map it returns
        // to about 0.755, and NY02 switches the clip to BGM02.
        Start(d => d.startCondition.Add("NY01"));
        Assert.Equal("BGM06", Music.clip.name);
        Assert.False(Music.isPlaying);

        Play("tap Title");
        Assert.True(Music.isPlaying);
        Assert.Equal("BGM06", Music.clip.name);

        Play("goto Characters/SQ01", "tap Characters/SQ01");
        Assert.Equal("04-Dialogue", EngineHost.ActiveScene);
        Assert.DoesNotContain("LoadingScrn", Screen);
        Assert.Equal("BGM06", Music.clip.name);
        Assert.True(Music.isPlaying);
        Play("wait 5");
        Assert.InRange(Music.volume, 0.14f, 0.15f);

        Play("tap ButtonBack", "wait 4");
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
        Assert.InRange(Music.volume, 0.75f, 0.76f);

        Play("goto Characters/NY02", "tap Characters/NY02");
        Assert.Equal("BGM02", Music.clip.name);
        Assert.True(Music.isPlaying);
    }
}
