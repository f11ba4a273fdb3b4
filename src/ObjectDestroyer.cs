using UnityEngine;

public class ObjectDestroyer : MonoBehaviour
{
    GameObject[] MusicManager;
    void Awake()
    {
        MusicManager = GameObject.FindGameObjectsWithTag("MusicManager");
        // Keeps the first tagged object found and destroys the rest.
        if (MusicManager.Length > 1)
        {
            for (int i = 1; i < MusicManager.Length; i++)
            {
                Destroy(MusicManager[i]);
            }
        }
    }
}
