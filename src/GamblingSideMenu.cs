/*
 * Side panel for gambling screens that shows a bank total and one row per player, each row
 * revealed when its text is first set.
 */
using UnityEngine;

public class GamblingSideMenu : MonoBehaviour
{
    [SerializeField] private TmProFontSetter[] textsPlayers;
    [SerializeField] private RectTransform[] contentPlayers;
    [SerializeField] private TmProFontSetter textBank;

    /// <summary>
    /// inMoney picks the zero-bank format: true formats 0 as money, false formats 0 as coins. Every
    /// player row is hidden until SetPlayerText shows it.
    /// </summary>
    public void Init(bool inMoney = true)
    {
        // Loops over textsPlayers but hides contentPlayers, so contentPlayers needs at least as
        // many entries.
        for (int i = 0; i < textsPlayers.Length; i++)
        {
            contentPlayers[i].gameObject.SetActive(false);
        }

        if (inMoney)
        {
            textBank.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Gambling.Bank"), Util.GetFormattedMoney(0f));
        }
        else
        {
            textBank.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Gambling.Bank"), Util.GetFormattedCoins(0));
        }
    }

    public void SetBankText(string value)
    {
        textBank.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Gambling.Bank"), value);
    }

    public void SetPlayerText(int idx, string value)
    {
        contentPlayers[idx].gameObject.SetActive(true);
        // The shown player number is 1-based: index 0 is formatted as player 1. Rows stay visible
        // until Init hides them again.
        textsPlayers[idx].text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Gambling.Player"), idx + 1, value);
    }
}
