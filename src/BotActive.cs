using UnityEngine;

/// <summary>
/// The clicker's auto-clicker: once GameFeature.BotActive is unlocked it earns the pu_botactive
/// value every second while the Clicker screen is shown. Earnings are paid each second and shown
/// in the earned label; the total of the visit is reset when the screen hides.
/// </summary>
public class BotActive : MonoBehaviour
{
    [SerializeField] private GameObject      goLocked;
    [SerializeField] private GameObject      goWorking;
    [SerializeField] private TmProFontSetter textLocked;
    [SerializeField] private TmProFontSetter textRate;
    [SerializeField] private TmProFontSetter textEarned;

    private const float PAY_INTERVAL = 1f;

    private bool  isUnlocked;
    private float perSecond;
    private float timer;
    private float earned;

    public void Init()
    {
        GameFeature feature = GamesConfig.GetFeature(GameFeature.Type.BotActive);
        isUnlocked = feature.IsUnlocked();
        goLocked.SetActive(!isUnlocked);
        goWorking.SetActive(isUnlocked);
        timer = 0;
        earned = 0;

        if (!isUnlocked)
        {
            textLocked.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank." + feature.unlockLevel));
            return;
        }

        perSecond = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_BOTACTIVE).GetCurrentValue();
        textRate.text = Util.GetFormattedMoney(perSecond, "N4") + "/s";
        textEarned.text = Util.GetFormattedMoney(earned);
    }

    public void OnUpdate()
    {
        if (!isUnlocked)
        {
            return;
        }

        timer += Time.deltaTime;
        if (timer < PAY_INTERVAL)
        {
            return;
        }
        timer -= PAY_INTERVAL;

        earned += perSecond;
        Singleton<PlayerData>.Instance.ChangeMoney(perSecond, PlayerData.MoneyTypeEarn.BotActive);
        textEarned.text = Util.GetFormattedMoney(earned);
    }

    public void OnHide()
    {
        timer = 0;
        earned = 0;
    }
}
