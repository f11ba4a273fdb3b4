using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Unity adds an AudioSource when this component is attached.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class StreamVideo : MonoBehaviour {
    public delegate void OnBoolChangeDelegate(bool changedBool);
    public event OnBoolChangeDelegate OnBoolChange;

    public RawImage image;
    public VideoClip videoToPlay;

    private VideoPlayer videoPlayer;
    private VideoSource videoSource;

    private AudioSource audioSource;
    

    public bool IsVideoDonePlaying;
    private bool videoDonePlaying;

    // Use this for initialization
    void Start () {

        // Keeps the video playing while the app is not in focus.
        Application.runInBackground = true;
        videoDonePlaying = false;
        StartCoroutine(playVideo());
    }

    private void OnVideoFinished(bool changedBool)
    {
    }

    IEnumerator playVideo()
    {
        //Add VideoPlayer to the GameObject
        videoPlayer = gameObject.AddComponent<VideoPlayer>();

        // Add AudioSource
        audioSource = gameObject.AddComponent<AudioSource>();

        //Disable Play on Awake for both Video and Audio
        videoPlayer.playOnAwake = false;
        audioSource.playOnAwake = false;

        audioSource.Pause();

        //We want to play from video clip not from URL
        videoPlayer.source = VideoSource.VideoClip;

        // Set Audio Output to AudioSource
        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;

        // Enable Audio Track and assign to Audio Source
        videoPlayer.EnableAudioTrack(0, true);
        // This works because audioOutputMode is set to AudioSource above. It must be set before
        // Prepare.
        videoPlayer.SetTargetAudioSource(0, audioSource);

        //Set video To Play then prepare Audio to prevent Buffering
        videoPlayer.clip = videoToPlay;
        videoPlayer.Prepare();

        //Wait until video is prepared
        while (!videoPlayer.isPrepared)
        {
            // Waits one frame at a time, with no limit, until the clip is ready.
            yield return null;
        }

        //Assign the Texture from Video to RawImage to be displayed
        image.texture = videoPlayer.texture;

        //Play Video
        videoPlayer.Play();
        audioSource.volume = 0.5f;
        audioSource.Play();
        // Stays in the loop until playback stops for any reason.
        while (videoPlayer.isPlaying)
        {
            yield return null;
        }

        videoDonePlaying = true;

        // Fires only on the change from false to true, and only if there is a subscriber. With no
        // subscriber IsVideoDonePlaying stays false.
        if (IsVideoDonePlaying != videoDonePlaying && OnBoolChange != null)
        {
            IsVideoDonePlaying = videoDonePlaying;
            OnBoolChange(IsVideoDonePlaying);
        }
    }

}
