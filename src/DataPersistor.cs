/*
 * Singleton MonoBehaviour that survives scene loads; a later duplicate destroys its own GameObject
 * in Awake.
 */
using UnityEngine;

public class DataPersistor : MonoBehaviour {

    public static DataPersistor Instance = null;

    void Awake()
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
}
