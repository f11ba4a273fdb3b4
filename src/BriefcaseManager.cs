/*
 * Runs the briefcase menu. Awake forces the closed briefcase graphic on and the open graphic,
 * button tray, ticket screen and step counter off, so the scene starts closed whatever the editor
 * state. OnClickBriefcase switches between the open and closed layouts using the briefcaseOpened
 * flag. The other handlers either load a scene through InitSceneFader with a shared fade value or
 * show the ticket screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class BriefcaseManager : MonoBehaviour
{
    public GameObject BriefcaseOn;
    public GameObject BriefcaseOff;
    public GameObject BriefcaseButton;
    public GameObject ButtonContainer;
    public GameObject TicketScrn;
    public GameObject StepCounterPanel;
    public GameObject TouchProtector;
    /// <summary>
    /// Starts false, which matches the closed layout Awake sets, so the first tap opens the
    /// briefcase and the second closes it.
    /// </summary>
    private bool briefcaseOpened;
    private const float fadeSpeed = 2.5f;

    private void Awake()
    {
        if (BriefcaseOff.activeSelf == false)
        {
            BriefcaseOff.SetActive(true);
        }
        if (BriefcaseOn.activeSelf == true)
        {
            BriefcaseOn.SetActive(false);
        }
        if (ButtonContainer.activeSelf == true)
        {
            ButtonContainer.SetActive(false);
        }
        if (TicketScrn.activeSelf == true)
        {
            TicketScrn.SetActive(false);
        }
        if (StepCounterPanel.activeSelf == true)
        {
            StepCounterPanel.SetActive(false);
        }
    }
    public void OnClickBriefcase()
    {
        if (!briefcaseOpened)
        {
            BriefcaseButton.GetComponent<Image>().enabled = false;
            BriefcaseOn.SetActive(true);
            ButtonContainer.SetActive(true);
            briefcaseOpened = true;
        }
        else
        {
            ButtonContainer.SetActive(false);
            BriefcaseOn.SetActive(false);
            BriefcaseButton.GetComponent<Image>().enabled = true;
            briefcaseOpened = false;
        }
    }

    public void OnClickNote()
    {
        InitSceneFader.Load("05-Note", fadeSpeed);
    }

    public void OnClickeStore()
    {
        InitSceneFader.Load("06-Store", fadeSpeed);
    }

    public void OnClickItem()
    {
        InitSceneFader.Load("07-Item", fadeSpeed);
    }

    public void OnClickSetting()
    {
        InitSceneFader.Load("08-Setting", fadeSpeed);
    }

    public void OnClickLaptop()
    {
        InitSceneFader.Load("09-Laptop", fadeSpeed);
    }

    public void OnClickTicket()
    {
        // The touch protector comes up together with the ticket screen; neither is hidden anywhere
        // in this class.
        TicketScrn.SetActive(true);
        TouchProtector.SetActive(true);
    }
}
