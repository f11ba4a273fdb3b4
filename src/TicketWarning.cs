/*
 * Shows a warning panel when the ticket button is pressed with no tickets left; DataManager is
 * found through the GameObject named "UserData".
 */
using UnityEngine;

public class TicketWarning : MonoBehaviour
{
    public GameObject TicketZeroWarning;
    private DataManager dm;

    private void Awake()
    {
        dm = GameObject.Find("UserData").GetComponent<DataManager>();

        TicketZeroWarning.SetActive(false);
    }

    public void OnClickTicket()
    {
        //出面券歸零時彈出警告提示 無法開啟出面券畫面
        if (dm.userdata.ticketCount < 1)
        {
            TicketZeroWarning.SetActive(true);
        }
    }
}
