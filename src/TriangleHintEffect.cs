/*
 * Blinks the attached UI Image by swapping its color between the normal and fully transparent
 * values every half second, starting half a second after the first Update.
 */
using UnityEngine;

public class TriangleHintEffect : MonoBehaviour
{
    bool isShow;

    Color normal = new Color(255, 255, 255, 1);
    Color vanish = new Color(255, 255, 255, 0);

    void Update()
    {
        if (!IsInvoking("Show"))
        {
            InvokeRepeating("Show", 0.5f, 0.5f);
        }
    }

    void Show()
    {
        if (!isShow)
        {
            GetComponent<UnityEngine.UI.Image>().color = normal;
        }
        else
        {
            GetComponent<UnityEngine.UI.Image>().color = vanish;
        }

        isShow = !isShow;
    }
}
