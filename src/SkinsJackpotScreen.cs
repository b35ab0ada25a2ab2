/*
 * Runs a skins jackpot round. The player picks a price range and an item type, stakes items
 * through a selection dialog, bots fill the pot up to 50 items, and a weighted roll picks the
 * winner. The state moves from Idle to AddingItems after the dialog closes with items, to
 * InProgress once the pot is full, to Result when JackpotRoll raises OnRollFinished, and back to
 * Idle through Reset. The big button acts on that state, and back presses reuse it outside Idle.
 * The inventory is settled when the winner is read, before the roll animates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinsJackpotScreen : BaseScreen
{
    public enum GameState
    {
        Idle,
        AddingItems,
        InProgress,
        Result
    }
    /// <summary>
    /// Filter for bot items. Skins picks the st and souv flags at random for each bot item. Statrak
    /// forces st on every item, and Souvenir forces souv on every item.
    /// </summary>
    private enum ItemType
    {
        Skins,
        Statrak,
        Souvenir
    }
    [UnityEngine.SerializeField]
    private TmProFontSetter[] textsPriceRange;
    [UnityEngine.SerializeField]
    private Image[] imgsPriceRange;
    [UnityEngine.SerializeField]
    private TmProFontSetter[] textsItemType;
    [UnityEngine.SerializeField]
    private Image[] imgsItemType;

    [UnityEngine.SerializeField]
    private TmProFontSetter textPlayerBetInfo;
    [UnityEngine.SerializeField]
    private TmProFontSetter textWinChance;
    [UnityEngine.SerializeField]
    private TmProFontSetter textMyBet;
    [UnityEngine.SerializeField]
    private TmProFontSetter textButtonBig;
    [UnityEngine.SerializeField]
    private Image imgButtonBig;
    [UnityEngine.SerializeField]
    private JackpotRoll roll;
    [UnityEngine.SerializeField]
    private GameObject goVideoAdBtn;
    [UnityEngine.SerializeField]
    private GamblingSideMenu sideMenu;

    /// <summary>
    /// Price bounds passed to the selection dialog and to bot item generation. They are set by
    /// OnItemPriceRangeClicked.
    /// </summary>
    private float minSkinPrice;
    private float maxSkinPrice;
    /// <summary>
    /// Both indices start at -1, so the first selection greys out nothing and the equality guard
    /// never rejects the first click.
    /// </summary>
    private int idxPriceRange = -1;
    private int idxItemType = -1;
    private ItemType itemType;

    /// <summary>
    /// Makes Init apply the default range and type only on the first Init, so later visits keep the
    /// player's choices.
    /// </summary>
    private bool isSetSettings = false;

    [UnityEngine.HideInInspector]
    public static GameState currentState;

    private List<Item> selectedItems;
    private List<WeaponItem> botItems;
    /// <summary>
    /// Stakes in pot order: index 0 is the player's bet and each following entry is one bot's
    /// stake. The list is passed to the roll together with the bank total.
    /// </summary>
    private List<double> probablilties;
    private double currentPlayerBet = 0;
    private double currentBank = 0;
    private int currentBetItemCount = 0;

    //Video show chance
    //Lose #N - Show Video up to #M - Reset #N
    private int videoShow = 0;
    /// <summary>
    /// Losses counted since the last video offer. An offer is made when this equals videoShow (0–3)
    /// and a rewarded ad is ready. For example, with videoShow 2 the counter goes 0→1→2 over the
    /// first two losses, and the third loss gets the offer.
    /// </summary>
    private int videoCounter = 0;
    //--

    public override void OnAwake()
    {
        base.OnAwake();
        EventManager.AddHandler(EVENT.DIALOG_CLOSE, OnDialogClose);
        // OnRollFinished is a static event, so OnDestroy removes the handler; otherwise the event
        // would keep calling into a destroyed screen.
        JackpotRoll.OnRollFinished += OnRollFinished;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.RemoveHandler(EVENT.DIALOG_CLOSE, OnDialogClose);
        JackpotRoll.OnRollFinished -= OnRollFinished;
    }

    protected override string SetTitle()
    {
        return "Skins Jackpot";
    }

    public override bool OnBackPressed()
    {
        // Outside Idle, the back key acts like the big button: it cancels while bots join,
        // collects in Result, and does nothing while the roll runs. The method always returns
        // false.
        if (currentState == GameState.Idle)
        {
            BaseSceneManager<GameSceneManager>.Instance.ScreenManager.ChangeScreen(ScreenManager.ScreenType.Gamblimg);
        }
        else
        {
            OnBigButtonClicked();
        }
        return false;
    }

    private void OnDialogClose()
    {
        // Every dialog close lands here, so only the jackpot selection dialog is handled. If it
        // closes with no items chosen, the screen stays Idle.
        if (Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().activeDialogType == Dialog.Type.JackpotSelect)
        {
            JackpotSelectDialog dialog = (JackpotSelectDialog)Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().GetDialog(Dialog.Type.JackpotSelect);
            selectedItems = dialog.selectedItems;
            if (selectedItems.Count == 0)
            {
                return;
            }

            currentPlayerBet = dialog.currentBet;

            // The bank starts with only the player's stake, so the win chance shows 100% until
            // bots add theirs.
            currentBank = currentPlayerBet;
            if (probablilties == null)
            {
                probablilties = new List<double>();
            }
            else
            {
                probablilties.Clear();
            }

            // The player's stake must come first, because index 0 is treated as the player when
            // the winner is read.
            probablilties.Add(currentPlayerBet);

            if (selectedItems.Count == 1)
            {
                textPlayerBetInfo.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("SkinJack.Added"), Util.GetFormattedMoney(currentPlayerBet));
            }
            else
            {
                textPlayerBetInfo.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("SkinJack.AddedMult"), selectedItems.Count, Util.GetFormattedMoney(currentPlayerBet));
            }
            // SetProgressBar only stores the count. After Reset the count is 0, so this sets
            // currentBetItemCount to the player's item count.
            SetProgressBar(currentBetItemCount + selectedItems.Count, true);
            currentState = GameState.AddingItems;
            textButtonBig.text = I2.Loc.LocalizationManager.GetTranslation("SkinJack.StopJack");
            Util.SetButtonColor(Util.COLOR_BUTTON_RED, textButtonBig.TextMeshPro, imgButtonBig);
            // Started by name so OnBigButtonClicked can stop it by the same name when the player
            // cancels.
            StartCoroutine("AddingItemsCoroutine");
        }
    }

    private IEnumerator AddingItemsCoroutine()
    {
        // The win chance is bet divided by bank, with two decimals. For example, a bet of 20 and a
        // bank of 100 gives 20.00%.
        textWinChance.text = (currentPlayerBet / currentBank).ToString("P2");
        sideMenu.SetBankText(Util.GetFormattedMoney(currentBank));
        sideMenu.SetPlayerText(0, Util.GetFormattedMoney(currentPlayerBet) + " / " + currentBetItemCount);
        textMyBet.text = Util.GetFormattedMoney(currentPlayerBet);

        yield return new WaitForSeconds(1f);
        int itemsToAdd = 50 - currentBetItemCount;
        int totalBotPlayers = 0;
        if (botItems == null)
        {
            botItems = new List<WeaponItem>();
        }
        else
        {
            botItems.Clear();
        }
        // Each iteration adds one bot. With more than 10 items missing, a bot adds 4–10
        // (Random.Range excludes the int upper bound). Otherwise it adds from 1 up to all that
        // remain, and the ninth bot takes everything left, so at most nine bots join. Example: the
        // player stakes 3, so 47 remain, and bots add for instance 7, 10 and 5 until 10 or fewer
        // remain. A player stake of 50 or more items means no bot joins.
        while (itemsToAdd > 0)
        {
            int add;
            if (totalBotPlayers == 8)
            {
                add = itemsToAdd;
            }
            else if (itemsToAdd > 10)
            {
                add = Random.Range(4, 11);
            }
            else
            {
                add = Random.Range(1, itemsToAdd + 1);
            }
            double botStake = 0;

            for (int i = 0; i < add; i++)
            {
                bool st;
                bool souv;
                if (itemType == ItemType.Statrak)
                {
                    st = true;
                    souv = false;
                }
                else if (itemType == ItemType.Souvenir)
                {
                    st = false;
                    souv = true;
                }
                else
                {
                    // Each Skins-mode item has a 2-in-11 chance of st. Only non-st items get a
                    // second 2-in-11 roll for souv, so the two are never set together.
                    st = Random.Range(0, 11) < 2;
                    souv = false;
                    if (!st)
                        souv = Random.Range(0, 11) < 2;
                }
                    
                WeaponTemplate template = Singleton<DatabaseManager>.Instance.GetRandomWeaponTemplate(st, souv, minSkinPrice, maxSkinPrice);
                WeaponItem item = WeaponGenerator.Generate(template, st, souv, minSkinPrice, maxSkinPrice);
                botItems.Add(item);
                // A bot's stake is the sum of each item's price and its sticker price, and each
                // item is generated within the chosen price bounds.
                botStake += item.price + item.stickerPrice;
            }

            totalBotPlayers++;

            currentBetItemCount += add;
            itemsToAdd = 50 - currentBetItemCount;
            SetProgressBar(currentBetItemCount, true);
            // Stakes are appended in join order, matching the side-menu row number totalBotPlayers
            // gives each bot.
            probablilties.Add(botStake);
            AnimatePlayerBetText(totalBotPlayers, add, botStake);
            currentBank += botStake;
            textWinChance.text = (currentPlayerBet / currentBank).ToString("P2");
            sideMenu.SetBankText(Util.GetFormattedMoney(currentBank));
            yield return new WaitForSeconds(1f);
        }

        // From here the big button ignores clicks until the roll finishes.
        currentState = GameState.InProgress;
        textButtonBig.text = I2.Loc.LocalizationManager.GetTranslation("Dialog.CaseOpen.Wait");

        roll.Init();
        // InitData picks the winner from the stakes and the bank before any animation, so the roll
        // only plays out a known result.
        roll.InitData(probablilties, currentBank);

        Singleton<PlayerData>.Instance.Stats.ChangeValue(310, 1);

        // The inventory is settled at once. A win adds every bot item, each stamped with a fresh
        // weapon counter first; a loss removes the staked items. Nothing changes the inventory
        // before this point, so cancelling during AddingItems leaves it untouched.
        if (roll.WinningPlayer == 0)
        {
            for (int i = 0; i < botItems.Count; i++)
            {
                botItems[i].timeCounter = Singleton<PlayerData>.Instance.Inventory.GetWeaponCounter();
            }
            Singleton<PlayerData>.Instance.Inventory.AddWeapons(botItems);

            Singleton<PlayerData>.Instance.Stats.ChangeValue(311, botItems.Count);
            // On a win the recorded amount is the bank minus the player's bet. On a loss it is the
            // negative bet.
            Singleton<PlayerData>.Instance.Stats.ChangeValue(313, (float)(currentBank - currentPlayerBet));
        }
        else
        {
            Singleton<PlayerData>.Instance.Inventory.RemoveWeapons(selectedItems);

            Singleton<PlayerData>.Instance.Stats.ChangeValue(312, selectedItems.Count);
            Singleton<PlayerData>.Instance.Stats.ChangeValue(313, (float)(-currentPlayerBet));
        }

        // Starts the animation with a random int from 3 to 5. OnRollFinished runs when the
        // animation ends.
        roll.Roll(Random.Range(3, 6));
    }

    private void AnimatePlayerBetText(int player, int items, double playerBet)
    {
        // Row 0 of the side menu is the player, and rows 1 and up are the bots in join order.
        sideMenu.SetPlayerText(player, Util.GetFormattedMoney(playerBet) + " / " + items);
    }

    private void OnRollFinished()
    {
        currentState = GameState.Result;
        if (roll.WinningPlayer == 0)
        {
            Singleton<SceneManager>.Instance.Analytics.LogCasino("SkinJackpot", true, 0, (currentBank - currentPlayerBet));
            
            textPlayerBetInfo.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("SkinJack.Win"), botItems.Count, Util.GetFormattedMoney((currentBank - currentPlayerBet)));
            textButtonBig.text = I2.Loc.LocalizationManager.GetTranslation("SkinJack.ShowWin");
            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textButtonBig.TextMeshPro, imgButtonBig);
        }
        else
        {
            Singleton<SceneManager>.Instance.Analytics.LogCasino("SkinJackpot", false, 0, currentPlayerBet);

            // On a loss, a video offer replaces the normal result: the counter resets and a new
            // threshold from 0 to 3 is drawn. Without an offer, the counter grows by one.
            if (Singleton<AdsManager>.Instance.IsRewardedReady() && videoCounter == videoShow)
            {
                goVideoAdBtn.SetActive(true);
                videoCounter = 0;
                videoShow = Random.Range(0, 4);

                textButtonBig.text = I2.Loc.LocalizationManager.GetTranslation("Button.Continue");
                Util.SetButtonColor(Util.COLOR_BUTTON_RED, textButtonBig.TextMeshPro, imgButtonBig);

                if (selectedItems.Count == 1)
                {
                    textPlayerBetInfo.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("SkinJack.LostOneVideo"), selectedItems.Count, Util.GetFormattedMoney(currentPlayerBet));
                }
                else
                {
                    textPlayerBetInfo.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("SkinJack.LostMultVideo"), selectedItems.Count, Util.GetFormattedMoney(currentPlayerBet));
                }
            }
            else
            {
                if (selectedItems.Count == 1)
                {
                    textPlayerBetInfo.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("SkinJack.LostOne"), selectedItems.Count, Util.GetFormattedMoney(currentPlayerBet));
                }
                else
                {
                    textPlayerBetInfo.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("SkinJack.LostMult"), selectedItems.Count, Util.GetFormattedMoney(currentPlayerBet));
                }
                textButtonBig.text = I2.Loc.LocalizationManager.GetTranslation("Button.Continue");
                Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textButtonBig.TextMeshPro, imgButtonBig);

                videoCounter++;
            }
        }
    }

    protected override void Init()
    {
        // Reset(false) returns the state to Idle without animation. Init also clears the video
        // counter and draws a new threshold.
        Reset(false);
        goVideoAdBtn.gameObject.SetActive(false);
        roll.Init();

        // The labels follow the bounds set in OnItemPriceRangeClicked. The top range is capped at
        // 10000 there but shown as open-ended.
        textsPriceRange[0].text = string.Format("{0}-{1}", Util.GetFormattedMoney(0f), Util.GetFormattedMoney(10f));
        textsPriceRange[1].text = string.Format("{0}-{1}", Util.GetFormattedMoney(10f), Util.GetFormattedMoney(50f));
        textsPriceRange[2].text = string.Format("{0}-{1}", Util.GetFormattedMoney(50f), Util.GetFormattedMoney(500f));
        textsPriceRange[3].text = string.Format("{0} +", Util.GetFormattedMoney(500f));

        videoCounter = 0;
        videoShow = Random.Range(0, 4);

        if (!isSetSettings)
        {
            isSetSettings = true;
            OnItemPriceRangeClicked(0);
            OnItemTypeClicked(0);
        }
    }

    public void OnItemPriceRangeClicked(int val)
    {
        // The range and type are locked once a round has left Idle.
        if (currentState != GameState.Idle)
            return;

        if (val == idxPriceRange)
            return;

        if (idxPriceRange >= 0)
        {
            textsPriceRange[idxPriceRange].color = Util.COLOR_TEXT_GREY;
            imgsPriceRange[idxPriceRange].sprite = Singleton<ResourcesManager>.Instance.GetCaseOpenCountSpr(false);
        }
        idxPriceRange = val;
        textsPriceRange[idxPriceRange].color = Util.COLOR_BUTTON_GREEN;
        imgsPriceRange[idxPriceRange].sprite = Singleton<ResourcesManager>.Instance.GetCaseOpenCountSpr(true);

        switch(val)
        {
            case 0:
                minSkinPrice = 0;
                maxSkinPrice = 10;
                break;
            case 1:
                minSkinPrice = 10;
                maxSkinPrice = 50;
                break;
            case 2:
                minSkinPrice = 50;
                maxSkinPrice = 500;
                break;
            case 3:
                minSkinPrice = 500;
                maxSkinPrice = 10000;
                break;
        }
    }

    public void OnItemTypeClicked(int val)
    {
        if (currentState != GameState.Idle)
            return;

        if (val == idxItemType)
            return;

        if (idxItemType >= 0)
        {
            textsItemType[idxItemType].color = Util.COLOR_TEXT_GREY;
            imgsItemType[idxItemType].sprite = Singleton<ResourcesManager>.Instance.GetCaseOpenCountSpr(false);
        }
        idxItemType = val;
        textsItemType[idxItemType].color = Util.COLOR_BUTTON_GREEN;
        imgsItemType[idxItemType].sprite = Singleton<ResourcesManager>.Instance.GetCaseOpenCountSpr(true);

        switch (val)
        {
            case 0:
                itemType = ItemType.Skins;
                break;
            case 1:
                itemType = ItemType.Statrak;
                break;
            case 2:
                itemType = ItemType.Souvenir;
                break;
        }
    }


    public void OnVideoButtonPressed()
    {
        // The counter and threshold change before the ad is shown, whether or not the completion
        // callback runs. In the callback, the staked items removed when the loss was settled are
        // added back and shown, and the round is reset.
        videoCounter = 0;
        videoShow = Random.Range(0, 4);
        Singleton<AdsManager>.Instance.ShowRewardedAd(Analytics.VIDEO_LOCATION.SkinsJackpot, () =>
        { 
            Singleton<SceneManager>.Instance.Analytics.LogVideoCompleted(Analytics.VIDEO_LOCATION.SkinsJackpot);
            Singleton<PlayerData>.Instance.Inventory.AddWeapons(selectedItems);
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowMultipleItems(selectedItems);
            Reset(true);
            goVideoAdBtn.SetActive(false);
            roll.Init();
        });
    }

    public void OnBigButtonClicked()
    {
        if (currentState == GameState.Idle)
        {
            // In Idle the button opens the selection dialog with the current bounds and the type
            // as its enum index. The round continues in OnDialogClose.
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowJackpotSelect(minSkinPrice, maxSkinPrice, (int)itemType);
        }
        else if (currentState == GameState.AddingItems)
        {
            // Cancelling while bots join stops the coroutine and resets; no items have moved yet.
            StopCoroutine("AddingItemsCoroutine");
            Reset(true);
        }
        else if (currentState == GameState.Result)
        {
            // In Result, a winning player is shown the bot items before the reset. The video
            // button is hidden after both outcomes.
            if (roll.WinningPlayer == 0)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowMultipleItems(botItems);
            }
            Reset(true);
            goVideoAdBtn.SetActive(false);
            roll.Init();
        }

    }

    private void Reset(bool anim)
    {
        // Returns the round to Idle and resets the labels, item count and button. Hiding the video
        // button and reinitialising the roll are left to the caller.
        currentState = GameState.Idle;
        sideMenu.Init(true);
        textPlayerBetInfo.text = I2.Loc.LocalizationManager.GetTranslation("SkinJack.BetItems");
        SetProgressBar(0, anim);
        textWinChance.text = (0).ToString("P2");
        textMyBet.text = Util.GetFormattedMoney(0f);
        Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textButtonBig.TextMeshPro, imgButtonBig);
        textButtonBig.text = I2.Loc.LocalizationManager.GetTranslation("SkinJack.BetItemsBtn");
    }

    private void SetProgressBar(int count, bool anim)
    {
        // Stores count as the number of items in the pot.
        currentBetItemCount = count;
    }

}
