/*
 * Tests of the map scene, each seeding a saved game through StartOnMap, mostly by adding finished
 * mission ids to startCondition, then checking which character markers and locations show, their
 * materials and positions, and what tapping a marker does. The helpers read one marker under
 * "Characters/" by id: Mat gives its material name, Chat whether its chat button renders, and Open
 * whether its "Image" child is switched on. Begin walks to a marker and taps it, then asserts the
 * dialogue scene opened, so later tests can inspect the AR preview, its camera, the loading screen
 * and the loaded dialogue lines.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// Finished missions up to TP11; tests assign it to startCondition so the story sits at the
    /// TP11 choice, and NY00 is in it so nothing from the default save is lost.
    /// </summary>
    private static readonly string[] Tp = { "NY00", "NY01", "NY02", "NY07", "TP01", "TP11" };

    private static Vector3 At(string path)
    {
        return Obj(path).transform.position;
    }

    private static string Mat(string m)
    {
        return Get<MeshRenderer>("Characters/" + m).material.name;
    }

    private static bool Chat(string m)
    {
        return Get<MeshRenderer>("Characters/" + m + "/ButtonChat").enabled;
    }

    /// <summary>
    /// Throws if the marker has no "Image" child; activeSelf reads the child's own flag, not
    /// whether a parent hides it.
    /// </summary>
    private static bool Open(string m)
    {
        return Obj("Characters/" + m).transform.Find("Image").gameObject.activeSelf;
    }

    /// <summary>
    /// The cast throws unless the "Cam" image shows a webcam texture, so these tests expect the
    /// preview to show the camera feed.
    /// </summary>
    private static WebCamTexture Cam
    {
        get { return (WebCamTexture)Get<RawImage>("Cam").texture; }
    }

    /// <summary>
    /// The goto comes first because a tap only starts a mission once the player stands at the
    /// marker, as TapOnReadyMarkerStartsMission shows.
    /// </summary>
    private void Begin(string m)
    {
        Play("goto Characters/" + m, "tap Characters/" + m);
        Assert.Equal("04-Dialogue", EngineHost.ActiveScene);
    }

    [Fact]
    public void MapMarksEachNextMission()
    {
        StartOnMap(d => d.startCondition.Add("NY01"));

        // With NY00 and NY01 finished, their markers are gone and NY07 is not yet reachable, while
        // NY02 and the side markers are open.
        Assert.False(Shown("Characters/NY00") || Shown("Characters/NY01") || Shown("Characters/NY07"));
        Assert.Equal("mrs_oshiro", Mat("NY02"));
        Assert.Equal("naomi_oshiro", Mat("SQ01"));
        Assert.Equal("danny_lin", Mat("SQ02"));
        Assert.Equal("CP01", Mat("CP01"));
        Assert.True(Get<CharacterSensor>("Characters/NY02").isMainMission);
        Assert.False(Get<CharacterSensor>("Characters/SQ01").isMainMission);
        Assert.True(Open("NY02") && Open("SQ01") && Open("SQ02") && Open("CP01"));
        Vector3 loc = At("Locations/NYL02");
        // Markers sit at fixed offsets from their location, here NYL02: NY02 three units along +x,
        // SQ01 three along -x, SQ02 at (-3, 0, -3).
        Assert.Equal(loc + new Vector3(3, 0, 0), At("Characters/NY02"));
        Assert.Equal(loc + new Vector3(-3, 0, 0), At("Characters/SQ01"));
        Assert.Equal(loc + new Vector3(-3, 0, -3), At("Characters/SQ02"));
        Assert.True(Shown("Locations/NYL00") && Shown("Locations/NYL03"));
        Assert.False(Shown("Locations/TPL01") || Shown("Locations/CPL01"));
        Assert.True(Shown("MissionPointer/Arrow"));
    }

    [Fact]
    public void FinishedCpGetsNoMarkerBack()
    {
        StartOnMap(d => d.startCondition.AddRange(List("NY01", "CP01", "NY02")));

        // A finished CP mission stays hidden even though it appears in the map with NY02 also
        // done; NY07 now shows, placed exactly on NYL03 with no offset.
        Assert.False(Shown("Characters/CP01"));
        Assert.False(Shown("Characters/NY02"));
        Assert.True(Shown("Characters/SQ01"));
        Assert.Equal("danny_lin", Mat("NY07"));
        Assert.Equal(At("Locations/NYL03"), At("Characters/NY07"));
    }

    [Fact]
    public void NoMainMarkerNoArrow()
    {
        StartOnMap(d =>
        {
            d.startCondition = List(Tp);
            d.startCondition.AddRange(List("TP12", "TP13"));
        });

        // With TP12 and TP13 both finished no main marker is left, so the mission arrow is hidden
        // while CP01 still shows.
        Assert.False(Shown("Characters/TP12") || Shown("Characters/TP13") || Shown("Characters/SQ01"));
        Assert.True(Shown("Characters/CP01"));
        Assert.False(Shown("MissionPointer/Arrow"));
    }

    [Fact]
    public void Tp11ChoiceOpensTp12OrTp13()
    {
        StartOnMap(d =>
        {
            d.startCondition = List(Tp);
        });
        Assert.True(Open("TP12"));
        Assert.False(Open("TP13"));
        Assert.Equal("danny_lin", Mat("TP12"));
        Assert.True(Shown("Locations/TPL03") && Shown("Characters/CP01") && Shown("MissionPointer/Arrow"));
        Assert.False(Shown("Locations/NYL01"));
        // TP13 is closed, so even standing at it shows no chat button and a tap stays on the map.
        Play("goto Characters/TP13", "tap Characters/TP13");
        Assert.False(Chat("TP13"));
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
        Play("goto Characters/TP12");
        Assert.True(Chat("TP12"));

        // Second start in the same test reuses this test's data folder and overwrites the save,
        // now recording the love choice, which swaps the open marker to TP13.
        StartOnMap(d =>
        {
            d.startCondition = List(Tp);
            d.select_effectObj.Add("TP11_choosing_love");
        });
        Assert.False(Open("TP12"));
        Assert.True(Open("TP13"));
    }

    [Fact]
    public void TapOnReadyMarkerStartsMission()
    {
        StartOnMap();
        // The carrier is static, so it is cleared first to keep an id left by an earlier test from
        // passing the null check below.
        MissionInfoCarrier.thisMissionId = null;
        Assert.False(Chat("NY01"));
        Play("tap Characters/NY01");
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
        Assert.Null(MissionInfoCarrier.thisMissionId);
        Play("goto Characters/NY01");
        Assert.True(Chat("NY01"));
        // Walking off to NYL03 turns the chat button off again, so readiness follows the player's
        // position.
        Play("goto Locations/NYL03");
        Assert.False(Chat("NY01"));
        Play("goto Characters/NY01");

        Assert.False(Get<AudioSource>("StartSfxPlayer").isPlaying);
        // The first tap on a ready marker only plays the start sound and shrinks the marker; the
        // second one starts loading.
        EngineHost.Tap("Characters/NY01");
        Assert.True(Get<AudioSource>("StartSfxPlayer").isPlaying);
        Assert.True(Obj("Characters/NY01").transform.localScale.y < 1);
        EngineHost.Tap("Characters/NY01");
        bool loading = false;
        // Runs at most 90 frames while the map is still active; the flag uses |= so one frame with
        // the loading screen visible is enough.
        for (int i = 0; i < 90 && EngineHost.ActiveScene == "03-MainMap"; i++)
        {
            loading |= Shown("LoadingScrn");
            EngineHost.RunFrame();
        }
        Assert.True(loading);
        EngineHost.Settle();
        Assert.Equal("04-Dialogue", EngineHost.ActiveScene);
        Assert.Equal("NY01", MissionInfoCarrier.thisMissionId);
        Assert.Equal("NYL01", MissionInfoCarrier.thisLocationId);
        Assert.Equal("naomi_oshiro_01", MissionInfoCarrier.thisCharacterAr);
    }

    [Fact]
    public void TicketMarkerReadyAnywhereUntilTalked()
    {
        StartOnMap(d =>
        {
            d.startCondition.Add("NY01");
            d.ticketActive_mission.Add("NY02");
        });
        Play("goto Locations/NYL03");
        // An active ticket makes NY02 ready from NYL03, far from its marker, while SQ01 stays
        // unready there.
        Assert.True(Chat("NY02"));
        Assert.False(Chat("SQ01"));
        Play("tap Characters/NY02");
        Assert.Equal("04-Dialogue", EngineHost.ActiveScene);

        Play("tap ButtonConversation");
        Assert.False(Shown("ArScrn"));
        Assert.Contains("Who sent you?", Screen);
        // Talking through a ticket skips the AR screen and uses up the ticket.
        Assert.Empty(DataManager.Instance.userdata.ticketActive_mission);
    }

    [Fact]
    public void ArPreviewShowsPlaceAndCharacter()
    {
        StartOnMap(d => d.startCondition.Add("NY01"));
        Begin("NY02");
        RawImage dlg = Get<ArModeManager>("ArModeManager").DialogueScrn.GetComponent<RawImage>();

        Assert.Equal("background_NYL02_01", Get<RawImage>("ArScrn").texture.name);
        Assert.Equal("background_NYL02_01", dlg.texture.name);
        Assert.Contains("ArCharacter: image mrs_oshiro_01", Screen);
        Assert.Equal("button_chat_ar_en_us", Get<Image>("ButtonConversation").sprite.name);
        Assert.True(Get<Button>("ButtonConversation").interactable);
        Assert.True(Cam.isPlaying);
        // Once the dialogue has loaded, the loading screen is faded to zero alpha and no longer
        // catches taps.
        Assert.Equal(0, Get<RawImage>("LoadingScrn").canvasRenderer.GetAlpha());
        Assert.False(Get<RawImage>("LoadingScrn").raycastTarget);
        Assert.Equal("BGM02", MusicManager.Instance.currentMusic.clip.name);

        // The switch toggles between the live camera and a still background: the first tap stops
        // the camera and enables both images, the second reverses that.
        Play("tap ArSwitchControl");
        Assert.False(Cam.isPlaying);
        Assert.True(Get<RawImage>("ArScrn").enabled && dlg.enabled);
        Play("tap ArSwitchControl");
        Assert.True(Cam.isPlaying);
        Assert.False(Get<RawImage>("ArScrn").enabled || dlg.enabled);

        // The texture is kept because after going back the Cam getter would look the image up
        // again in the map scene.
        WebCamTexture cam = Cam;
        Play("tap ButtonBack");
        Assert.False(cam.isPlaying);
        Assert.Null(MissionInfoCarrier.thisMissionId);
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
    }

    [Fact]
    public void ArPreviewDropsUnchosenLines()
    {
        StartOnMap(d =>
        {
            d.startCondition = List(Tp);
            d.language = "zh_tw";
            d.select_effectObj.Add("TP11_choosing_duty");
        });
        Begin("TP12");

        // The character image is fully transparent in this preview, and the zh_tw sprite follows
        // the saved language.
        Assert.Equal(0, Get<RawImage>("ArCharacter").color.a);
        Assert.Equal("button_chat_ar_zh_tw", Get<Image>("ButtonConversation").sprite.name);
        var lines = DialogueLoader.dialogueInfo.dialogue;
        // Of the loaded lines only three remain: the one for the chosen duty branch stays and the
        // love branch line is dropped.
        Assert.Equal(3, lines.Count);
        Assert.Contains(lines, x => x.branch_obj.target == "TP11_choosing_duty");
        Assert.DoesNotContain(lines, x => x.branch_obj.target == "TP11_choosing_love");
    }

    [Fact]
    public void CpPreviewWithoutBackgroundIsBlack()
    {
        StartOnMap(d => d.startCondition.Add("NY01"));
        Begin("CP01");

        Assert.Equal(Color.black, Get<RawImage>("ArScrn").color);
    }

    [Fact]
    public void MissingDialogueKeepsLoadingScreen()
    {
        StartOnMap(d => d.startCondition.Add("NY01"));
        // SQ02's dialogue request fails with a 404, which is only logged: the loading screen stays
        // opaque and the conversation button stays disabled.
        string log = Logged(() => Begin("SQ02"));

        Assert.Contains("404 Not Found: https://dialogue-server.example/sq-dialogue/SQ02/en_us", log);
        Assert.True(Shown("LoadingScrn"));
        Assert.Equal(1, Get<RawImage>("LoadingScrn").canvasRenderer.GetAlpha());
        Assert.False(Get<Button>("ButtonConversation").interactable);
    }
}
