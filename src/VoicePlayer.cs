/*
 * Plays voice-over clips for the current mission. Start records the mission id and caches the
 * AudioSource, and LoadVoices, which needs Start to have run, loads every clip under voiceovers/
 * plus that id. PlayVoice starts the clip whose name equals the given order and does nothing when
 * none matches.
 */
using System;
using UnityEngine;

public class VoicePlayer : MonoBehaviour
{
    private static AudioSource currentVoice;
    private static AudioClip[] voiceovers;
    private const string filePath = "voiceovers/";
    private static string mission_id;
    private static string voice_id;

    private void Start()
    {
        mission_id = MissionInfoCarrier.thisMissionId;
        currentVoice = GetComponent<AudioSource>();
    }

    public void LoadVoices()
    {
        voiceovers = Resources.LoadAll<AudioClip>(filePath + mission_id);
    }

    public static void PlayVoice(string order)
    {
        voice_id = order;
        int index = Array.FindIndex(voiceovers, x => x.name == voice_id);

        if (index != -1)
        {
            VoicePlayer.currentVoice.clip = voiceovers[index];
            VoicePlayer.currentVoice.Play();
        }
    }
}
