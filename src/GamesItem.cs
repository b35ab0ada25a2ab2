/*
 * Mini-game card that shows an unlock hint or a description and, when clicked, starts the game or
 * explains how it unlocks. Init reads the lock from GamesConfig and stores it for OnButtonClicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamesItem : MonoBehaviour
{
    public enum Type { Clicker = 0, Flappy, Defuse }

    [SerializeField] private Image imgButton;
    [SerializeField] private TmProFontSetter textButton;
    [SerializeField] private TmProFontSetter textDesc;
    [SerializeField] private Image imgLock;
    [SerializeField] private Type type;

    private bool isUnlocked;

    public void Init()
    {
        if (!GamesConfig.IsUnlockedGameType(type))
        {
            isUnlocked = false;
            textButton.gameObject.SetActive(false);
            imgLock.enabled = true;
            // Locked text uses the same rank key pattern as the gambling cards, built from the
            // game's unlock level.
            textDesc.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank."+GamesConfig.GetUnlockLevelNum(type)));
        }
        else
        {
            isUnlocked = true;
            textButton.gameObject.SetActive(true);
            imgLock.enabled = false;
            // The enum value is the key suffix, so Clicker reads "GameScr.Desc.0", Flappy ".1" and
            // Defuse ".2".
            textDesc.text = I2.Loc.LocalizationManager.GetTranslation("GameScr.Desc." + (int)type);
        }
        imgButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonSprite(isUnlocked);
    }

    public void OnButtonClicked()
    {
        if (isUnlocked)
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);

            if (type == Type.Clicker)
            {
                // Clicker is a screen in the current scene; Flappy and Defuse load their own
                // scenes.
                BaseSceneManager<GameSceneManager>.Instance.ScreenManager.ChangeScreen(ScreenManager.ScreenType.Clicker);
            }
            else if (type == Type.Flappy)
            {
                Singleton<SceneManager>.Instance.LoadSceneLoading("flappy");
            }
            else if (type == Type.Defuse)
            {
                Singleton<SceneManager>.Instance.LoadSceneLoading("defuse");
            }
        }
        else
        {
            // A locked click opens an info dialog with the game's title and full description keys
            // instead of starting it.
            BaseSceneManager<GameSceneManager>.Instance.DialogManager.ShowInfo(I2.Loc.LocalizationManager.GetTranslation("GameScr.Title." + (int)type), I2.Loc.LocalizationManager.GetTranslation("GameScr.DescFull." + (int)type), TMPro.TextAlignmentOptions.Center, false);
        }

    }
}
