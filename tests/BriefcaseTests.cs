/*
 * Tests of the main map's briefcase menu: opening and closing it and its buttons leading to other
 * scenes, the laptop notice badge, and the ticket screen. The ticket tests check which missions
 * are offered, their labels, how options are disabled without tickets, and how spending a ticket
 * moves the camera. Further tests cover flying between the two cities and turning walked steps
 * into coins. Options reads the ticket list in order, and Cam with Above checks where the camera
 * ends up after a ticket is used.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BriefcaseTests : GameTest
{
    /// <summary>
    /// Six started missions that form the base for the Taipei-side ticket tests. What follows TP11
    /// depends on which TP11 choice is in select_effectObj.
    /// </summary>
    private static readonly string[] Story = { "NY00", "NY01", "NY02", "NY07", "TP01", "TP11" };

    private static Vector3 Cam
    {
        get { return Obj("Main Camera").transform.localPosition; }
    }

    /// <summary>
    /// The expected camera point sits at height 36 and 5 units back on z from the marker: a marker
    /// at (10, 0, 20) gives (10, 36, 15). Assert.Equal compares through Vector3.Equals, which is
    /// exact, so the camera must land exactly on this point, not merely within the == tolerance.
    /// </summary>
    private static Vector3 Above(string marker)
    {
        Vector3 m = Obj("Characters/" + marker).transform.position;
        return new Vector3(m.x, 36, m.z - 5);
    }

    private static string Label(string id)
    {
        return Get<Text>("TicketContainer/" + id + "/Text").text;
    }

    private static string[] Options()
    {
        // Child names in sibling order, so the assertions check both which options exist and their
        // order.
        return Obj("TicketContainer").transform.Cast<Transform>().Select(x => x.name).ToArray();
    }

    private void OpenTickets()
    {
        Play("tap BriefcaseButton", "tap ButtonTicket");
    }

    [Fact]
    public void BriefcaseOpensClosesAndLeadsToEachMenu()
    {
        StartOnMap();
        Assert.True(Shown("BriefcaseOff"));
        Assert.False(Shown("BriefcaseOn") || Shown("ButtonContainer") || Shown("TicketScrn") || Shown("StepCounterPanel"));
        Play("tap BriefcaseButton");
        Assert.True(Shown("BriefcaseOn") && Shown("ButtonContainer/ButtonNote"));
        Assert.False(Get<Image>("BriefcaseButton").enabled);
        Play("tap BriefcaseButton");
        Assert.False(Shown("BriefcaseOn") || Shown("ButtonContainer"));
        Assert.True(Get<Image>("BriefcaseButton").enabled);
        Play("tap BriefcaseButton", "tap ButtonTicket");
        Assert.True(Shown("TicketScrn"));
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
        foreach (string s in new[] { "Note:05-Note", "Store:06-Store", "Item:07-Item", "Setting:08-Setting", "Laptop:09-Laptop" })
        {
            string[] p = s.Split(':');
            Play("load 03-MainMap", "tap BriefcaseButton", "tap Button" + p[0]);
            Assert.Equal(p[1], EngineHost.ActiveScene);
        }
    }

    [Fact]
    public void LaptopBadgeShowsWhileAnyNewItemWaits()
    {
        // A new entry in newItem_item alone gives no badge, while a new entry in any one of the
        // other four lists does. The seed lambda reads the loop variable i, so it picks list i
        // only if StartOnMap runs the lambda before the loop moves on.
        StartOnMap(d => d.newItem_item.Add("item001"));
        Play("tap BriefcaseButton");
        Assert.False(Shown("ButtonLaptop/NoticeIcon"));
        for (int i = 0; i < 4; i++)
        {
            StartOnMap(d => new[] { d.newItem_character, d.newItem_location, d.newItem_ending, d.newItem_history }[i].Add("x_01"));
            Play("tap BriefcaseButton");
            Assert.True(Shown("ButtonLaptop/NoticeIcon"), "list " + i);
        }
    }

    [Fact]
    public void TicketScreenListsNextMissionsNewestFirst()
    {
        // With NY01 and NY02 started and SQ01 already ticketed, the options are NY07, SQ01 and
        // SQ02, and a ticketed mission is labelled "(used)". In the Taipei story the next option
        // depends on the TP11 choice: TP13 with choosing_love, TP12 without it.
        StartOnMap(d =>
        {
            d.startCondition.AddRange(new[] { "NY01", "NY02" });
            d.ticketActive_mission.Add("SQ01");
            d.ticketCount = 3;
        });
        OpenTickets();
        Assert.Equal("Tickets: 3", Get<Text>("TicketCount").text);
        Assert.Equal(new[] { "NY07", "SQ01", "SQ02" }, Options());
        Assert.Equal("Go to Coney Island", Label("NY07"));
        Assert.Equal("Go to Bronx Zoo (used)", Label("SQ01"));
        Assert.False(Shown("TicketConfirm") || Shown("TicketZeroWarning"));

        StartOnMap(d =>
        {
            d.startCondition = List(Story);
            d.select_effectObj.Add("TP11_choosing_love");
            d.language = "zh_tw";
        });
        OpenTickets();
        Assert.Equal(new[] { "TP13", "SQ01", "SQ02" }, Options());
        Assert.Equal("前往 淡水", Label("TP13"));
        StartOnMap(d => d.startCondition = List(Story));
        OpenTickets();
        Assert.Equal(new[] { "TP12", "SQ01", "SQ02" }, Options());
    }

    [Fact]
    public void NoTicketDisablesUnusedOptionsAndUsedOneMovesCameraFree()
    {
        // With zero tickets the warning shows and an unused option such as NY07 cannot be chosen,
        // but the used SQ01 stays selectable. Right after the tap, the camera is already over
        // SQ01, the screens are closed and no ticket is spent.
        StartOnMap(d =>
        {
            d.startCondition.AddRange(new[] { "NY01", "NY02" });
            d.ticketActive_mission.Add("SQ01");
        });
        OpenTickets();
        Assert.True(Shown("TicketZeroWarning"));
        Assert.Equal("Tickets: 0", Get<Text>("TicketCount").text);
        Assert.False(Get<Toggle>("TicketContainer/NY07").interactable);
        Assert.True(Get<Toggle>("TicketContainer/SQ01").interactable);
        Play("tap TicketContainer/NY07");
        Assert.False(Shown("TicketConfirm"));
        EngineHost.Tap("TicketContainer/SQ01");
        Assert.Equal(Above("SQ01"), Cam);
        Assert.False(Shown("TicketConfirm") || Shown("TicketScrn"));
        Assert.Equal(0, DataManager.Instance.userdata.ticketCount);
    }

    [Fact]
    public void ConfirmSpendsTicketSavesAndFliesToTheMarker()
    {
        // ButtonNo clears the toggle and leaves both the ticket count and the active list
        // untouched. ButtonYes spends one ticket (2 → 1), records TP01, moves the story to TPL and
        // shows the loading screen; the camera reaches the marker only after the wait. A second
        // purchase spends the last ticket, after which a used mission (TP01) still works for free.
        StartOnMap(d =>
        {
            d.startCondition.AddRange(new[] { "NY01", "NY02", "NY07" });
            d.ticketCount = 2;
        });
        OpenTickets();
        Play("tap TicketContainer/TP01");
        Assert.True(Shown("TicketConfirm"));
        Play("tap ButtonNo");
        Assert.False(Shown("TicketConfirm"));
        Assert.False(Get<Toggle>("TicketContainer/TP01").isOn);
        Assert.Equal(2, DataManager.Instance.userdata.ticketCount);
        Assert.Empty(DataManager.Instance.userdata.ticketActive_mission);

        Play("tap TicketContainer/TP01", "tap ButtonYes");
        Assert.True(Shown("LoadingScrn"));
        Assert.NotEqual(Above("TP01"), Cam);
        Assert.False(Shown("TicketScrn"));
        Assert.Equal(1, Saved.ticketCount);
        Assert.Equal(List("TP01"), Saved.ticketActive_mission);
        Assert.Equal("TPL", Saved.story_location);
        Play("wait 50");
        Assert.False(Shown("LoadingScrn"));
        Assert.Equal(Above("TP01"), Cam);

        Play("tap ButtonTicket");
        Assert.Equal("Tickets: 1", Get<Text>("TicketCount").text);
        Assert.Equal("Go to Taipei 101 (used)", Label("TP01"));
        Play("tap TicketContainer/SQ01", "tap ButtonYes");
        Assert.Equal("New York", Get<Text>("StoryCity").text);
        Assert.Equal(0, Saved.ticketCount);
        Assert.Equal(List("TP01", "SQ01"), Saved.ticketActive_mission);
        Assert.Equal("NYL", Saved.story_location);
        Play("wait 50");
        Assert.Equal(Above("SQ01"), Cam);

        Play("tap ButtonTicket");
        Assert.Equal("Tickets: 0", Get<Text>("TicketCount").text);
        Assert.False(Get<Toggle>("TicketContainer/SQ02").interactable);
        Play("tap TicketContainer/TP01");
        Assert.Equal("Taipei", Get<Text>("StoryCity").text);
        Assert.Equal(Above("TP01"), Cam);
        Assert.Equal(0, Saved.ticketCount);
    }

    [Fact]
    public void NoOptionForStartedMissionsWhenEveryNoteLeadsToOne()
    {
        StartOnMap(d =>
        {
            d.startCondition = List("NY01", "NY02", "SQ01", "SQ02", "CP01", "NY07", "TP01", "TP11", "TP12", "TP13", "NY00");
            d.ticketCount = 1;
        });
        OpenTickets();
        Assert.Equal(new string[0], Options());
    }

    [Fact]
    public void FlightFlipsCityAndItsMarkers()
    {
        StartOnMap(d => d.startCondition.Add("NY01"));
        Assert.False(Shown("ButtonFly"));
        StartOnMap(d => d.startCondition.AddRange(new[] { "NY01", "NY02", "NY07" }));
        Assert.Equal("Taipei", Get<Text>("StoryCity").text);
        EngineHost.Tap("ButtonFly");
        Assert.True(Get<AudioSource>("AirplaneSfxPlayer").isPlaying);
        EngineHost.Run(1);
        Assert.True(Get<RawImage>("FlyingScrn").canvasRenderer.GetAlpha() > 0.9f);
        Assert.True(Shown("TouchProtector"));
        Assert.True(Shown("Characters/TP01"));
        EngineHost.Settle();
        Assert.Equal("New York", Get<Text>("StoryCity").text);
        Assert.Equal("NYL", DataManager.Instance.userdata.story_location);
        Assert.True(Get<RawImage>("FlyingScrn").canvasRenderer.GetAlpha() < 0.1f);
        Assert.False(Shown("TouchProtector"));
        Assert.True(Shown("Characters/SQ01") && Shown("Locations/NYL00"));
        Assert.False(Shown("Characters/TP01") || Shown("Locations/TPL04"));
        Play("tap ButtonFly");
        Assert.Equal("Taipei", Get<Text>("StoryCity").text);
        Assert.True(Shown("Characters/TP01") && Shown("Locations/TPL04"));
        Assert.False(Shown("Characters/SQ01") || Shown("Locations/NYL00"));
    }

    [Fact]
    public void StepsAddUpToTwoThousandAndTurnIntoCoins()
    {
        StartOnMap(d => { d.stepsCount = 1990; d.coinCount = 100; });
        Play("tap BriefcaseButton", "tap ButtonSteps");
        Assert.Equal("1990", Get<Text>("StepCounterPanel/Steps").text);
        Assert.False(Get<Button>("ButtonExchange").interactable);
        Play("walk 5");
        Assert.Equal("1995", Get<Text>("StepCounterPanel/Steps").text);
        Assert.Equal(1995, Saved.stepsCount);
        Assert.False(Get<Button>("ButtonExchange").interactable);
        Play("walk 100");
        Assert.Equal("2000", Get<Text>("StepCounterPanel/Steps").text);
        Assert.Equal(2000, Saved.stepsCount);
        Assert.True(Get<Button>("ButtonExchange").interactable);

        EngineHost.Tap("ButtonExchange");
        Assert.Equal(115, Saved.coinCount);
        Assert.Equal(0, Saved.stepsCount);
        EngineHost.RunFrame();
        Assert.InRange(int.Parse(Get<Text>("StepCounterPanel/Steps").text), 1, 1999);
        EngineHost.Settle();
        Assert.Equal("0", Get<Text>("StepCounterPanel/Steps").text);
        Play("walk 30");
        Assert.Equal(30, Saved.stepsCount);
        Play("tap ButtonClose", "tap ButtonStore", "walk 50");
        Assert.Equal("06-Store", EngineHost.ActiveScene);
        Assert.Equal(30, Saved.stepsCount);
    }
}
