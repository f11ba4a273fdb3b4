/*
 * Plays environment sound effects for dialogue lines. LoadSfxs reads DialogueLoader.dialogueInfo,
 * collecting effect names from every line and from every selection's follow-up lines. It loads the
 * matching clips from sfx/environment/ into a static list, skipping missing and duplicate clips.
 * The static DialogueSfx looks up the effect for the current line or answer and compares it with
 * the next one. That comparison decides between looping playback and a single shot, all on the
 * AudioSource cached in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SfxPlayer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so each new SfxPlayer replaces the previous one.
    /// </summary>
    public static SfxPlayer Instance;
    private static AudioSource currentSfx;
    /// <summary>
    /// Static, so the list outlives this component and grows across LoadSfxs calls; the Contains
    /// check keeps one entry per clip.
    /// </summary>
    private static List<AudioClip> sfxs = new List<AudioClip>();
    private const string filePath = "sfx/environment/";
    private static string sfx_id;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // DialogueSfx plays through this static source, so it depends on Start having run first.
        currentSfx = GetComponent<AudioSource>();
    }

    public void LoadSfxs() // 我現在直接加載場景內要用到的音效而已
    {
        List<string> names = new List<string>();
        foreach (DialogueLoader.Dialogue content in DialogueLoader.dialogueInfo.dialogue)
        {
            // 加對話音效
            if (!string.IsNullOrEmpty(content.sound_effect))
            {
                names.Add(content.sound_effect);
            }

            // 加選項內的對話音效
            if (content.select != null)
            {
                foreach (DialogueLoader.Selection selection in content.select)
                {
                    if (selection.following != null)
                    {
                        foreach (DialogueLoader.FollowingDialogue dialogue in selection.following)
                        {
                            if (!string.IsNullOrEmpty(dialogue.sound_effect))
                            {
                                names.Add(dialogue.sound_effect);
                            }
                        }
                    }
                }
            }
        }
        // 加載
        foreach (string name in names)
        {
            string _path = filePath + name;
            AudioClip audio = Resources.Load<AudioClip>(_path);
            if (audio != null && !sfxs.Contains(audio))
            {
                sfxs.Add(audio);
            }
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 播對話音效
    /// </summary>
    public static void DialogueSfx(string type, int currentDialogue, int selNum, int currentAnswer)
    {
        // A type other than "dialogue" or "answer" leaves the current name empty, which leads to
        // the Stop branch below.
        string currentSfxName = string.Empty;
        string nextSfxName = string.Empty;

        switch (type)
        {
            case "dialogue":
                int dialogueIndex = currentDialogue + 1;
                currentSfxName = DialogueLoader.dialogueInfo.dialogue[currentDialogue].sound_effect;

                if (dialogueIndex < DialogueLoader.dialogueInfo.dialogue.Count)
                {
                    nextSfxName = DialogueLoader.dialogueInfo.dialogue[dialogueIndex].sound_effect;
                }
                else
                {
                    nextSfxName = string.Empty;
                }

                break;
            case "answer":
                // The answer path walks dialogue[currentDialogue].select[selNum].following and
                // checks the next index against that list's Count.
                int answerIndex = currentAnswer + 1;
                currentSfxName = DialogueLoader.dialogueInfo.dialogue[currentDialogue].select[selNum].following[currentAnswer].sound_effect;

                if (answerIndex < DialogueLoader.dialogueInfo.dialogue[currentDialogue].select[selNum].following.Count)
                {
                    nextSfxName = DialogueLoader.dialogueInfo.dialogue[currentDialogue].select[selNum].following[answerIndex].sound_effect;
                }
                else
                {
                    nextSfxName = string.Empty;
                }

                break;
        }

        sfx_id = currentSfxName;

        if (!string.IsNullOrEmpty(sfx_id))
        {
            // A name that was never loaded gives -1, and then nothing changes, so any sound
            // already playing continues.
            int index = sfxs.FindIndex(x => x.name == sfx_id);

            if (index != -1)
            {
                // If the next line shares the effect, it loops and is not restarted while that clip
                // plays, so it runs across lines. A different effect plays once, and clearing loop
                // lets an earlier looping clip end after its current pass.
                if (sfx_id == nextSfxName)
                {
                    // 播放上個音效
                    if (!SfxPlayer.currentSfx.isPlaying || SfxPlayer.currentSfx.clip != sfxs[index])
                    {
                        SfxPlayer.currentSfx.clip = sfxs[index];
                        SfxPlayer.currentSfx.Play();
                    }
                    // 設定為循環音效
                    SfxPlayer.currentSfx.loop = true;
                }
                else
                {
                    SfxPlayer.currentSfx.loop = false;
                    SfxPlayer.currentSfx.clip = sfxs[index];
                    SfxPlayer.currentSfx.PlayOneShot(SfxPlayer.currentSfx.clip);
                }
            }
        }
        else
        {
            // An empty effect name stops the source, including a looping clip carried over from
            // earlier lines.
            SfxPlayer.currentSfx.Stop();
        }
    }
}
