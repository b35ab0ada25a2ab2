/*
 * Shows the items from a case opening as a row of cards and lets the player sell one or all of
 * them. Init reuses or creates card instances, lays them out centred, plays a drop sound for the
 * highest rarity and starts ShowItems. ShowItems waits for the last card's reveal, then shows the
 * buttons and selects the first card. OnItemClicked moves the button group under the chosen card
 * and updates the sell label. OnSellClicked nulls the sold slot and moves to the next unsold item,
 * closing the dialog when none remain; items and cards share indices throughout.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CaseOpenResultNew : Dialog
{
    [SerializeField] BigCardItem itemPrefab = null;
    [SerializeField] RectTransform rectContentParent = null;
    [SerializeField] RectTransform goButtons = null;
    [SerializeField] TmProFontSetter textSell = null;
    [SerializeField] TmProFontSetter textSellAll = null;

    /// <summary>
    /// Indexed in step with cards; a slot becomes null once its item is sold, and the sell-all
    /// total and the next-item search both skip null slots.
    /// </summary>
    Item[] items;

    /// <summary>
    /// -1 means no card is selected; ShowItems sets it so the first OnItemClicked(0) passes the
    /// same-index check and skips Deselect.
    /// </summary>
    int currentSelectedItem = 0;

    /// <summary>
    /// Card pool kept across Init calls: it only grows, and cards past the current item count are
    /// hidden rather than destroyed.
    /// </summary>
    List<BigCardItem> cards = new List<BigCardItem>();

    protected override void OnBackPressedInternal()
    {
        Singleton<AdsManager>.Instance.ShowInterstitial(Analytics.VIDEO_LOCATION.CaseOpenResult);
        Hide();
    }

    /// <summary>
    /// Snaps the body into place with no tween and leaves stateActive false, so back presses are
    /// ignored until ShowItems finishes the reveal.
    /// </summary>
    protected override void AnimationShow()
    {
        body.anchoredPosition = Dialog.showPos;
    }

    /// <summary>
    /// Hides at once instead of tweening, but still disables raycasting and the canvas and notifies
    /// the dialog manager, as the base class does when its tween completes.
    /// </summary>
    protected override void AnimationHide()
    {
        body.anchoredPosition = Dialog.hidePos;
        cRaycaster.enabled = false;
        canvas.enabled = false;
        SceneManager.Instance.GetActiveSceneDialogManager().OnDialogHide();
    }

    public void Init(Item[] items)
    {
        goButtons.gameObject.SetActive(false);
        this.items = items;
        if (cards.Count < items.Length)
        {
            for (int i = cards.Count; i < items.Length; i++)
            {
                cards.Add(Instantiate(itemPrefab, rectContentParent.transform, false));
            }
        }
        else if (cards.Count > items.Length)
        {
            for (int i = items.Length; i < cards.Count; i++)
            {
                cards[i].gameObject.SetActive(false);
            }
        }

        // Centres the row on x = 0 at 310 per card: 3 items start at -310 and give -310, 0, 310; 4
        // items start at -620 + 155 = -465 and give -465, -155, 155, 465.
        float currX = (items.Length / 2) * -310f;
        if (items.Length % 2 == 0)
        {
            currX += 155f;
        }
        for (int i = 0; i < items.Length; i++)
        {
            // The first point is 200 right of and 850 below the card's resting position (currX,
            // 0).
            cards[i].SetPositions(new Vector2(currX + 200f, -850f), new Vector2(currX, 0f));

            currX += 310f;
        }
        // Tracks the highest rarity so one drop sound matches the best item.
        int maxRarity = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].rarity > maxRarity)
            {
                maxRarity = items[i].rarity;
            }
            cards[i].gameObject.SetActive(true);
            cards[i].Init(this, items[i], i);
        }

        AudioManager.Instance.PlayDropSound(maxRarity);

        // OnItemClicked later reads this height to place the buttons below the row.
        rectContentParent.sizeDelta = new Vector2(items.Length * 310f, 445f);

        SetTextSellAll();

        StartCoroutine(ShowItems());
    }

    void SetTextSellAll()
    {
        // Weapons add their sticker price to the base price; null (already sold) slots add
        // nothing.
        double currPrice = 0;

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != null)
            {
                if (items[i] is WeaponItem)
                {
                    currPrice += (items[i].price + ((WeaponItem)items[i]).stickerPrice);
                }
                else
                {
                    currPrice += items[i].price;
                }
            }
        }
        textSellAll.text = string.Format(LocalizationManager.GetTranslation("Button.SellAll.Format"), Util.GetFormattedMoney(currPrice));
    }

    /// <summary>
    /// All reveals start together but only the last is awaited, so items must hold at least one
    /// entry, because the last card is read at index items.Length - 1.
    /// </summary>
    IEnumerator ShowItems()
    {
        for (int i = 0; i < items.Length - 1; i++)
        {
            StartCoroutine(cards[i].Show());
        }
        yield return cards[items.Length - 1].Show();

        stateActive = true;
        goButtons.gameObject.SetActive(true);

        currentSelectedItem = -1;
        OnItemClicked(0);
    }

    /// <summary>
    /// Clicking the selected card again returns with no sound or relayout.
    /// </summary>
    public void OnItemClicked(int index)
    {
        if (currentSelectedItem == index)
        {
            return;
        }

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        // x is the card's x scaled by the content scale; y is 40 below the content's bottom edge,
        // taken as its centre y minus half its scaled height.
        goButtons.anchoredPosition = new Vector2(cards[index].GetX() * rectContentParent.localScale.x, rectContentParent.anchoredPosition.y - 40f - (rectContentParent.sizeDelta.y / 2f) * rectContentParent.localScale.y);

        if (currentSelectedItem >= 0)
        {
            cards[currentSelectedItem].Deselect();
        }
        currentSelectedItem = index;
        cards[currentSelectedItem].Select();

        if (items[currentSelectedItem] is WeaponItem)
        {
            double price = items[currentSelectedItem].price + ((WeaponItem)items[currentSelectedItem]).stickerPrice;
            textSell.text = string.Format(LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(price));
        }
        else
        {
            textSell.text = string.Format(LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(items[currentSelectedItem].price));
        }
    }

    /// <summary>
    /// Shares through whichever scene manager owns the active scene, passing an empty string.
    /// </summary>
    public void OnShareClicked()
    {
        if (SceneManager.Instance.ActiveScene == SceneManager.Scene.Casino)
        {
            StartCoroutine(CasinoSceneManager.Instance.ShareScreenshot(string.Empty));
        }
        else
        {
            StartCoroutine(GameSceneManager.Instance.ShareScreenshot(string.Empty));
        }
    }

    public void OnSellAllClicked()
    {
        double price = 0;

        // Only non-null items are gathered, so items already sold one by one are not removed from
        // the inventory again.
        List<Item> itemsRemove = new List<Item>();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != null)
            {
                itemsRemove.Add(items[i]);
                if (items[i] is WeaponItem)
                {
                    price += (items[i].price + ((WeaponItem)items[i]).stickerPrice);
                }
                else
                {
                    price += items[i].price;
                }
            }
        }
        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        // The total is summed as a double and narrowed to float for ChangeMoney.
        PlayerData.Instance.ChangeMoney((float)price, PlayerData.MoneyTypeEarn.Other);
        ClicksTextController.Instance.ShowTextPointerPos(Util.GetFormattedMoney(price), ClicksTextController.COLOR_MONEY);
        PlayerData.Instance.Inventory.RemoveWeapons(itemsRemove);

        // Goes through OnBackPressed, which acts only while stateActive and then shows the
        // interstitial before hiding.
        OnBackPressed();
    }

    public void OnSellClicked()
    {
        double price = items[currentSelectedItem].price;
        if (items[currentSelectedItem] is WeaponItem)
        {
            price += ((WeaponItem)items[currentSelectedItem]).stickerPrice;
        }

        AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
        PlayerData.Instance.ChangeMoney((float)price, PlayerData.MoneyTypeEarn.Other);
        ClicksTextController.Instance.ShowTextPointerPos(Util.GetFormattedMoney(price), ClicksTextController.COLOR_MONEY);
        PlayerData.Instance.Inventory.RemoveWeapon(items[currentSelectedItem]);
        // Nulling the slot keeps indices aligned with cards while marking the item sold.
        items[currentSelectedItem] = null;
        cards[currentSelectedItem].Remove();

        // Selects the lowest-index unsold item and refreshes the sell-all total; if every slot is
        // null, the dialog closes instead.
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != null)
            {
                SetTextSellAll();

                OnItemClicked(i);
                return;
            }
        }
        OnBackPressed();
    }
}
