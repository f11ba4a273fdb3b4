using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the notes as preload step 6: which mission leads to which, under what choice, and where.
/// </summary>
public class NoteLoader : ContentLoader
{
    public static NoteInfo noteInfo;

    [System.Serializable]
    public class NoteInfo
    {
        public List<Note> note;
    }

    [System.Serializable]
    public class Note
    {
        public string mission;
        public string next_mission;
        public string condition;
        public string location_id;
    }

    protected override int PreloadStep
    {
        get { return 6; }
    }

    protected override string[] Subdomains
    {
        get { return new string[] { "note" }; }
    }

    protected override void OnDataFetched(string[] jsonTexts)
    {
        noteInfo = JsonUtility.FromJson<NoteInfo>(jsonTexts[0]);
    }
}
