/*
 * Gives ContentLoader one subdomain and preload step 5; when the fetch succeeds, OnDataFetched
 * parses the reply into the static endingInfo, which is left as it was if the request fails.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the list of endings as preload step 5.
/// </summary>
public class EndingLoader : ContentLoader
{
    public static EndingInfo endingInfo;

    [System.Serializable]
    public class EndingInfo
    {
        public List<Ending> ending;
    }

    [System.Serializable]
    public class Ending
    {
        public string ending_id;
    }

    protected override int PreloadStep
    {
        get { return 5; }
    }

    protected override string[] Subdomains
    {
        get { return new string[] { "ending" }; }
    }

    protected override void OnDataFetched(string[] jsonTexts)
    {
        // jsonTexts[0] is the reply to the only subdomain; JsonUtility fills the list from a
        // top-level "ending" array, matching fields by name.
        endingInfo = JsonUtility.FromJson<EndingInfo>(jsonTexts[0]);
    }
}
