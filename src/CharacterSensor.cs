/*
 * Shows a marker's chat button and marks the marker ready for touch while the player is within
 * range, or at all times when a ticket is active. Markers whose status is not 1 are left as they
 * are. For available main missions it also turns on the mission arrow.
 */
using UnityEngine;

public class CharacterSensor : MonoBehaviour
{
    
    public Transform _playerPosition;    
    public int missionStatus;
    public bool ticketActivate;
    public bool isMainMission;
    private float showingDistance;
    private float charIconOffsetZ;//your gameObject's pivot is centered on world.

    void Awake()
    {
        showingDistance = 7;
        charIconOffsetZ = 3.75f;
    }
    /// <summary>
    /// Start runs after CharacterManager has set missionStatus and isMainMission in the
    /// instantiating frame; Awake would read them before they are set.
    /// </summary>
    void Start()
    {
        MissionPointerTarget(gameObject);
    }

    void Update()
    {
        if(!ticketActivate)
        {
            CheckDistanceAndShow();
        }
        else
        {
            ForceChatButtonOn(true);
        }
    }

    private void CheckDistanceAndShow()
    {
        if(missionStatus == 1)
        {
            // The button point sits charIconOffsetZ before the pivot on z; e.g. a character at z 9
            // and the player at the origin gives 5.25, under 7, so the button shows.
            Vector3 chatButtonPos = new Vector3(
                transform.position.x,
                transform.position.y,
                transform.position.z - charIconOffsetZ);

            if(Vector3.Distance (_playerPosition.position, chatButtonPos) < showingDistance)
            {
                gameObject.transform.Find("ButtonChat").transform.GetComponent<MeshRenderer>().enabled = true;
                GetComponent<CharacterOnTouch>().missionReady = true;
            }
            else{
                gameObject.transform.Find("ButtonChat").transform.GetComponent<MeshRenderer>().enabled = false;
                GetComponent<CharacterOnTouch>().missionReady = false;
            }
        }  
    }

    void ForceChatButtonOn(bool on)
    {
        if(missionStatus == 1)
        {
            gameObject.transform.Find("ButtonChat").transform.GetComponent<MeshRenderer>().enabled = on;
            GetComponent<CharacterOnTouch>().missionReady = on;
        }
    }
    
    void MissionPointerTarget(GameObject thisCharacter)
    {
        MissionPointer _missionPointer = GameObject.Find("MissionPointer").GetComponentInChildren<MissionPointer>();
        // Only ever turns the arrow on; nothing here turns it off.
        if(missionStatus == 1 && isMainMission)
        {
            _missionPointer.showArrow = true;
        }
    }
}
