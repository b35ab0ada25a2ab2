/*
 * Runs a two-player case battle between the player and a randomly chosen opponent avatar. Init
 * resets the round state, fills both player panels and subscribes to the static reel-finished
 * event. Each roll click generates two rewards from one CaseOpen, gives one to each panel and
 * spins both reels for the same time. OnRollFinished waits for both reels before it advances the
 * round. After data.count rounds the panels' CurrValue totals decide a win or a loss, or call for
 * an extra decider round on a tie. EndGame pays out, records stats and returns to the parent's
 * menu screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CaseBattleRoll : MonoBehaviour
{

    [SerializeField] private CaseRollUI[] caseRolls;
    [SerializeField] private CaseBattlePlayerUI[] playerUIs;
    [SerializeField] private Image imgButton;

    [SerializeField] private TmProFontSetter textButton;

    private CaseBattleCase data;
    private int rollFinishCounter;
    private int rollsDone;

    /// <summary>
    /// Static, so its value is shared by every instance. NextRoll sets it, and it is cleared only
    /// after both reels report, which blocks roll and back input while reels spin.
    /// </summary>
    public static bool isRolling;
    /// <summary>
    /// Set when the totals tie after the last scheduled round. It keeps the battle open past
    /// data.count until a round ends with different totals.
    /// </summary>
    private bool deciderRoll;
    private CaseBattleScreen parentScreen;

    /// <summary>
    /// The reels are counted from Init until the battle view is hidden.
    /// </summary>
    private void OnDisable()
    {
        CaseRollUI.OnRollFinished -= OnRollFinished;
    }

    public void Init(CaseBattleCase data,CaseBattleScreen parentScreen)
    {
        this.parentScreen = parentScreen;
        this.data = data;
        rollsDone = 0;
        isRolling = false;
        deciderRoll = false;
        // Removing the handler before adding it keeps repeated Init calls from registering it
        // twice, which would count each reel twice in rollFinishCounter.
        CaseRollUI.OnRollFinished -= OnRollFinished;
        CaseRollUI.OnRollFinished += OnRollFinished;
        Util.SetButtonColor(Util.COLOR_BUTTON_GREEN,textButton.TextMeshPro,imgButton);
        textButton.text = I2.Loc.LocalizationManager.GetTranslation("Dialog.CaseOpen.Roll") + " 1/" + data.count;
        playerUIs[0].Init(Singleton<PlayerData>.Instance.PlayerAvatar,Singleton<PlayerData>.Instance.PlayerAvatar.playerName);
        // Random.Range with ints excludes the upper bound, so the opponent gets one of Avatars[1]
        // to Avatars[8].
        playerUIs[1].Init(GamesConfig.Avatars[UnityEngine.Random.Range(1,9)],I2.Loc.LocalizationManager.GetTranslation("Basic.Opponent"));
        caseRolls[0].Activate();
        caseRolls[0].Init();
        caseRolls[1].Activate();
        caseRolls[1].Init();
    }

    /// <summary>
    /// The event is static, so any CaseRollUI's finish lands here. Two calls mean both reels of
    /// this round have stopped, and NextRoll resets the counter to zero.
    /// </summary>
    private void OnRollFinished(CaseRollUI caseRoll)
    {
        rollFinishCounter++;
        if(rollFinishCounter == 2)
        {
            rollsDone++;
            playerUIs[0].SetRecentUI();
            playerUIs[1].SetRecentUI();
            isRolling = false;
            // With count 3, the third finished pair gives rollsDone 3 and the result is shown.
            // After a tie, the next click calls NextRoll again, and each later pair is judged here
            // until the totals differ.
            if(rollsDone==data.count || deciderRoll)
            {
                Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textButton.TextMeshPro, imgButton);
                if (playerUIs[0].CurrValue > playerUIs[1].CurrValue)
                {
                    deciderRoll = false;
                    textButton.text = I2.Loc.LocalizationManager.GetTranslation("Roulette.Win");
                }
                else if (playerUIs[0].CurrValue < playerUIs[1].CurrValue)
                {
                    textButton.text = I2.Loc.LocalizationManager.GetTranslation("Roulette.Lost");
                    deciderRoll = false;
                }
                else
                {
                    deciderRoll = true;
                    textButton.text = I2.Loc.LocalizationManager.GetTranslation("Battle.DecideRoll");
                }
            }
            else
            {
                // Labels the upcoming round: after the first pair rollsDone is 1, so the button
                // reads "2/3" for a three-round battle.
                int rollNum = rollsDone + 1;
                Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textButton.TextMeshPro, imgButton);
                textButton.text = I2.Loc.LocalizationManager.GetTranslation("Dialog.CaseOpen.Roll") + " " + rollNum + "/" + data.count;
            }
        }
    }

    public void OnBackPressed()
    {
        if (isRolling)
            return;

        // Leaving is allowed only once the battle is decided. Earlier back presses are ignored.
        if(rollsDone >= data.count && !deciderRoll)
        {
            EndGame();
        }
    }

    public void OnRollClicked()
    {
        if (isRolling)
            return;

        if (rollsDone >= data.count && !deciderRoll)
        {
            EndGame();
        }
        else
        {
            NextRoll();
        }
    }

    /// <summary>
    /// Pools both panels' rewards. A tie leaves deciderRoll set, so this method is reached only
    /// after a round with unequal totals.
    /// </summary>
    private void EndGame()
    {
        List<Item> items = new List<Item>();
        for (int i = 0; i < playerUIs[0].Rewards.Count; i++)
            items.Add(playerUIs[0].Rewards[i]);
        for (int i = 0; i < playerUIs[1].Rewards.Count; i++)
            items.Add(playerUIs[1].Rewards[i]);
        double totalValue = 0;
        for (int i = 0; i < items.Count; i++)
            totalValue += items[i].price;
        if(playerUIs[0].CurrValue>playerUIs[1].CurrValue)
        {
            Singleton<PlayerData>.Instance.Stats.ChangeValue(StatisticTypes.CaseBattlesWon, 1);
            Singleton<PlayerData>.Instance.Stats.ChangeValue(StatisticTypes.CaseBattlesEarnings, (float)totalValue);
            // On a win the player receives every item from both sides, and the earnings stat grows
            // by their summed price.
            Singleton<PlayerData>.Instance.Inventory.AddWeapons(items);
            Singleton<SceneManager>.Instance.Analytics.LogCasino("CaseBattle", true, 0, totalValue);
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowMultipleItems(items);
            parentScreen.SetMenuScreen();
        }
        else
        {
            // On a loss no items are added, and the earnings stat drops by the entry price that
            // CaseBattleSelect already took.
            Singleton<PlayerData>.Instance.Stats.ChangeValue(StatisticTypes.CaseBattlesEarnings, -data.price);
            Singleton<PlayerData>.Instance.Stats.ChangeValue(StatisticTypes.CaseBattlesLost, 1);
            Singleton<SceneManager>.Instance.Analytics.LogCasino("CaseBattle", false, 0, data.price);
            parentScreen.SetMenuScreen();
        }
    }

    private void NextRoll()
    {
        rollFinishCounter = 0;
        // The first round uses the reels prepared in Init. Later rounds must reset them before new
        // data is loaded.
        if (rollsDone > 0)
        {
            caseRolls[0].Init();
            caseRolls[1].Init();
        }


        // A new CaseOpen is built each round from the offer's caseId. GenerateReward(2) returns
        // one weapon per side, in panel order.
        CaseOpen caseOpen = new CaseOpen(Singleton<DatabaseManager>.Instance.GetCase(data.caseId),false);
        WeaponItem[] rewards = caseOpen.GenerateReward(2);
        // The int overload returns 5 or 6. Both reels get the same value.
        int rollTime = UnityEngine.Random.Range(5,7);
        playerUIs[0].AddReward(rewards[0]);
        caseRolls[0].InitData(caseOpen, rewards[0]);
        caseRolls[0].Roll(0,rollTime);
        playerUIs[1].AddReward(rewards[1]);
        caseRolls[1].InitData(caseOpen, rewards[1]);
        caseRolls[1].Roll(1,rollTime);
        isRolling = true;
        Util.SetButtonColor(Util.COLOR_BUTTON_RED, textButton.TextMeshPro, imgButton);
        textButton.text = I2.Loc.LocalizationManager.GetTranslation("Dialog.CaseOpen.Wait");
    }

}
