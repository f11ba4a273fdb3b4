/*
 * Serializable save record that DataManager reads from and writes to user.json with JsonUtility.
 * Most of its lists hold ids that DataManager's updaters keep free of duplicates;
 * ticketActive_mission is the exception. Each newItem list records ids as they are first gained.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserData
{
    //劇情獨立的任務出發 mission_id
    public List<string> startCondition;

    //已到訪過的地點
    public List<string> gained_Location;

    //選項導致的結局參數
    public List<string> select_effectObj;

    //已使用的出場券對應任務
    public List<string> ticketActive_mission;

    //遊戲紙卡
    public List<string> gainedItem_character;

    //遊戲道具
    public List<string> gainedItem_item;

    //選項導致的結局
    public List<string> gainedItem_ending;

    //遊戲文獻
    public List<string> gainedItem_history;

    // 新道具
    public List<string> newItem_character;
    public List<string> newItem_location;
    public List<string> newItem_ending;
    public List<string> newItem_history;
    /// <summary>
    /// DataManager.UpdateGainedItem does not add mission items to this list.
    /// </summary>
    public List<string> newItem_item;

    // 任務
    public List<string> gained_Reward;

    // 劇情進度對應城市
    public string story_location;

    //基礎世界
    public string location;
    /// <summary>
    /// "zh_tw" selects Chinese location names on ticket options; any other value gives English.
    /// </summary>
    public string language;

    //行走步數 每日歸0
    public int stepsCount;
    public int lastStepsCount;

    // 道具
    public int ticketCount;
    /// <summary>
    /// Set to 30 when no save file exists.
    /// </summary>
    public int coinCount;

    // 教學關卡是否結束
    public bool tutorialFinished;

    // 最後登入時間 (紙本: 最後遊玩時間)
    public string lastLoginTime;

}
