/*
 * Loads the current mission's coin and ticket reward into pending counts, animates them as
 * "current + n" labels, and adds them to the saved user data when the player confirms. LoadRewards
 * must run first to fill the counts. OnShowMissionComplete starts both animations, and
 * OnClickMissionComplete applies the counts. If the mission id is already in gained_Reward,
 * LoadRewards leaves the pending counts unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardManager : MonoBehaviour
{
    public Button MissionEndScrn;
    public Text rewardCoinText;
    public Text rewardPurchaseText;
    
    /// <summary>
    /// Pending reward amounts that are shown during the animation and only added to user data on
    /// confirm.
    /// </summary>
    private int newCoinCount;
    private int newTicketCount;
    // The complete button waits for both counts to finish
    private int countsRunning;

    private const string prefix = " + ";
    private const string purchase = "item006";
    private const string coin = "item008";

    public void LoadRewards()
    {
        // Get Info
        UserData userdata = DataManager.Instance.userdata;
        DialogueLoader.DialogueInfo dialogueInfo = DialogueLoader.dialogueInfo;
        
        // If Got Mission do not show
        if (!userdata.gained_Reward.Contains(dialogueInfo.mission.mission_id)) {
            
            // If there is a reward
            if (dialogueInfo.mission.reward.id != null)
            {
                // Set Current
                rewardCoinText.text = userdata.coinCount.ToString();
                rewardPurchaseText.text = userdata.ticketCount.ToString();

                // New Reward
                // Coin Reward
                int coinIndex = dialogueInfo.mission.reward.id.FindIndex(x => x == coin);
                // FindIndex returns -1 when there is no coin entry, and count is read at the same
                // index as id; e.g. id ["item008","item006"] with count ["30","2"] gives 30 coins
                // and 2 tickets.
                if (coinIndex != -1)
                { newCoinCount = int.Parse(dialogueInfo.mission.reward.count[coinIndex]); }
                else { newCoinCount = 0; }

                // Ticket Reward
                int ticketIndex = dialogueInfo.mission.reward.id.FindIndex(x => x == purchase);
                if (ticketIndex != -1)
                { newTicketCount = int.Parse(dialogueInfo.mission.reward.count[ticketIndex]); }
                else { newTicketCount = 0; }
            }
            else
            {
                // New Reward
                newCoinCount = 0;
                newTicketCount = 0;
            }

        }

    }
    
    // 顯示獎勵
    public void OnShowMissionComplete()
    {
        UserData userData = DataManager.Instance.userdata;
        MissionEndScrn.interactable = false;
        // Set before both coroutines start, so each one decrements it and only the later finisher
        // brings it to 0 and re-enables the button.
        countsRunning = 2;
        StartCoroutine(CountPlusEffect(userData.coinCount, newCoinCount, rewardCoinText));
        StartCoroutine(CountPlusEffect(userData.ticketCount, newTicketCount, rewardPurchaseText));
    }

    private IEnumerator CountPlusEffect(int currentCount, int newCount, Text rewardText)
    {
        int initialCount = currentCount;
        int toNewCount = 0;
        float waitTime = 0.25f;

        yield return new WaitForSeconds(waitTime);

        // With a zero reward the label jumps straight to "n + 0" after the first wait, but it
        // still decrements countsRunning.
        if (newCount == 0)
        {
            rewardText.text = initialCount.ToString() + prefix + newCount.ToString();
            MissionEndScrn.interactable = --countsRunning == 0;
            yield break;
        }

        // Each step waits 0.025 s, so a reward of 30 counts up over about 0.75 s after the initial
        // 0.25 s delay.
        while (toNewCount < newCount)
        {
            yield return new WaitForSeconds(waitTime * 0.1f);
            toNewCount = toNewCount + 1;
            rewardText.text = initialCount.ToString() + prefix + toNewCount.ToString();
            
        }

        MissionEndScrn.interactable = --countsRunning == 0;
    }

    // 確認獎勵
    public void OnClickMissionComplete()
    {
        UserData userData = DataManager.Instance.userdata;
        userData.coinCount += newCoinCount;
        userData.ticketCount += newTicketCount;
        DataManager.Instance.SaveUserData();
    }
}
