/*
 * Shows one upgrade in the shop grid: Init fills the lock, price, progress bar, percentage, title
 * and description from an UpgradeItem, SetButton styles the buy button by affordability and level,
 * and OnUpgradeClick spends money, raises the level and refreshes the same fields.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UpgradeItemUI : MonoBehaviour{

    [SerializeField]
    private GameObject imgLock;
    [SerializeField]
    TmProFontSetter textPrice;
    [SerializeField]
    TmProFontSetter textButtonBuy;
    [SerializeField]
    TmProFontSetter textTitle;
    [SerializeField]
    TmProFontSetter textDesc;
    [SerializeField]
    Image imgProgress;
    [SerializeField]
    Image btnBuy;

    [SerializeField]
	TmProFontSetter textPercent;


    bool isUnlocked;
    /// <summary>
    /// Full width of the progress bar, reached at level 10 because progress is level times 0.1.
    /// </summary>
    static float MAX_PROGRESS_W = 314;

    UpgradeItem upgrade;

    public void Init(UpgradeItem upgrade)
    {
        this.upgrade = upgrade;
        isUnlocked = upgrade.IsUnlocked();
        if (isUnlocked)
        {
            imgLock.SetActive(false);
            textPrice.gameObject.SetActive(true);
            textPrice.text = upgrade.GetCurrentPriceStr();
            // Level 4 gives progress 0.4, a bar 125.6 wide and a whole-number percentage text of
            // 40.
            float progress = upgrade.currLevel * 0.1f;
            imgProgress.rectTransform.sizeDelta = new Vector2(progress * MAX_PROGRESS_W, imgProgress.rectTransform.sizeDelta.y) ;
        	textPercent.gameObject.SetActive(true);
			textPercent.text = progress.ToString("P0"); 
        }
        else
        {
            // Locked items keep their progress bar width but hide the percentage and price.
            imgProgress.fillAmount = 0;
            imgLock.SetActive(true);
            textPrice.gameObject.SetActive(false);
            float progress = upgrade.currLevel * 0.1f;
            imgProgress.rectTransform.sizeDelta = new Vector2(progress * MAX_PROGRESS_W, imgProgress.rectTransform.sizeDelta.y);
			
			textPercent.gameObject.SetActive(false);
        }

        textTitle.text = this.upgrade.GetTitle();
        textDesc.text = this.upgrade.GetDesc();

        SetButton();
    }

    public void SetPosition(int col, int row)
    {
        // Grid cells are 475 wide and 125 tall with rows going down: column 1, row 2 sits at (475,
        // -250).
        GetComponent<RectTransform>().anchoredPosition = new Vector2(col * 475, row * -125);
    }

    public void SetButton()
    {
        // At maxLevel GetCurrentPrice is 0, so with non-negative money the affordable branch is
        // taken and the max-level grey style is shown.
        if (PlayerData.Instance.MoneyValue >= upgrade.GetCurrentPrice())
        {
            if (isUnlocked)
            {
                if(upgrade.currLevel < upgrade.maxLevel)
                {
                    btnBuy.sprite = ResourcesManager.Instance.GetUpgradeBtnSprite(true, true);
                    textPrice.color = Util.COLOR_TEXT_PURPLE;
                    textButtonBuy.color = Util.COLOR_TEXT_PURPLE;
                }
                else
                {
                    btnBuy.sprite = ResourcesManager.Instance.GetUpgradeBtnSprite(true, false);
                    textPrice.color = Util.COLOR_TEXT_GREY;
                    textButtonBuy.color = Util.COLOR_TEXT_GREY;
                }
                
            }
            else
            {
                // A locked but affordable item changes only the sprite; text colours keep their
                // previous values.
                btnBuy.sprite = ResourcesManager.Instance.GetUpgradeBtnSprite(false, false);
            }
        }
        else
        {
            btnBuy.sprite = ResourcesManager.Instance.GetUpgradeBtnSprite(isUnlocked, false);
            textPrice.color = Util.COLOR_TEXT_GREY;
            textButtonBuy.color = Util.COLOR_TEXT_GREY;
        }
    }

    public void OnUpgradeClick()
    {
        // Max level is rejected before the lock check; a locked item below max gets no sound and
        // no change.
        if(upgrade.currLevel >= upgrade.maxLevel){
            AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuNegative);
            return;
        }
        if (isUnlocked) {
            if (PlayerData.Instance.MoneyValue >= upgrade.GetCurrentPrice()){
                AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuPositive);
                // Money is taken and the spent amount shown at the current price before Upgrade
                // raises the level, after which the price text shows the next level's cost.
                PlayerData.Instance.ChangeMoney(-upgrade.GetCurrentPrice(), PlayerData.MoneyTypeEarn.Other);
                ClicksTextController.Instance.ShowTextPointerPos(Util.GetFormattedMoney(upgrade.GetCurrentPrice()), ClicksTextController.COLOR_MONEY_NEG);
                upgrade.Upgrade();
                textPrice.text = upgrade.GetCurrentPriceStr();
                float progress = upgrade.currLevel * 0.1f;
				textPercent.text = progress.ToString("P0");
                // UPGRADE_BUY is broadcast only once the 0.2 second bar tween completes.
                imgProgress.rectTransform.DOSizeDelta(new Vector2(progress * MAX_PROGRESS_W, imgProgress.rectTransform.sizeDelta.y), 0.2f).OnComplete(() => {
                    EventManager.Broadcast(EVENT.UPGRADE_BUY);
                });

                // Analytics receives the new level; nothing here calls Save on the item.
                SceneManager.Instance.Analytics.LogUpgrade(upgrade.key, upgrade.currLevel);

            }
            else
            {
                AudioManager.Instance.PlaySound(AudioManager.Instance.soundMenuNegative);
            }
        }
    }

}
