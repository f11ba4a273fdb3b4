/*
 * Starts a mission when its marker is touched. It stores the mission's ids in MissionInfoCarrier,
 * where DialogueLoader reads the mission id in the next scene. The marker then grows to a fixed
 * scale, the loading screen appears near the end of that growth, and the dialogue scene is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CharacterOnTouch : MonoBehaviour
{
    public string mission_id;
    public string location_id;
    public string ar_popup;
    public int missionStatus;
    public bool missionReady;
    private bool isCoroutineRunning;
    public RawImage _loadingScrn;
    AudioSource startSfxPlayer;
    const float fadeSpeed = 8f;
    
    void Start()
    {
        startSfxPlayer = GameObject.Find("StartSfxPlayer").GetComponent<AudioSource>();
    }

    /// <summary>
    /// Touches count only when CharacterManager set status 1 and CharacterSensor set missionReady.
    /// </summary>
    void OnTouchDown()
    {
        if(missionStatus == 1 && missionReady)
        {
            startSfxPlayer.PlayOneShot(startSfxPlayer.clip);
            StartMission();
        }
    }

    public void StartMission()
    {
        MissionInfoCarrier.thisMissionId = mission_id;
        MissionInfoCarrier.thisLocationId = location_id;
        MissionInfoCarrier.thisCharacterAr = ar_popup;

        StartCoroutine(SmoothExpansion());
    }

    IEnumerator SmoothExpansion()
    {
        Vector3 target = new Vector3(1f, 0.75f, 1f);
        float scale = Mathf. Abs (target.x - transform.localScale.x);
        if(! isCoroutineRunning){
            isCoroutineRunning = true; //reentry prohibited (for multi-touch)
            // Each frame Lerp covers fadeSpeed × deltaTime of the remaining gap, about 0.13 at 60
            // fps, and the loop ends through Unity's approximate Vector3 equality.
            while(target != transform.localScale)
            {
                transform.localScale = Vector3.Lerp(transform.localScale , target, fadeSpeed * Time.deltaTime);
                // The loading screen appears when the x gap drops under 10% of the starting gap,
                // e.g. starting from x 0.5 it shows once x passes 0.95.
                if(Mathf. Abs(target.x - transform.localScale.x)/scale < 0.1f && ! _loadingScrn.transform.gameObject.activeSelf)
                {
                    _loadingScrn.transform.gameObject.SetActive(true);
                }
                yield return null;
            }
            
            isCoroutineRunning = false;
        }
        else
        {
            // A touch during the expansion leaves the load to the running one.
            yield break;
        }

        AsyncOperation AO = SceneManager.LoadSceneAsync("04-Dialogue");
        while(!AO.isDone)
        {
            yield return null;
        }
    }
}
