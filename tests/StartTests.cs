/*
 * A fresh start with no save file reaches the title with each loader filled, checked by counts and
 * known entries, and writes a default save holding 30 coins, the NYL story location and English.
 */
using System.Linq;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FreshStartReachesTheTitleWithTheContentLoaded()
    {
        Start();

        Assert.Equal("02-GameTitle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(6, CharacterLoader.characterInfo.character.Count);
        Assert.Equal(8, MissionLoader.missionInfo.mission.Count);
        Assert.Equal("NY00", MissionLoader.missionTutorial.mission_id);
        Assert.Equal(9, LocationLoader.locationInfo.location.Count);
        Assert.Contains(ItemLoader.itemInfo.item, x => x.item_id == "item008");
        Assert.Equal(3, EndingLoader.endingInfo.ending.Count);
        Assert.Contains(NoteLoader.noteInfo.note, x => x.condition == "TP11_choosing_love");
        Assert.Equal(30, Saved.coinCount);
        Assert.Equal("NYL", Saved.story_location);
        Assert.Equal("en_us", Saved.language);
    }
}
