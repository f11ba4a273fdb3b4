using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Fetches one or more documents from the content service, as CharacterLoader does, and reports its
/// preload step to SceneControl once every document has arrived.
/// </summary>
public abstract class ContentLoader : MonoBehaviour
{
    const string domain = "https://content-service.example/";

    public delegate void OnBoolChangeDelegate(bool changedBool);
    public event OnBoolChangeDelegate OnBoolChange;

    [HideInInspector] public bool IsDataLoaded = false;
    [HideInInspector] public bool dataLoaded = false;

    protected abstract int PreloadStep { get; }
    protected abstract string[] Subdomains { get; }
    protected abstract void OnDataFetched(string[] jsonTexts);

    private void OnEnable()
    {
        OnBoolChange += new OnBoolChangeDelegate(OnLoadingDone);
    }

    private void OnDisable()
    {
        OnBoolChange -= new OnBoolChangeDelegate(OnLoadingDone);
    }

    private void OnLoadingDone(bool changedBool)
    {
        SceneControl.DataPreloadProcess(PreloadStep);
    }

    public void StartOnNetworkConnected()
    {
        StartCoroutine(GetInfo());
    }

    private IEnumerator GetInfo()
    {
        yield return new WaitForSeconds(0f);

        string[] jsonTexts = new string[Subdomains.Length];
        for (int i = 0; i < Subdomains.Length; i++)
        {
            string REQUEST_URL = domain + Subdomains[i];
            using (UnityWebRequest www = UnityWebRequest.Get(REQUEST_URL))
            {
                yield return www.Send();

                // As in CharacterLoader, a failure is only logged and the step is never reported.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error + ": " + REQUEST_URL);
                    yield break;
                }
                jsonTexts[i] = www.downloadHandler.text;
            }
        }

        OnDataFetched(jsonTexts);

        dataLoaded = true;
        if (IsDataLoaded != dataLoaded && OnBoolChange != null)
        {
            IsDataLoaded = dataLoaded;
            OnBoolChange(IsDataLoaded);
        }
    }
}
