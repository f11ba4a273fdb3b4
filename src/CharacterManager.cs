/*
 * Places one map marker for each mission the player can start next, once the map reports that it
 * is initialized. Missions from the main, sub and CP lists are filtered in two steps. First,
 * missions whose id appears in userdata.startCondition are dropped. Then only those whose own
 * start condition is in that list are kept. The three results are merged, and each mission is
 * instantiated, given a material, flagged when it shares a location with another marker, and shown
 * or hidden by the player's story location. CharacterIconControl sets the status that
 * CharacterSensor and CharacterOnTouch later read to decide whether a marker can be touched.
 */
using System.Collections.Generic;
using UnityEngine;
using Mapbox.Unity.Map;
using UnityEngine.UI;
using System.Linq;

public class CharacterManager : MonoBehaviour
{
    public AbstractMap map;
    public Transform player;
    public Transform CharactersContainer;
    public GameObject CharacterPrefabs;
    public GameObject CharacterPrefabsSub;
    public GameObject CharacterPrefabsCp;
    /// <summary>
    /// Filled in Awake; InstantiateCharacter picks one set per marker by mission type and finds
    /// entries in it by material name.
    /// </summary>
    private Material[] characterIconMats;
    private Material[] characterIconMatsSub;
    private Material[] characterIconMatsCp;
    /// <summary>
    /// Makes OnMapLoaded build markers only once, even if the map raises its initialized event
    /// again.
    /// </summary>
    private bool characterCreated = false;
    /// <summary>
    /// Receives each created marker, skipping any already listed.
    /// </summary>
    public List<GameObject> CharacterIcons;
    public RawImage LoadingScrn;

    void Awake()
    {
        characterIconMats = Resources.LoadAll("materials/character_map/main", typeof(Material)).Cast<Material>().ToArray();
        characterIconMatsSub = Resources.LoadAll("materials/character_map/sub", typeof(Material)).Cast<Material>().ToArray();
        characterIconMatsCp = Resources.LoadAll("materials/character_map/cp", typeof(Material)).Cast<Material>().ToArray();
        // Subscribed after the three loads, so the materials exist before any initialized callback
        // can instantiate markers.
        map.OnInitialized += OnMapLoaded;
    }

    public void OnMapLoaded()
    {
        if(!characterCreated)
        {
            LoadCharacterAndCreate();
            characterCreated = true;
        }
    }

    void LoadCharacterAndCreate()
    {
        UserData userdata = DataManager.Instance.userdata;
        MissionLoader.MissionInfo MissionData_mn = MissionLoader.missionInfo;
        MissionLoader.MissionInfo MissionData_sq = MissionLoader.missionInfo_sq;
        MissionLoader.MissionInfo MissionData_cp = MissionLoader.missionInfo_cp;

        // Each list keeps missions whose id equals no entry of userdata.startCondition; with an
        // empty startCondition all three come back empty and no markers are made.
        var unfinMainMissions = GenerateUnfinishedMissions( userdata.startCondition, MissionData_mn );
        var unfinSubMissions =  GenerateUnfinishedMissions( userdata.startCondition, MissionData_sq );
        var unfinCpMissions =  GenerateUnfinishedMissions( userdata.startCondition, MissionData_cp );
        // Keeps the unfinished missions whose start_condition is already in startCondition, i.e.
        // the ones unlocked now.
        var nextMainMissions = GenerateNextMissions( userdata.startCondition, unfinMainMissions );
        var nextSubMissions = GenerateNextMissions( userdata.startCondition, unfinSubMissions );
        var nextCpMissions = GenerateNextMissions( userdata.startCondition, unfinCpMissions );
        // Sub and CP missions are appended after the main ones, and this order fixes the
        // duplicateSubIdx values handed out below.
        nextMainMissions.AddRange( nextSubMissions );
        nextMainMissions.AddRange( nextCpMissions );
        // Every mission whose location_id occurs more than once in the merged list, with all
        // copies kept; two missions at one location both land here, a lone one does not.
        var duplicatedLocations = nextMainMissions.GroupBy( x => x.location_id ).Where( x => x.Count() > 1 ).SelectMany( x => x).ToList();
        
        // The duplicates whose id contains neither "NY" nor "TP", i.e. the non-main missions that
        // share a location.
        var duplicatedMain = duplicatedLocations.Where( x => !x.mission_id.Contains("NY") && !x.mission_id.Contains("TP")).ToList();
        // Running index given to each non-main duplicate in merged-list order.
        int count = 0;
        foreach(var mission in nextMainMissions)
        {
            GameObject thisCharacter = InstantiateCharacter(mission);
            // Main-story markers get status 1 with the image on, except missions whose
            // start_condition is "TP11".
            if(mission.mission_id.Contains("NY") || mission.mission_id.Contains("TP"))
            {
                thisCharacter.GetComponent<GeoToWorldConverter>().isDuplicateMain = duplicatedLocations.Contains(mission) ? true : false;

                if(mission.start_condition != "TP11")
                {
                    CharacterIconControl(thisCharacter, 1, true);
                }
                else//마지막 남신: 분기루트
                {
                    // Under "TP11" the "TP11_choosing_love" effect enables TP13 and greys out
                    // TP12, and its absence does the reverse; any other id here gets no
                    // CharacterIconControl call and keeps the prefab's values.
                    switch(mission.mission_id)
                    {
                        case "TP12":
                            if(userdata.select_effectObj.Contains("TP11_choosing_love"))
                            {
                                CharacterIconControl(thisCharacter, 0, false);
                            }
                            else{
                                CharacterIconControl(thisCharacter, 1, true);
                            }
                        break;
                        case "TP13":
                            if(userdata.select_effectObj.Contains("TP11_choosing_love"))
                            {
                                CharacterIconControl(thisCharacter, 1, true);
                            }
                            else{
                                CharacterIconControl(thisCharacter, 0, false);
                            }
                        break;
                    }
                }
            }
            else
            {
                // With fewer than two non-main duplicates, a shared location only sets
                // isDuplicateMain; with two or more, each gets isDuplicateSub and its own
                // duplicateSubIdx, e.g. three SQ missions at one spot get 0, 1 and 2.
                if(duplicatedMain.Count < 2)
                {
                    if(duplicatedLocations.Contains(mission))
                    {
                        thisCharacter.GetComponent<GeoToWorldConverter>().isDuplicateMain = duplicatedLocations.Contains(mission) ? true : false;
                    }                    
                }
                else
                {
                    if(duplicatedMain.Contains(mission))
                    {
                        thisCharacter.GetComponent<GeoToWorldConverter>().isDuplicateSub = duplicatedLocations.Contains(mission) ? true : false;
                        thisCharacter.GetComponent<GeoToWorldConverter>().duplicateSubIdx = count;
                        count ++;
                    }
                }

                // Status 1 with the image on lets the marker be touched once CharacterSensor also
                // sets missionReady; status 0 hides the image and CharacterSensor leaves the
                // marker inert.
                if(userdata.startCondition.Contains(mission.start_condition))//if start_condition is already cleared
                {
                    CharacterIconControl(thisCharacter, 1, true);//image on
                }
                else 
                {
                    CharacterIconControl(thisCharacter, 0, false);//greyscale &image off
                }
            }

            // Called once coordinates from InstantiateCharacter and the duplicate flags above have
            // been assigned.
            thisCharacter.GetComponent<GeoToWorldConverter>().StartConvertPosition("character");

            if(!CharacterIcons.Contains(thisCharacter)){
                CharacterIcons.Add(thisCharacter);
            }
            // Contains is a substring test, so a location_id that merely includes story_location
            // also counts as a match.
            if(!mission.location_id.Contains(DataManager.Instance.userdata.story_location))
            {
                thisCharacter.SetActive(false);
            }
            else{
                thisCharacter.SetActive(true);
            }

            // Checked after the story-location test, so markers at CP locations stay visible
            // whatever the current story location.
            if(mission.location_id.Contains("CP"))
            {
                thisCharacter.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Builds one marker: looks up the location's refined coordinates, picks the prefab and
    /// material set by mission type, wires the touch and sensor components, and applies a material.
    /// </summary>
    GameObject InstantiateCharacter(MissionLoader.Mission mission)
    {
        // FindIndex gives -1 when the location_id is absent from LocationLoader's list.
        int locationIdx = LocationLoader.locationInfo.location.FindIndex(x => x.location_id == mission.location_id);
        // RefineLocation's result holds latitude at index 0 and longitude at index 1; it is
        // computed separately for each.
        float lat = LocationSelector.RefineLocation(locationIdx, LocationLoader.locationInfo)[0];
        float lon = LocationSelector.RefineLocation(locationIdx, LocationLoader.locationInfo)[1];
        
        GameObject thisCharacter;
        Material[] thisSkinType;

        // "NY"/"TP" is tested before "SQ", so an id containing both counts as main; ids matching
        // neither fall to the last branch, which reuses the sub prefab with the CP materials.
        if(mission.mission_id.Contains("NY") || mission.mission_id.Contains("TP"))
        {
            thisCharacter = Instantiate(CharacterPrefabs);
            thisCharacter.GetComponent<CharacterSensor>().isMainMission = true;
            thisSkinType = characterIconMats;
        }
        else if(mission.mission_id.Contains("SQ"))
        {
            thisCharacter = Instantiate(CharacterPrefabsSub);
            thisCharacter.GetComponent<CharacterSensor>().isMainMission = false;
            thisSkinType = characterIconMatsSub;
        }
        else//CP
        {
            thisCharacter = Instantiate(CharacterPrefabsSub);
            thisCharacter.GetComponent<CharacterSensor>().isMainMission = false;
            thisSkinType = characterIconMatsCp;
        }

        thisCharacter.name = mission.mission_id;
        // With worldPositionStays false the prefab's local transform is kept under the container.
        thisCharacter.transform.SetParent(CharactersContainer, false);
        thisCharacter.GetComponent<GeoToWorldConverter>()._map = map;
        thisCharacter.GetComponent<GeoToWorldConverter>().latitude = lat;
        thisCharacter.GetComponent<GeoToWorldConverter>().longitude = lon;
        thisCharacter.GetComponent<CharacterSensor>()._playerPosition = player;
        thisCharacter.GetComponent<CharacterOnTouch>().mission_id = mission.mission_id;
        thisCharacter.GetComponent<CharacterOnTouch>().location_id = mission.location_id;
        thisCharacter.GetComponent<CharacterOnTouch>().ar_popup = mission.ar_pop_up;
        thisCharacter.GetComponent<CharacterOnTouch>()._loadingScrn = LoadingScrn;

        // A ticket-active mission makes CharacterSensor keep the chat button on regardless of
        // distance.
        if(DataManager.Instance.userdata.ticketActive_mission.Contains(mission.mission_id))
        {
            thisCharacter.GetComponent<CharacterSensor>().ticketActivate = true;
        }
        else{
            thisCharacter.GetComponent<CharacterSensor>().ticketActivate = false;
        }

        Material matToApply;
        // Non-CP markers use the material named by the first PathSplitter part of ar_pop_up, and
        // fall back to a fixed material when the popup is empty or no name matches. CP markers use
        // the material named exactly like the mission id. Array.Find yields null when nothing
        // matches.
        if(!mission.mission_id.Contains("CP"))
        {
            if(!string.IsNullOrEmpty(mission.ar_pop_up))
            {
                string[] matName = TextureLoader.PathSplitter("ar_popup", mission.ar_pop_up);
                matToApply = System.Array.Find(thisSkinType, x => x.name == matName[0] );
                if(matToApply == null)
                {
                    matToApply = System.Array.Find(thisSkinType, x => x.name == "danny_lin");
                }
            }
            else
            {
                matToApply = System.Array.Find(thisSkinType, x => x.name == "danny_lin");
            }
        }
        else{
            matToApply = System.Array.Find(thisSkinType, x => x.name == mission.mission_id);
        }
        
        thisCharacter.GetComponentInChildren<MeshRenderer>().material = matToApply;
        return thisCharacter;
    }

    /// <summary>
    /// Keeps the missions whose mission_id equals no string in sc; e.g. sc ["NY01","NY02"] over
    /// NY01, NY02, NY03: the first pass keeps NY02 and NY03, and intersecting with NY01 and NY03
    /// leaves NY03. Both lists hold objects from info.mission, so Intersect matches them with
    /// default equality; an empty sc returns an empty list.
    /// </summary>
    List<MissionLoader.Mission> GenerateUnfinishedMissions(List<string> sc, MissionLoader.MissionInfo info)
    {  
        var returnList = new List<MissionLoader.Mission>();
        foreach(var condition in sc)
        {
            var denyList = info.mission.FindAll(x => x.mission_id != condition);
            // The first condition's filter seeds the result; later filters only narrow it, so an
            // intersection that comes out empty stays empty.
            if(condition == sc[0])
            {
                returnList.AddRange(denyList);
            }
            else
            {
                returnList = returnList.Intersect(denyList).ToList();
            }
        }
        return returnList;
    }

    /// <summary>
    /// Collects the unfinished missions whose start_condition equals any string in sc, with Union
    /// keeping each mission once; e.g. sc ["NY01"] over NY02 (starts on NY01) and NY03 (starts on
    /// NY02) gives NY02 only.
    /// </summary>
    List<MissionLoader.Mission> GenerateNextMissions(List<string> sc, List<MissionLoader.Mission> unfinishedMissions)
    {  
        var returnList = new List<MissionLoader.Mission>();
        foreach(var condition in sc)
        {
            var excludeList = unfinishedMissions.FindAll(x => x.start_condition == condition);
            // While early conditions match nothing the list stays empty, so the first non-empty
            // match seeds it.
            if(!returnList.Any())
            {
                returnList.AddRange(excludeList);
            }
            else
            {
                returnList = returnList.Union(excludeList).ToList();
            }
        }
        return returnList;
    }

    /// <summary>
    /// Sets the same status on the sensor and touch components, toggles the "Image" child, and
    /// always hides the "ButtonChat" renderer, which CharacterSensor turns back on when the player
    /// is near or a ticket is active.
    /// </summary>
    public void CharacterIconControl(GameObject thisCharacter, int status, bool turnOn)//CharacterOnTouch, CharacterSensor 스크립트에서. 
    {
        thisCharacter.GetComponent<CharacterSensor>().missionStatus = status;
        thisCharacter.GetComponent<CharacterOnTouch>().missionStatus = status;
        thisCharacter.gameObject.transform.Find("Image").gameObject.SetActive(turnOn);
        thisCharacter.gameObject.transform.Find("ButtonChat").transform.GetComponent<MeshRenderer>().enabled = false; 
    }
}
