/*
 * Fetches three documents in turn and parses each into its own static list, then picks the
 * tutorial mission out of the main list, all in one OnDataFetched call after every request has
 * succeeded.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the main, sub (SQ) and CP missions as preload step 2; the tutorial is main mission NY00.
/// </summary>
public class MissionLoader : ContentLoader
{
    public static MissionInfo missionInfo;
    public static MissionInfo missionInfo_sq;
    public static MissionInfo missionInfo_cp;
    public static Mission missionTutorial;

    private const string tutorialMissionId = "NY00";

    [System.Serializable]
    public class MissionInfo
    {
        public List<Mission> mission;
    }

    [System.Serializable]
    public class Mission
    {
        public string mission_id;
        public string location_id;
        public string start_condition;
        public string ar_pop_up;
    }

    protected override int PreloadStep
    {
        get { return 2; }
    }

    protected override string[] Subdomains
    {
        // OnDataFetched reads jsonTexts by index in this order (main, sq, cp); if any request
        // fails, GetInfo stops before OnDataFetched, so none of the lists is updated in that run.
        get { return new string[] { "mission", "sq-mission", "cp-mission" }; }
    }

    protected override void OnDataFetched(string[] jsonTexts)
    {
        missionInfo = JsonUtility.FromJson<MissionInfo>(jsonTexts[0]);
        missionInfo_sq = JsonUtility.FromJson<MissionInfo>(jsonTexts[1]);
        missionInfo_cp = JsonUtility.FromJson<MissionInfo>(jsonTexts[2]);
        // List.Find gives null when no main mission has id NY00, and missionTutorial is then null.
        missionTutorial = missionInfo.mission.Find(x => x.mission_id == tutorialMissionId);
    }
}
