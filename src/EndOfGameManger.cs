/*
 * Shows the end-of-game scene. Awake reads MissionInfoCarrier.endOfGameType, and Start then picks
 * an image and a message for "game_over" or "the_end". The zh_tw setting gets the zh_tw text, and
 * every other language gets English. A tap loads the title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class EndOfGameManger : MonoBehaviour {

    public RawImage layer;
    public Text endingText;

    /// <summary>
    /// Index 0 pairs with game_over and index 1 with the_end, matching both text arrays.
    /// </summary>
    public Texture2D[] endOfGame_Image = new Texture2D[2];
    string[] endOfGame_Text_zh_tw = new string[2];
    string[] endOfGame_Text_en_us = new string[2];

    string type;

    const float fadeSpeed = 2.5f;
    
    void Awake()
    {
        // initialize string to display
        endOfGame_Text_zh_tw[0] = "丹尼已不幸身亡。遊戲共有五個結局，你獲得的這張「結局圖」可以在「筆電」中查看。" + "\n\n" +
            "遊戲將從前幾個任務重新開始，但是會保留當前現有的車票與遊戲金幣、已獲得道具、及已解鎖項目。";

        endOfGame_Text_zh_tw[1] = "恭喜你獲得了結局！遊戲共有五個結局，你獲得的這張「結局圖」可以在「筆電」中查看。" + "\n\n" +
            "遊戲將從前幾個任務重新開始，但是會保留當前現有的車票與遊戲金幣、已獲得道具、及已解鎖項目。";

        endOfGame_Text_en_us[0] = "Danny’s been killed, unfortunately. There are a total of 5 different endings to collect. You can review this “Ending image” in the “Laptop”. "+"\n\n"+
            "Now the game will be reset from the previous mission. And you will keep all current “Tix”, “Coins”, and all other unlocked items.";

        endOfGame_Text_en_us[1] = "Congrats for completing the story! There’re total 5 different endings to collect. You can review this “Ending image” in the “Laptop”. "+"\n\n"+
            "Now the game will be reset from previous mission. And you will keep all current “Tix”, “Coins”, and all other unlocked items.";

        // acquire type data
        type = MissionInfoCarrier.endOfGameType;
    }

	void Start () {
        string selectedLan = DataManager.Instance.userdata.language;

        //show ending image & text based on its type
        switch (type)
        {
            case "game_over":
                if (selectedLan == "zh_tw")
                {
                    endingText.text = endOfGame_Text_zh_tw[0];
                }
                else
                {
                    endingText.text = endOfGame_Text_en_us[0];
                }

                layer.texture = endOfGame_Image[0];

                break;

            case "the_end":
                if (selectedLan == "zh_tw")
                {
                    endingText.text = endOfGame_Text_zh_tw[1];
                }
                else
                {
                    endingText.text = endOfGame_Text_en_us[1];
                }
                layer.texture = endOfGame_Image[1];

                break;

            // Any other type, including empty, leaves the layer and text as they were set in the
            // scene.
            default:
                break;
        }
	}


    /// <summary>
    /// Uses the same fade speed as the dialogue scene's transitions.
    /// </summary>
    public void OnClickScreen()
    {
        InitSceneFader.Load("02-GameTitle", fadeSpeed);
    }
}
