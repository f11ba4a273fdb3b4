using UnityEngine;

public class ObjectDestroyer : MonoBehaviour
{
    GameObject[] MusicManager;
    void Awake()
    {
        MusicManager = GameObject.FindGameObjectsWithTag("MusicManager");
        // Acts only when more than two tagged objects exist. It then keeps the first one found and
        // destroys the rest.
        if (MusicManager.Length > 2)
        {
            for (int i = 1; i < MusicManager.Length; i++)
            {
                Destroy(MusicManager[i]);
            }
        }
    }
}
