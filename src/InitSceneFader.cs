using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fades a black full-screen cover in at fadeSpeed (alpha per second), loads the scene under it,
/// fades the cover out again and removes itself. It survives the load it starts.
/// </summary>
public class InitSceneFader : MonoBehaviour
{
    private string sceneName;
    private float fadeSpeed;

    public static void Load(string scene, float fadeSpeed)
    {
        GameObject fader = new GameObject("InitSceneFader");
        DontDestroyOnLoad(fader);

        InitSceneFader init = fader.AddComponent<InitSceneFader>();
        init.sceneName = scene;
        init.fadeSpeed = fadeSpeed;
    }

    void Start()
    {
        RawImage cover = gameObject.AddComponent<RawImage>();
        cover.color = Color.black;
        StartCoroutine(FadeAndLoad(cover));
    }

    IEnumerator FadeAndLoad(RawImage cover)
    {
        float alpha = 0f;

        // 淡入
        while (alpha < 1f)
        {
            alpha += fadeSpeed * Time.deltaTime;
            cover.canvasRenderer.SetAlpha(alpha);
            yield return null;
        }

        AsyncOperation AO = SceneManager.LoadSceneAsync(sceneName);
        while (!AO.isDone)
        {
            yield return null;
        }

        // 淡出
        while (alpha > 0f)
        {
            alpha -= fadeSpeed * Time.deltaTime;
            cover.canvasRenderer.SetAlpha(alpha);
            yield return null;
        }

        Destroy(gameObject);
    }
}
