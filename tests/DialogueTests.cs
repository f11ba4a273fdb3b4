/*
 * Tests that play missions from the map through the dialogue scene. They check each line's text,
 * speaker, portrait, background and sounds, the question options and their replies, items and
 * rewards that are granted only once, and endings that roll story progress back. U is the live
 * user data and Saved is the stored copy. Items picked up during a mission show in U at once,
 * while coins and tickets reach Saved only after MissionEndScrn is tapped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogueTests : GameTest
{
    /// <summary>
    /// Live DataManager user data; tests compare it with Saved to tell in-mission changes from
    /// stored ones.
    /// </summary>
    private static UserData U
    {
        get { return DataManager.Instance.userdata; }
    }

    private static string Txt(string box)
    {
        return Get<Text>(box + "/Text").text;
    }

    private static string Tex(string path)
    {
        return Get<RawImage>(path).texture.name;
    }

    [Fact]
    public void NY01LinesShowTheirPartsAndOptionsPlayReplies()
    {
        StartOnMap();
        Play("goto NY01", "tap NY01", "tap ButtonConversation", "wait 3");
        AudioSource sfx = Get<AudioSource>("SfxPlayer");
        Assert.Equal("You must be Danny's friend.", Txt("dialogue"));
        Assert.Equal("Naomi Oshiro", Get<Text>("CharName/Name").text);
        Assert.True(Get<Image>("CharName").enabled);
        Assert.Equal("naomi_oshiro_calm", Tex("CharacterImage"));
        Assert.Equal("background_NYL01_01", Tex("DialogueScrn"));
        Assert.Equal("NY01001", Get<AudioSource>("VoicePlayer").clip.name);
        Assert.True(sfx.loop && sfx.isPlaying);
        Assert.Equal("rain", sfx.clip.name);
        Assert.False(Shown("YellowFilter"));
        // The tap hint blinks. Sampling its alpha every quarter second over one second must catch
        // both exactly 0 and exactly 1.
        var alpha = new List<float>();
        for (int i = 0; i < 4; i++)
        {
            Play("wait 0.25");
            alpha.Add(Get<Image>("dialogue/Hint").color.a);
        }
        Assert.Contains(0f, alpha);
        Assert.Contains(1f, alpha);

        // The second line turns the yellow filter on; the third turns it off and swaps the looping
        // rain for a one-shot door sound with the next voice clip.
        Play("tap dialogue");
        Assert.Equal("The rain never stops here.", Txt("dialogue"));
        Assert.True(Shown("YellowFilter"));
        Assert.Equal("background_NYL01_01", Tex("DialogueScrn"));
        EngineHost.Tap("dialogue");
        Assert.False(Shown("YellowFilter"));
        Assert.True(sfx.isPlaying);
        Assert.False(sfx.loop);
        Assert.Equal("door", sfx.clip.name);
        Assert.Equal("NY01003", Get<AudioSource>("VoicePlayer").clip.name);
        // A frame runs after the question tap before the options are read. Options are named by
        // their index, so tapping "0" picks "Yes, of course.", which stops the sound effect and
        // records NY01_help, and its reply appears after one second.
        EngineHost.RunFrame();
        EngineHost.Tap("question");
        EngineHost.RunFrame();
        Assert.Equal("Yes, of course.", Txt("Selection2(Clone)/0"));
        Assert.Equal("Not now.", Txt("Selection2(Clone)/1"));
        Assert.DoesNotContain("NY01_help", U.select_effectObj);
        EngineHost.Tap("0");
        Assert.False(sfx.isPlaying);
        Play("wait 1");
        Assert.Equal("Thank you.", Txt("answer"));
        Assert.Contains("NY01_help", U.select_effectObj);
        // A narration reply: the name box is disabled and the portrait alpha is 0. The item is
        // added to gainedItem_item at once, but its screen opens only from the item button.
        Play("tap answer");
        Assert.Equal("She hands you a torn photograph.", Txt("answer"));
        Assert.False(Get<Image>("CharName").enabled);
        Assert.Equal(0f, Get<RawImage>("CharacterImage").color.a);
        Assert.Equal("background_NYL01_02", Tex("DialogueScrn"));
        Assert.Contains("item002", U.gainedItem_item);
        Assert.False(Shown("ItemScrn"));
        Play("tap ButtonShowItem(Clone)");
        Assert.Equal("A torn photograph.", Get<Text>("ItemScrn/Description").text);
        Assert.False(Shown("ButtonShowItem(Clone)"));
        Play("tap ItemScrn/ButtonClose", "tap answer");
        Assert.Equal("Naomi walks away into the rain.", Txt("dialogue"));
        Assert.Contains("history_01", U.gainedItem_history);
        Assert.Contains("naomi_oshiro_01", U.gainedItem_character);
        Assert.False(Shown("ButtonShowItem(Clone)"));
        Assert.False(Shown("MissionEndScrn"));
        // The end screen opens only on the tap after the last line.
        Play("tap dialogue");
        Assert.True(Shown("MissionEndScrn"));
    }

    [Fact]
    public void NY02SecondQuestionRepliesStartAtTheirFirst()
    {
        StartOnMap(d => d.startCondition.Add("NY01"));
        Play("goto NY02", "tap NY02", "tap ButtonConversation", "tap question", "tap 0", "tap answer");
        Assert.Equal("Fine, come in.", Txt("answer"));
        EngineHost.Tap("answer");
        EngineHost.RunFrame();
        EngineHost.Tap("question");
        EngineHost.RunFrame();
        EngineHost.Tap("0");
        AudioSource sfx = Get<AudioSource>("SfxPlayer");
        Assert.True(sfx.loop && sfx.isPlaying);
        Assert.Equal("rain", sfx.clip.name);
        Play("wait 1");
        Assert.Equal("Good choice.", Txt("answer"));
        Play("tap answer");
        Assert.Equal("The tea is ready.", Txt("answer"));
        Play("tap answer");
        Assert.Equal("You leave the house.", Txt("dialogue"));
    }

    [Fact]
    public void FirstCompletionCountsRewardsThenSavesAndOpensNote()
    {
        StartOnMap(d =>
        {
            d.startCondition.Add("NY01");
            d.coinCount = 5;
            d.ticketCount = 2;
        });
        Play("goto NY02", "tap NY02", "tap ButtonConversation", "tap question", "tap 2");
        Assert.Equal("Tea or coffee?", Txt("question"));
        Play("tap question", "tap 1", "tap answer");
        Assert.Contains("mrs_oshiro_01", U.gainedItem_character);
        Assert.False(Shown("ButtonShowItem(Clone)"));
        EngineHost.Tap("dialogue");
        Assert.False(Get<Button>("MissionEndScrn").interactable);
        Play("wait 0.5");
        Assert.StartsWith("5 + ", Get<Text>("MissionEndScrn/Coins").text);
        Assert.NotEqual("5 + 20", Get<Text>("MissionEndScrn/Coins").text);
        EngineHost.Settle();
        Assert.True(Get<Button>("MissionEndScrn").interactable);
        Assert.Equal("5 + 20", Get<Text>("MissionEndScrn/Coins").text);
        Assert.Equal("2 + 1", Get<Text>("MissionEndScrn/Tickets").text);
        Assert.Equal(5, Saved.coinCount);
        Play("tap MissionEndScrn");
        UserData s = Saved;
        Assert.Equal(25, s.coinCount);
        Assert.Equal(3, s.ticketCount);
        Assert.Equal(List("NY00", "NY01", "NY02"), s.startCondition);
        Assert.Equal(List("NY02"), s.gained_Reward);
        Assert.Equal(List("NYL02"), s.gained_Location);
        Assert.Equal(List("NYL02"), s.newItem_location);
        Assert.Equal("05-Note", EngineHost.ActiveScene);
    }

    [Fact]
    public void ReplayGivesNoRewardAndNoItemButton()
    {
        StartOnMap(d =>
        {
            d.gained_Reward.Add("NY01");
            d.gainedItem_item.Add("item002");
            d.coinCount = 5;
            d.ticketCount = 2;
        });
        Play("goto NY01", "tap NY01", "tap ButtonConversation", "tap dialogue", "tap dialogue", "tap question", "tap 0", "tap answer");
        Assert.Equal("She hands you a torn photograph.", Txt("answer"));
        Assert.False(Shown("ButtonShowItem(Clone)"));
        Play("tap answer", "tap dialogue");
        Assert.Equal("5 + 0", Get<Text>("MissionEndScrn/Coins").text);
        Assert.Equal("2 + 0", Get<Text>("MissionEndScrn/Tickets").text);
        Play("tap MissionEndScrn");
        Assert.Equal(5, Saved.coinCount);
        Assert.Equal(List("NY01"), Saved.gained_Reward);
    }

    [Fact]
    public void NY07NormalEndMovesStoryToTaipei()
    {
        StartOnMap(d => d.startCondition.AddRange(List("NY01", "NY02")));
        Play("goto NY07", "tap NY07", "tap ButtonConversation", "tap dialogue", "tap question", "tap 0", "tap answer", "tap MissionEndScrn");
        Assert.Equal("05-Note", EngineHost.ActiveScene);
        Assert.Equal(List("NY00", "NY01", "NY02", "NY07"), Saved.startCondition);
        Assert.Equal("TPL", Saved.story_location);
        Assert.Equal(List("NYL03"), Saved.gained_Location);
    }

    [Fact]
    public void NY07ReplyRestartCutsProgressToGameOver()
    {
        StartOnMap(d =>
        {
            d.startCondition.AddRange(List("NY01", "NY02"));
            d.select_effectObj.AddRange(List("NY01_help", "NY02_tea"));
        });
        Play("goto NY07", "tap NY07", "tap ButtonConversation", "tap dialogue", "tap question", "tap 1");
        Assert.Equal("ending_01", Tex("EndingImage"));
        Assert.Contains("ending_01", U.gainedItem_ending);
        Play("tap answer", "tap answer");
        Assert.Equal("game_over", Tex("MissionEndScrn"));
        Play("tap MissionEndScrn");
        Assert.Equal("EndOfGame", EngineHost.ActiveScene);
        Assert.Equal(List("NY00", "NY01"), Saved.startCondition);
        Assert.Equal(List("NY01_help"), Saved.select_effectObj);
        Assert.Equal("game_over", Tex("Layer"));
        Assert.StartsWith("Danny’s been killed", Get<Text>("EndingText").text);
        Play("tap Layer");
        Assert.Equal("02-GameTitle", EngineHost.ActiveScene);
    }

    [Fact]
    public void CP01IsBlackAndItsLineRestartEndsTheGame()
    {
        StartOnMap(d =>
        {
            d.startCondition.Add("NY01");
            d.select_effectObj.Add("NY01_help");
        });
        Play("goto CP01", "tap CP01", "tap ButtonConversation");
        Assert.Equal(Color.black, Get<RawImage>("DialogueScrn").color);
        Play("tap dialogue", "tap dialogue", "tap dialogue");
        Assert.Equal("game_over", Tex("MissionEndScrn"));
        Play("tap MissionEndScrn");
        Assert.Equal("EndOfGame", EngineHost.ActiveScene);
        Assert.Equal(List("NY00"), Saved.startCondition);
        Assert.Empty(Saved.select_effectObj);
        Assert.Equal(List("ending_01"), Saved.gainedItem_ending);
    }

    [Fact]
    public void TP12RollsBackBeforeTP01AndShowsTheEnd()
    {
        StartOnMap(d =>
        {
            d.startCondition.AddRange(List("NY01", "NY02", "NY07", "TP01", "TP11"));
            d.select_effectObj.Add("TP11_choosing_duty");
            d.ticketActive_mission.Add("TP12");
            d.story_location = "TPL";
        });
        Play("tap Characters/TP12", "tap ButtonConversation", "tap dialogue", "tap dialogue", "tap dialogue");
        Assert.Equal("the_end", Tex("MissionEndScrn"));
        Play("tap MissionEndScrn");
        Assert.Equal("EndOfGame", EngineHost.ActiveScene);
        Assert.Equal(List("NY00", "NY01", "NY02", "NY07"), Saved.startCondition);
        Assert.Empty(Saved.select_effectObj);
        Assert.Equal("the_end", Tex("Layer"));
        Assert.StartsWith("Congrats", Get<Text>("EndingText").text);
    }

    [Fact]
    public void EndOfGameTextFollowsLanguageAndUnknownTypeLeavesScene()
    {
        Start(d => d.language = "zh_tw");
        MissionInfoCarrier.endOfGameType = "the_end";
        Play("load EndOfGame");
        Assert.StartsWith("恭喜", Get<Text>("EndingText").text);
        U.language = "ja_jp";
        MissionInfoCarrier.endOfGameType = "game_over";
        Play("load EndOfGame");
        Assert.StartsWith("Danny’s", Get<Text>("EndingText").text);
        MissionInfoCarrier.endOfGameType = "lost";
        Play("load EndOfGame");
        Assert.Equal("", Get<Text>("EndingText").text);
        Assert.Null(Get<RawImage>("Layer").texture);
    }
}
