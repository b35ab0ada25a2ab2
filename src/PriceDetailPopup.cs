/*
 * A pop-up price table for a weapon or sticker, laid out as a header column of wear grades next to
 * one or two price columns. Each Init overload writes the columns and resizes the panel: three
 * columns when a StatTrak or souvenir column exists, two otherwise, and a shorter panel for
 * stickers. Show and Hide animate the scale with DOTween. isVisible is set at the start of Show
 * but cleared only when a closing tween finishes, so a Show call made during the closing animation
 * does nothing.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PriceDetailPopup : MonoBehaviour
{
    [SerializeField]
    private RectTransform rect;
    [SerializeField]
    private TextMeshProUGUI textPanelHeader;
    [SerializeField]
    private TextMeshProUGUI textPanel1;
    [SerializeField]
    private TextMeshProUGUI textPanel2;
    
    /// <summary>
    /// Which header this popup last wrote. The header text is only rewritten when the item kind
    /// changes.
    /// </summary>
    private bool lastTypeWeapon = true;
    /// <summary>
    /// Panel sizes in RectTransform units: width 375 fits three columns and 250 fits two.
    /// </summary>
    private static Vector2 THREE_COLS_SIZE = new Vector2(375, 175);
    private static Vector2 TWO_COLS_SIZE = new Vector2(250, 175);
    private static Vector2 STICKER_SIZE = new Vector2(250, 100);
    
    private string tmpStr;
    private bool isVisible;
    
    /// <summary>
    /// A phaseIdx of 0 or more scales each standard and StatTrak price by that phase's multiplier;
    /// a negative value uses the raw prices. Prices of zero or below print as "--". Example: a
    /// price of 100 with a multiplier of 1.5 prints the formatted 150.
    /// </summary>
    public void Init(WeaponTemplate wt, int phaseIdx)
    {
        if (!lastTypeWeapon)
        {
            textPanelHeader.text = "wear\nFN\nMW\nFT\nWW\nBS";
        }
        lastTypeWeapon = true;
        tmpStr = "Standard\n";
        for (int i = 0; i < wt.prices.Length; i++)
        {
            if (phaseIdx >= 0)
            {
                if (wt.prices[i] > 0)
                {
                    tmpStr += Util.GetFormattedMoney(wt.prices[i] * wt.phases.priceMultipliers[phaseIdx]) + "\n";
                }
                else
                {
                    tmpStr += "--\n";
                }
            }
            else
            {
                if (wt.prices[i] > 0)
                {
                    tmpStr += Util.GetFormattedMoney(wt.prices[i]) + "\n";
                }
                else
                {
                    tmpStr += "--\n";
                }
            }
        }
        textPanel1.text = tmpStr;

        // StatTrak takes precedence: a template with both flags gets only the StatTrak column.
        if (wt.statrak)
        {
            if (!textPanel2.gameObject.activeSelf)
            {
                textPanel2.gameObject.SetActive(true);
            }
            tmpStr = "StatTrak\n";
            for (int i = 0; i < wt.pricesStatrak.Length; i++)
            {
                if (phaseIdx >= 0)
                {
                    if (wt.pricesStatrak[i] > 0)
                    {
                        tmpStr += Util.GetFormattedMoney(wt.pricesStatrak[i] * wt.phases.priceMultipliers[phaseIdx]) + "\n";
                    }
                    else
                    {
                        tmpStr += "--\n";
                    }
                }
                else
                {
                    if (wt.pricesStatrak[i] > 0)
                    {
                        tmpStr += Util.GetFormattedMoney(wt.pricesStatrak[i]) + "\n";
                    }
                    else
                    {
                        tmpStr += "--\n";
                    }
                }
            }
            textPanel2.text = tmpStr;
            rect.sizeDelta = THREE_COLS_SIZE;
        }
        else if (wt.souvenier)
        {
            if (!textPanel2.gameObject.activeSelf)
            {
                textPanel2.gameObject.SetActive(true);
            }
            // Souvenir prices are not scaled by the phase multiplier.
            tmpStr = "Souvenir\n";
            for (int i = 0; i < wt.pricesSouvenier.Length; i++)
            {
                if (wt.pricesSouvenier[i] > 0)
                {
                    tmpStr += Util.GetFormattedMoney(wt.pricesSouvenier[i]) + "\n";
                }
                else
                {
                    tmpStr += "--\n";
                }
            }
            textPanel2.text = tmpStr;
            rect.sizeDelta = THREE_COLS_SIZE;
        }
        else
        {
            textPanel2.gameObject.SetActive(false);
            rect.sizeDelta = TWO_COLS_SIZE;
        }
        
    }

    /// <summary>
    /// Shows only standard prices inside [minPrice, maxPrice], bounds included. With a range of 10
    /// to 50, both 10 and 50 are printed, while 60 shows "--".
    /// </summary>
    public void Init(WeaponTemplate wt, float minPrice, float maxPrice)
    {
        if (!lastTypeWeapon)
        {
            textPanelHeader.text = "wear\nFN\nMW\nFT\nWW\nBS";
        }
        lastTypeWeapon = true;
        tmpStr = "Standard\n";
        for (int i = 0; i < wt.prices.Length; i++)
        {
            if (wt.prices[i] >= minPrice && wt.prices[i] <= maxPrice)
            {
                tmpStr += Util.GetFormattedMoney(wt.prices[i]) + "\n";
            }
            else
            {
                tmpStr += "--\n";
            }
        }
        textPanel1.text = tmpStr;
        
        textPanel2.gameObject.SetActive(false);
        rect.sizeDelta = TWO_COLS_SIZE;
    }

    public void Disable()
    {
        isVisible = false;
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// The header switches to the two-row sticker form, and a single price is shown.
    /// </summary>
    public void Init(StickerTemplate sticker)
    {
        if (lastTypeWeapon)
        {
            textPanelHeader.text = "Sticker\nPrice";
        }
        lastTypeWeapon = false;
        textPanel1.text = "Standard\n" + Util.GetFormattedMoney(sticker.price);
        textPanel2.gameObject.SetActive(false);
        rect.sizeDelta = STICKER_SIZE;
    }

    public bool IsVisible()
    {
        return isVisible;
    }

    /// <summary>
    /// Plays the same closing animation as Hide, without a callback.
    /// </summary>
    public void OnClick()
    {
        rect.DOScale(0, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            isVisible = false;
            gameObject.SetActive(false);
        });
    }

    private void SetOrientation(bool mirrored)
    {
        // The children get an x scale of -1 to cancel the root's mirrored scale set in Show, so
        // their text still reads normally. The header's sibling position switches between 0 and 2.
        Vector3 scale = mirrored ? new Vector3(-1, 1, 1) : Vector3.one;

        textPanelHeader.rectTransform.localScale = scale;
        textPanel1.rectTransform.localScale = scale;
        textPanel2.rectTransform.localScale = scale;
        textPanelHeader.transform.SetSiblingIndex(mirrored ? 2 : 0);
        
    }

    public void Show(Vector2 position)
    {
        if (isVisible)
            return;

        // A positive x mirrors the panel, and the tween target below uses an x scale of -1 in that
        // case to match SetOrientation.
        SetOrientation(position.x > 0);

        isVisible = true;
        rect.anchoredPosition = position;
        // Starts from zero scale and grows to full size with an overshooting ease.
        rect.localScale = Vector2.zero;
        rect.DOScale(new Vector3(position.x > 0 ? -1 : 1, 1, 1), 0.2f).SetEase(Ease.OutBack);

        gameObject.SetActive(true);
    }

    public void Hide(Action callback = null)
    {
        rect.DOScale(0, 0.2f).SetEase(Ease.InBack).OnComplete(()=>
        {
            isVisible = false;
            gameObject.SetActive(false);

            // The callback runs only after the popup has been deactivated.
            if (callback != null)
                callback();

        });
    }

}
