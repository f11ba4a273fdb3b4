/*
 * Preloads the textures a mission's dialogue refers to into three static lists, which
 * DialogueManager searches by texture name. Load walks each dialogue entry and each following line
 * under every selection in DialogueLoader.dialogueInfo, turns the file names into Resources paths
 * and keeps each distinct texture. Load must run after dialogueInfo is filled, and the lists keep
 * growing until UnLoad empties them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Linq;
using UnityEngine.SceneManagement;

public class TextureLoader : MonoBehaviour
{
    /// <summary>
    /// Static, so the lists are shared across scenes and persist until UnLoad is called.
    /// </summary>
    public static List<Texture2D> bgImage_List = new List<Texture2D>();
    public static List<Texture2D> facialExp_List = new List<Texture2D>();
    public static List<Texture2D> endingImg_List = new List<Texture2D>();

    const string bgImage_Path = "ui/location_background/";
    const string facialExp_Path = "ui/character_conversation/";
    const string endingImg_Path = "ui/ending/";

    public static bool textureLoaded = false;


    /// <summary>
    /// For mission "NY00", every texture in one folder is loaded instead of the per-line
    /// backgrounds.
    /// </summary>
    public static void Load()
    {
        //background image
        if (DialogueLoader.dialogueInfo.mission.mission_id != "NY00")
        {
            LoadBackgroundTexture(bgImage_Path, bgImage_List);
        }
        else //night mission
        {
            LoadTexture("ui/location_background/NYL00", bgImage_List);
        }

        //character facial image
        LoadFacialExpTexture(facialExp_Path, facialExp_List);

        //ending image
        LoadEndingTexture(endingImg_Path, endingImg_List);
    }

    /// <summary>
    /// Notifies TutorialArMode only when loading succeeded and the active scene is Tutorial.
    /// </summary>
    static void OnLoadingDone(bool loaded)
    {
        if (loaded)
        {
            if (SceneManager.GetActiveScene().name == "Tutorial")
            {
                GameObject.Find("TutorialArMode").GetComponent<TutorialArMode>().OnDialogueReady();
            }
        }
    }

    /// <summary>
    /// TrimExcess releases each list's capacity, and UnloadUnusedAssets then frees textures that
    /// are no longer referenced.
    /// </summary>
    public static void UnLoad()
    {
        bgImage_List.Clear();
        bgImage_List.TrimExcess();

        facialExp_List.Clear();
        facialExp_List.TrimExcess();

        endingImg_List.Clear();
        endingImg_List.TrimExcess();

        Resources.UnloadUnusedAssets();
    }

    



    /// <summary>
    /// Gathers background names only from top-level entries and following lines; selection options
    /// themselves are not checked.
    /// </summary>
    static void LoadBackgroundTexture(string filePath, List<Texture2D> list)
    {
        // for backgroundImage and fileName in selection & following
        List<string[]> dialogueFileNames = new List<string[]>();

        foreach (DialogueLoader.Dialogue oneDialogue in DialogueLoader.dialogueInfo.dialogue)
        {
            if (!string.IsNullOrEmpty(oneDialogue.background_image))
            {
                dialogueFileNames.Add(PathSplitter("background_image", oneDialogue.background_image));
            }

            if (oneDialogue.select != null)
            {
                foreach (DialogueLoader.Selection oneSelection in oneDialogue.select)
                {
                    if (oneSelection.following != null)
                    {
                        foreach (DialogueLoader.FollowingDialogue oneFollowing in oneSelection.following)
                        {
                            if(!string.IsNullOrEmpty(oneFollowing.background_image))
                            {
                                dialogueFileNames.Add(PathSplitter("background_image", oneFollowing.background_image));
                            }
                        }
                    }
                }
            }
        }


        foreach (string[] names in dialogueFileNames)
        {
            // PathSplitter returns [folder, full name]. For example, "background_A1_2" splits into
            // "A1" and "2", giving "ui/location_background/A1/background_A1_2".
            string path = filePath + names[0] + "/" + names[1];

            Texture2D texture = Resources.Load<Texture2D>(path);

            // Several lines can share one background, so duplicates are skipped by comparing
            // texture references.
            if (texture != null && !list.Contains(texture))
            {
                list.Add(texture);
            }

            // Runs after each load; textures already in the list stay referenced and are kept.
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Facial names use their first two underscore-separated parts as the folder. For example,
    /// "ab_cd_3" loads from "ui/character_conversation/ab_cd/ab_cd_3".
    /// </summary>
    static void LoadFacialExpTexture(string filePath, List<Texture2D> list)
    {
        // for facial expression fileName in dialogue, selection & following
        List<string[]> dialogueFileNames = new List<string[]>();

        foreach (DialogueLoader.Dialogue oneDialogue in DialogueLoader.dialogueInfo.dialogue)
        {
            if (!string.IsNullOrEmpty(oneDialogue.facial_exp))
            {
                dialogueFileNames.Add(PathSplitter("facial_exp", oneDialogue.facial_exp));
            }

            if (oneDialogue.select != null)
            {
                foreach (DialogueLoader.Selection oneSelection in oneDialogue.select)
                {
                    if (oneSelection.following != null)
                    {
                        foreach (DialogueLoader.FollowingDialogue oneFollowing in oneSelection.following)
                        {
                            if (!string.IsNullOrEmpty(oneFollowing.facial_exp))
                            {
                                dialogueFileNames.Add(PathSplitter("facial_exp", oneFollowing.facial_exp));
                            }
                        }
                    }
                }
            }
        }


        foreach (string[] names in dialogueFileNames)
        {
            string path = filePath + names[0] + "/" + names[1];

            Texture2D texture = Resources.Load<Texture2D>(path);

            if (texture != null && !list.Contains(texture))
            {
                list.Add(texture);
            }

            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Any line that has both an effect type and a target adds that target as a file name directly
    /// under ui/ending, whatever the effect type is. Targets with no matching file load null and
    /// are skipped.
    /// </summary>
    static void LoadEndingTexture(string filePath, List<Texture2D> list)
    {
        // for effect target fileName in dialogue, selection & following
        List<string> dialogueFileNames = new List<string>();

        foreach (DialogueLoader.Dialogue oneDialogue in DialogueLoader.dialogueInfo.dialogue)
        {
            if (!string.IsNullOrEmpty(oneDialogue.effect_obj.type) && !string.IsNullOrEmpty(oneDialogue.effect_obj.target))
            {
                dialogueFileNames.Add(oneDialogue.effect_obj.target);
            }

            if (oneDialogue.select != null)
            {
                foreach (DialogueLoader.Selection oneSelection in oneDialogue.select)
                {
                    if (oneSelection.following != null)
                    {
                        foreach (DialogueLoader.FollowingDialogue oneFollowing in oneSelection.following)
                        {
                            if (!string.IsNullOrEmpty(oneFollowing.effect_obj.type) && !string.IsNullOrEmpty(oneFollowing.effect_obj.target))
                            {
                                dialogueFileNames.Add(oneFollowing.effect_obj.target);
                            }
                        }
                    }
                }
            }
        }


        foreach (string name in dialogueFileNames)
        {
            string path = filePath + name;

            Texture2D texture = Resources.Load<Texture2D>(path);

            if (texture != null && !list.Contains(texture))
            {
                list.Add(texture);
            }

            Resources.UnloadUnusedAssets();
        }
    }


    /// <summary>
    /// Adds every Texture2D in the folder without checking for duplicates, unlike the per-line
    /// loaders.
    /// </summary>
    static void LoadTexture(string filePath, List<Texture2D> textureList)
    {
        Texture2D[] textureFiles = Resources.LoadAll(filePath, typeof(Texture2D)).Cast<Texture2D>().ToArray();

        foreach (Texture2D oneTexture in textureFiles)
        {
            textureList.Add(oneTexture);
        }

        textureFiles = null;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns a two-element array: element 0 is the folder derived from the name, and element 1 is
    /// the name unchanged. An unknown type leaves newFileName empty, so reading element 0 throws. A
    /// facial_exp or ar_popup name needs at least two parts.
    /// </summary>
    public static string[] PathSplitter(string type, string oldStr)
    {
        string[] fnList = new string[2];

        List<string> newFileName = new List<string>();

        switch (type)
        {
            case "background_image":
                fnList = new string[2] { "background_", "_" };
                newFileName = oldStr.Split(fnList, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                break;
            case "ar_popup":
            case "facial_exp":
                fnList = new string[2] { "_", "_" };
                newFileName = oldStr.Split(fnList, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                 // Joins the first two parts with the separator they were split on.
                 newFileName[0] = newFileName[0] + "_" + newFileName[1];
                break;
        }

        string[] fnOutput = new string[2];
        fnOutput[0] = newFileName[0]; // mId
        fnOutput[1] = oldStr;
        return fnOutput;
    }
}
