/*
 * Keeps one background-music player alive across scenes: the first instance survives scene loads,
 * and Awake destroys any later copy. Start loads every clip under music/ and starts BGM06. Each
 * frame, LateUpdate stops music in scenes whose build index is below 3 and restarts it on the main
 * map. It also eases the volume toward 0.15 in dialogue or tutorial scenes and toward 0.75
 * elsewhere. OnSwitchBGM swaps in a mission's clip by name.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    //使物件只存在一個

    public static MusicManager Instance = null;
    private AudioSource bgm;
    public AudioSource currentMusic;
    public AudioClip[] musics;

    private const string filePath = "music/";
    private float volumeMax = 0.75f;
    private float volumeMin = 0.15f;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else if (Instance != this)
        {
            DestroyImmediate(this.gameObject);
        }
    }
    private void Start()
    {
        musics = Resources.LoadAll<AudioClip>(filePath);
        currentMusic = Instance.GetComponent<AudioSource>();
        currentMusic.clip = musics[Array.FindIndex(musics, x => x.name == "BGM06")];
        //防止重複播音樂
        if (!currentMusic.isPlaying)
        {
            Instance.GetComponent<AudioSource>().Play();
        }
    }
    private void LateUpdate()
    {
        if (SceneManager.GetActiveScene().buildIndex < 3)
        {
            if (currentMusic.isPlaying)
            {
                currentMusic.Stop();
            }
        }
        else
        {
            if (SceneManager.GetActiveScene().name == "03-MainMap")
            {
                if (!currentMusic.isPlaying)
                {
                    currentMusic.Play();
                }
            }
        }

        if (SceneManager.GetActiveScene().name == "04-Dialogue" || SceneManager.GetActiveScene().name == "Tutorial")
        {
            // Volume moves by 0.2 per second, so dropping from 0.75 to 0.15 takes about 3 seconds.
            // The last frame's step can overshoot the limit slightly.
            if (currentMusic.volume > volumeMin) currentMusic.volume -= 0.2f * Time.deltaTime;
        }
        else
        {
            if (currentMusic.volume < volumeMax) currentMusic.volume += 0.2f * Time.deltaTime;
        }
    }

    /// <summary>
    /// 決定劇情背景音樂
    /// </summary>
    public void OnSwitchBGM(string missionTheme)
    {
        int index = Array.FindIndex(musics, x => x.name == missionTheme);
        // An unknown theme name leaves the current clip playing unchanged.
        if (index >= 0)
        {
            currentMusic.clip = musics[index];
            currentMusic.Play();
        }
    }

    //關閉音樂管理器
    public void turnMusicOff()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
            // Clearing Instance lets the next MusicManager to wake become the kept instance.
            Instance = null;
        }
    }
    private void OnApplicationQuit()
    {
        Instance = null;
    }

}
