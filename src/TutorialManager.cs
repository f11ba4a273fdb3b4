/*
 * Copies the tutorial mission's id, AR pop-up and location into MissionInfoCarrier's static
 * fields, then fades into the Tutorial scene, where TutorialArMode reads the id.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {

    public void OnClickTutorialButton()
    {
        // 記住新體驗任務資訊
        MissionInfoCarrier.thisMissionId = MissionLoader.missionTutorial.mission_id;
        MissionInfoCarrier.thisCharacterAr = MissionLoader.missionTutorial.ar_pop_up;
        MissionInfoCarrier.thisLocationId = MissionLoader.missionTutorial.location_id;

        // 進到教學場景
        InitSceneFader.Load("Tutorial", 2.5f);

    }

}
