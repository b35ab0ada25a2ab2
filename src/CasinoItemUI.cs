/*
 * Drives one gambling-menu card whose serialized type makes it a skin jackpot, case battle or
 * multi-game casino card, with its unlock state choosing the button sprite, lock icon and
 * description. The casino card holds three small sub-game buttons; OnSmallBtnClicked swaps their
 * selected sprites and SetupSubItem re-checks the lock for the chosen sub-game. OnButtonClicked
 * does nothing while locked, otherwise changes screen or loads the casino scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CasinoItemUI : MonoBehaviour
{
    public enum Type { SkinJackpot = 0, Casino, CaseBattle }

    [SerializeField] private Type type;
    [SerializeField] private Image imgButton;
    [SerializeField] private TmProFontSetter textDesc;
    [SerializeField] private TmProFontSetter textButton;
    [SerializeField] private Image imgLock;
    [SerializeField] private Image[] btnsSmall;
    [SerializeField] private Image[] btnsSmallImages;

    private bool isUnlocked;
    /// <summary>
    /// Starts at 1, so the casino card first shows sub-game 1, which IsSelectedSubItemUnlocked maps
    /// to Roulette; 0 is Jackpot and 2 is Crash.
    /// </summary>
    private int smallSelectedIdx = 1;

    public void Init()
    {
        if (type == Type.Casino)
        {
            // All three small buttons are redrawn, so btnsSmall and btnsSmallImages need at least
            // three entries each.
            InitCasinoItem(0, smallSelectedIdx == 0);
            InitCasinoItem(1, smallSelectedIdx == 1);
            InitCasinoItem(2, smallSelectedIdx == 2);

            SetupSubItem();
        }
        else if (type == Type.SkinJackpot)
        {
            if (!GamesConfig.GetFeature(GameFeature.Type.SkinJackpot).IsUnlocked())
            {
                isUnlocked = false;
                // Locked text fills the "Basic.UnlockAt" pattern with a rank key built from the
                // unlock level, so a level of 12 would give "Rank.12".
                textDesc.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank." + GamesConfig.GetFeature(GameFeature.Type.SkinJackpot).unlockLevel));
            }
            else
            {
                isUnlocked = true;
                // The key suffix is the enum value: SkinJackpot gives "Gambling.Desc0", Casino
                // "Gambling.Desc1" and CaseBattle "Gambling.Desc2".
                textDesc.text = I2.Loc.LocalizationManager.GetTranslation("Gambling.Desc" + (int)type);
            }
        }
        else if (type == Type.CaseBattle)
        {
            if (!GamesConfig.GetFeature(GameFeature.Type.CaseBattle).IsUnlocked())
            {
                isUnlocked = false;
                textDesc.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank." + GamesConfig.GetFeature(GameFeature.Type.CaseBattle).unlockLevel));
            }
            else
            {
                isUnlocked = true;
                textDesc.text = I2.Loc.LocalizationManager.GetTranslation("Gambling.Desc" + (int)type);
            }
        }

        // Runs for every type; for the casino card it repeats what SetupSubItem already applied.
        imgButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonSprite(isUnlocked);
        imgLock.enabled = !isUnlocked;
        textButton.gameObject.SetActive(isUnlocked);
    }

    public void OnSmallBtnClicked(int idx)
    {
        // Reselecting the current button is ignored, so its sprites are not redrawn.
        if (idx == smallSelectedIdx) return;

        // The old button is reset before the index moves, otherwise two buttons would show as
        // selected.
        InitCasinoItem(smallSelectedIdx, false);
        smallSelectedIdx = idx;
        InitCasinoItem(smallSelectedIdx, true);
        SetupSubItem();
    }

    private void InitCasinoItem(int idx, bool selected)
    {
        // Index 0 of the returned array goes to the button image and index 1 to its inner image.
        var sprites = Singleton<ResourcesManager>.Instance.GetCasinoButtonSprites(idx, selected);
        btnsSmall[idx].sprite = sprites[0];
        btnsSmallImages[idx].sprite = sprites[1];
    }

    private void SetupSubItem()
    {
        // Overwrites isUnlocked, so OnButtonClicked follows the selected sub-game rather than any
        // earlier state.
        isUnlocked = IsSelectedSubItemUnlocked();
        if (isUnlocked)
        {
            textDesc.text = I2.Loc.LocalizationManager.GetTranslation("Gambling.Desc" + (int)type);
        }
        else
        {
            if (smallSelectedIdx == 0)
            {
                textDesc.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank." + GamesConfig.GetFeature(GameFeature.Type.Jackpot).unlockLevel));
            }
            else if (smallSelectedIdx == 1)
            {
                textDesc.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank." + GamesConfig.GetFeature(GameFeature.Type.Roulette).unlockLevel));
            }
            else
            {
                textDesc.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank." + GamesConfig.GetFeature(GameFeature.Type.Crash).unlockLevel));
            }
        }

        imgButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonSprite(isUnlocked);
        imgLock.enabled = !isUnlocked;
        textButton.gameObject.SetActive(isUnlocked);
    }

    private bool IsSelectedSubItemUnlocked()
    {
        switch (smallSelectedIdx)
        {
            case 0:
                return GamesConfig.GetFeature(GameFeature.Type.Jackpot).IsUnlocked();

            case 1:
                return GamesConfig.GetFeature(GameFeature.Type.Roulette).IsUnlocked();

            case 2:
                return GamesConfig.GetFeature(GameFeature.Type.Crash).IsUnlocked();
        }

        // Any index outside 0 to 2 counts as locked.
        return false;
    }

    public void OnButtonClicked()
    {
        // Locked cards play no sound and do nothing on click.
        if (isUnlocked)
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            if (type == Type.Casino)
            {
                // The sub-game index is persisted under a fixed PlayerPrefs key before the scene
                // change.
                PlayerPrefs.SetInt("kksnoitm", smallSelectedIdx);
                Singleton<SceneManager>.Instance.LoadSceneLoading("casino");
            }
            else if (type == Type.SkinJackpot)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneScreenManager().ChangeScreen(ScreenManager.ScreenType.SkinJackpot);
            }
            else if (type == Type.CaseBattle)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneScreenManager().ChangeScreen(ScreenManager.ScreenType.CaseBattle);
            }
        }
    }
}
