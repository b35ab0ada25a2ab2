using UnityEngine;

/// <summary>
/// The clicker's panel for the offline bot: locked until GameFeature.BotInactive, then shows the
/// pu_botinact rate (money per hour away). The payout itself is OfflineIncomeDialog's.
/// </summary>
public class BotInactive : MonoBehaviour
{
    [SerializeField] private GameObject      goLocked;
    [SerializeField] private GameObject      goWorking;
    [SerializeField] private TmProFontSetter textLocked;
    [SerializeField] private TmProFontSetter textRate;

    public void Init()
    {
        GameFeature feature = GamesConfig.GetFeature(GameFeature.Type.BotInactive);
        bool isUnlocked = feature.IsUnlocked();
        goLocked.SetActive(!isUnlocked);
        goWorking.SetActive(isUnlocked);

        if (!isUnlocked)
        {
            textLocked.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank." + feature.unlockLevel));
            return;
        }

        float perHour = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_BOTINACTIVE).GetCurrentValue();
        textRate.text = Util.GetFormattedMoney(perHour) + "/h";
    }

    public void OnHide()
    {
        goWorking.SetActive(false);
        goLocked.SetActive(false);
    }
}
