using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This Script is responsible for all the interaction in the store view
/// </summary>
public class StoreManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start and after each ticket exchange. CloseIAPPanel sets it again.
    /// </summary>
    public Text coinAmount;
    public Text ticketAmount;

    #region Property in-game coins
    // Coins Panel
    public GameObject coinPanel;
    public GameObject coinConfirmPanel;
    public Button coinConfirmBtn;
    public Text coinDetail;

    // Buttons for coin exchange
    public Button coinBtnS;
    public Button coinBtnM;
    public Button coinBtnL;

    // in-game buy tickets
    private string coinDetailPre;
    private string coinDetailBuyTixS;
    private string coinDetailBuyTixM;
    private string coinDetailBuyTixL;

    /// <summary>
    /// Each coin price pairs with the ticket count below it: 50 for 1, 225 for 5, 400 for 10. The
    /// prices must stay distinct because the switch in OnClickBuyTicket tells the packs apart by
    /// price.
    /// </summary>
    private const int coinS = 50;
    private const int coinM = 225;
    private const int coinL = 400;
    private const int ticketS = 1;
    private const int ticketM = 5;
    private const int ticketL = 10;

    Color black = Color.black;
    /// <summary>
    /// Starts fully opaque. Awake sets its alpha to 0.5 for the labels of disabled buttons.
    /// </summary>
    Color halfBlack = Color.black;
    #endregion
    
    #region Property IAP Consumals (Apple)
    public Purchaser puchaser;

    // IAP Panel
    public GameObject iapPanel;
    public GameObject agePanel;
    public GameObject iapConfirmPanel;
    public Button iapConfirmBtn;
    public Text iapDetail;

    // IAP Car confirm detail in
    private string iapDetailPre;
    private string iapDetailBuyCoinsS;
    private string iapDetailBuyCoinsM;
    private string iapDetailBuyCoinsL;


    /// <summary>
    /// These are the button arguments that choose an IAP pack, and also the base of the price
    /// shown.
    /// </summary>
    private const int money1 = 1;
    private const int money2 = 2;
    private const int money3 = 3;
    #endregion

    /// <summary>
    /// 1. Set up store panel
    /// 2. Set up buy store coin function
    /// 3. Close all panels
    /// </summary>
    void Awake()
    {
        // This must run before AddBuyTicketEvent, whose refresh colours the labels, or disabled
        // labels would show fully black.
        halfBlack.a = 0.5f;
        // Added in Awake, which runs once, so each button gets exactly one listener.
        AddBuyTicketEvent();
    }

    void Start()
    {
        // Get userdata
        UserData userData = DataManager.Instance.userdata;

        // Set up ticket and game coins display
        coinAmount.text = userData.coinCount.ToString();
        ticketAmount.text = userData.ticketCount.ToString();

        // Set detail
        coinDetailPre = LocalizationManager.Instance.GetLocalizedValue("StoreManager_coinDetailPre");
        coinDetailBuyTixS = LocalizationManager.Instance.GetLocalizedValue("StoreManager_coinDetail_BuyTixS");
        coinDetailBuyTixM = LocalizationManager.Instance.GetLocalizedValue("StoreManager_coinDetail_BuyTixM");
        coinDetailBuyTixL = LocalizationManager.Instance.GetLocalizedValue("StoreManager_coinDetail_BuyTixL");

        // Set detail
        iapDetailPre = LocalizationManager.Instance.GetLocalizedValue("StoreManager_iapDetailPre");
        iapDetailBuyCoinsS = LocalizationManager.Instance.GetLocalizedValue("StoreManager_iapDetail_BuyCoinsS");
        iapDetailBuyCoinsM = LocalizationManager.Instance.GetLocalizedValue("StoreManager_iapDetail_BuyCoinsM");
        iapDetailBuyCoinsL = LocalizationManager.Instance.GetLocalizedValue("StoreManager_iapDetail_BuyCoinsL");

        // Set up active panel
        if (!coinPanel.activeSelf) 
        {
            coinPanel.SetActive(true);
        }
        coinConfirmPanel.SetActive(false);
        iapPanel.SetActive(false);
        iapConfirmPanel.SetActive(false);
    }

    /// <summary>
    /// 1. Onclick Buy In-game Ticket
    /// This method is to purchase "Mission's Ticket" using in-game coins
    /// </summary>
    void AddBuyTicketEvent()
    {
        // coin - unforgivableTicket exchange rate 400:10
        coinBtnL.onClick.AddListener(() => {
            OnClickBuyTicket(coinL);
        });

        // coin - unforgivableTicket exchange rate 225:5
        coinBtnM.onClick.AddListener(() => {
            OnClickBuyTicket(coinM);
        });

        // coin - unforgivableTicket exchange rate 50:1
        coinBtnS.onClick.AddListener(() => {
            OnClickBuyTicket(coinS);
        });

        // Update button interactivity
        RefreshBuyTicketInteractivity();

    }

    /// <summary>
    /// This helper method is to refresh buttons's interactivity
    /// </summary>
    void RefreshBuyTicketInteractivity()
    {
        // Get userdata
        UserData userData = DataManager.Instance.userdata;

        // Set Onclick event and interactivity
        if (userData.coinCount - coinL >= 0)
        {
            coinBtnL.interactable = true;
            coinBtnM.interactable = true;
            coinBtnS.interactable = true;

            coinBtnL.GetComponentInChildren<Text>().color = black;
            coinBtnM.GetComponentInChildren<Text>().color = black;
            coinBtnS.GetComponentInChildren<Text>().color = black;
        }
        else if (userData.coinCount - coinM >= 0 && userData.coinCount - coinL < 0)
        {
            // 225 to 399 coins: the large pack is out of reach.
            coinBtnL.interactable = false;
            coinBtnM.interactable = true;
            coinBtnS.interactable = true;

            coinBtnL.GetComponentInChildren<Text>().color = halfBlack;
            coinBtnM.GetComponentInChildren<Text>().color = black;
            coinBtnS.GetComponentInChildren<Text>().color = black;
        }
        else if (userData.coinCount - coinS >= 0 && userData.coinCount - coinM < 0)
        {
            // 50 to 224 coins: only the small pack can be bought.
            coinBtnL.interactable = false;
            coinBtnM.interactable = false;
            coinBtnS.interactable = true;

            coinBtnL.GetComponentInChildren<Text>().color = halfBlack;
            coinBtnM.GetComponentInChildren<Text>().color = halfBlack;
            coinBtnS.GetComponentInChildren<Text>().color = black;
        }
        else if (userData.coinCount - coinS < 0)
        {
            // Fewer than 50 coins: nothing can be bought.
            coinBtnL.interactable = false;
            coinBtnM.interactable = false;
            coinBtnS.interactable = false;

            coinBtnL.GetComponentInChildren<Text>().color = halfBlack;
            coinBtnM.GetComponentInChildren<Text>().color = halfBlack;
            coinBtnS.GetComponentInChildren<Text>().color = halfBlack;
        }
    }

    /// <summary>
    /// Helper method for Method 3
    /// This method is responsible to set coin exchange rate
    /// </summary>
    void OnClickBuyTicket(int coin) {
        // Method 1 : Complete detail
        
        // Remove existing listeners in confirm panel
        coinConfirmBtn.onClick.RemoveAllListeners();
        // Clearing the listeners first means a confirm click runs only the pack chosen last.
        coinConfirmPanel.SetActive(true);

        // A price matching no case opens the panel with no confirm action and the old detail text.
        switch (coin) {

            case coinS:
                coinConfirmBtn.onClick.AddListener(() => {
                    OnClickConfirmBuyTicket(coinS, ticketS);
                });
                coinDetail.text = coinDetailPre + coin.ToString() + coinDetailBuyTixS;
                break;

            case coinM:
                coinConfirmBtn.onClick.AddListener(() => {
                    OnClickConfirmBuyTicket(coinM, ticketM);
                });
                coinDetail.text = coinDetailPre + coin.ToString() + coinDetailBuyTixM;
                break;

            case coinL:
                coinConfirmBtn.onClick.AddListener(() => {
                    OnClickConfirmBuyTicket(coinL, ticketL);
                });
                coinDetail.text = coinDetailPre + coin.ToString() + coinDetailBuyTixL;
                break;
        }
    }

    /// <summary>
    /// Helper method for Method 3, part 1
    /// This method is responsible to decrement coins and increment ticket
    /// </summary>
    void OnClickConfirmBuyTicket(int coin, int ticket) {

        // Get userdata
        UserData userData = DataManager.Instance.userdata;

        // If enough coins
        if (userData.coinCount - coin >= 0)
        {
            // Decrement coins increment ticket
            userData.coinCount = userData.coinCount - coin;
            // Coins are checked again here because the count may have changed after the panel
            // opened.
            userData.ticketCount = userData.ticketCount + ticket;

            // Show text on panel
            coinAmount.text = userData.coinCount.ToString();
            ticketAmount.text = userData.ticketCount.ToString();
        }

        // Refresh buttons's interactivity
        RefreshBuyTicketInteractivity();

        // Save to userdata
        DataManager.Instance.SaveUserData();

        // Close the buy ticket panel
        coinConfirmPanel.SetActive(false);
    }

    /// <summary>
    /// Method 2.1 - OnClickBuyCoin
    /// This method is responsible to set up the iap confirm button and detail
    /// </summary>
    public void OnClickBuyCoin(int cost) {

        // Displayed price is the cost minus 0.01
        float minusCost = (float)cost - 0.01f;

        // Remove existing Listeners
        iapConfirmBtn.onClick.RemoveAllListeners();

        // IAP cancel method
        iapConfirmBtn.onClick.AddListener(() => { CloseIAPPanel(); });

        // The close listener is added first, so it runs before the purchase call. Coins added
        // later by ProcessPurchase are not shown at that point.
        switch (cost) {
            //money1
            case money1:
                iapConfirmBtn.onClick.AddListener(() => { puchaser.BuyConsumable_100(); });
                // For example, cost 2 shows 1.99. The number is formatted with the current
                // culture.
                iapDetail.text = iapDetailPre + minusCost + iapDetailBuyCoinsS;
                break;

            //money2
            case money2:
                iapConfirmBtn.onClick.AddListener(() => { puchaser.BuyConsumable_250(); });
                iapDetail.text = iapDetailPre + minusCost + iapDetailBuyCoinsM;
                break;

            //money3
            case money3:
                iapConfirmBtn.onClick.AddListener(() => { puchaser.BuyConsumable_500(); });
                iapDetail.text = iapDetailPre + minusCost + iapDetailBuyCoinsL;
                break;
        }
    }

    /// <summary>
    /// iap method
    /// </summary>
    private void CloseIAPPanel() {
        //close confirm panel
        iapConfirmPanel.SetActive(false);
        //close age panel
        agePanel.SetActive(false);
        //set text back to the current amount (because the value might have changed even when the buy failed)
        coinAmount.text = DataManager.Instance.userdata.coinCount.ToString();
    }

    //===========<General>===========
    /// <summary>
    /// Method 4 - OnClickBackToMap
    /// Back to map
    /// </summary>
    public void BackToMainMap() {
        // Leaves the store through SceneControl rather than InitSceneFader.
        SceneControl.BackToMainMap();
    }
}
