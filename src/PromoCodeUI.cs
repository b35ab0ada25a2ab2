/*
 * Redeems promo codes through FirebaseController and remembers redeemed codes locally. Used codes
 * are kept lower-cased as one comma-joined string in ObscuredPrefs, and InitSavedCodes splits that
 * string into usedCodes and lists them in a label. OnOkClicked rejects empty input, the offline
 * state and codes already in that list. It then locks the input and button, waits for the server
 * result, grants money or a weapon, records the code and unlocks the controls.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PromoCodeUI : MonoBehaviour
{
    [SerializeField] TMP_InputField input = default;
    [SerializeField] TmProFontSetter textDesc = default;
    [SerializeField] TmProFontSetter textPast = default;
    [SerializeField] Button button = default;

    /// <summary>
    /// True from the server request until its callback, so extra presses in between are ignored.
    /// </summary>
    private bool isChecking;

    public const string KEY_PROMO = "prm_cde2";
    private string[] usedCodes;
    /// <summary>
    /// Source of truth for used codes; usedCodes and the label are rebuilt from it.
    /// </summary>
    private string usedCodesRaw;

    public void Init()
    {
        textDesc.text = string.Empty;
        InitSavedCodes();
    }

    private void InitSavedCodes()
    {
        // Example: a stored "abc,xyz" gives usedCodes {"abc","xyz"} and a label made of the
        // PastCodes text followed by "abc, xyz"; no separator follows the last code.
        usedCodesRaw = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(KEY_PROMO, string.Empty);
        if(usedCodesRaw != string.Empty)
        {
            usedCodes = usedCodesRaw.Split(',');
            textPast.text = LocalizationManager.GetTranslation("Promo.PastCodes");
            for (int i = 0; i < usedCodes.Length; i++)
            {
                if(i < usedCodes.Length - 1)
                {

                    textPast.text += usedCodes[i] + ", ";
                }
                else
                {
                    textPast.text += usedCodes[i];
                }
            }
        }
        else
        {
            // With nothing stored the array is empty, so the duplicate loop in OnOkClicked does
            // nothing; the past-codes label is left as it was.
            usedCodes = new string[0];
        }
    }

    public void OnOkClicked()
    {
        if (isChecking)
            return;

        if (input.text == string.Empty)
        {
            isChecking = false;
            textDesc.text = LocalizationManager.GetTranslation("Promo.InputEmpty");

            // The scale is reset on completion so that a shake does not leave the label at an odd
            // size before the next one.
            textDesc.rectTransform.DOShakeScale(0.3f, 0.5f, 30).OnComplete(() => textDesc.rectTransform.localScale = Vector3.one);

            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
            return;
        }

        if (Singleton<InternetReachabilityWrapper>.Instance.GetState() != InternetReachabilityWrapper.State.Online)
        {
            isChecking = false;
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
            textDesc.text = LocalizationManager.GetTranslation("Promo.Internet");
            textDesc.rectTransform.DOShakeScale(0.3f, 0.5f, 30).OnComplete(() => textDesc.rectTransform.localScale = Vector3.one);
            return;
        }

        for (int i = 0; i < usedCodes.Length; i++)
        {
            // Stored codes are lower-case, so the input is lower-cased before comparing; a match
            // returns without playing a sound.
            if (input.text.ToLower() == usedCodes[i])
            {
                textDesc.text = LocalizationManager.GetTranslation("Promo.AlreadyUsed");
                textDesc.rectTransform.DOShakeScale(0.3f, 0.5f, 30).OnComplete(() => textDesc.rectTransform.localScale = Vector3.one);
                return;
            }
        }

        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        isChecking = true;
        textDesc.text = LocalizationManager.GetTranslation("Promo.Wait");
        input.interactable = false;
        button.interactable = false;
        // The raw input text, not the lower-cased one, is sent. input.text is read again inside
        // the callback, which works because the field stays locked and is cleared only after the
        // switch.
        Singleton<FirebaseController>.Instance.CheckPromoCode(input.text, (result, value, extras) => {
            switch (result)
            {
                case FirebaseController.promoCodeResultState.SuccessMoney:
                    textDesc.text = string.Format(LocalizationManager.GetTranslation("Promo.SuccReward"), Util.GetFormattedMoney(value));
                    Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowInfo(LocalizationManager.GetTranslation("Promo.Claimed"),
                        string.Format(LocalizationManager.GetTranslation("Promo.Message"), Util.GetFormattedMoney(value)), TMPro.TextAlignmentOptions.Center, false);
                    Singleton<PlayerData>.Instance.ChangeMoney((float)value, PlayerData.MoneyTypeEarn.Other);
                    Singleton<SceneManager>.Instance.Analytics.LogPromoCodeUsed(input.text.ToLower());

                    // A comma is added only between entries, so the string never starts with one;
                    // saving and then re-running InitSavedCodes refreshes usedCodes and the label.
                    if(usedCodesRaw == string.Empty)
                    {
                         usedCodesRaw += input.text.ToLower();
                    }
                    else
                    {
                        usedCodesRaw += "," + input.text.ToLower();
                    }
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(KEY_PROMO, usedCodesRaw);
                    InitSavedCodes();
                    break;
                case FirebaseController.promoCodeResultState.SuccessWeapon:
                    // For weapon rewards, value is the weapon id and extras selects the random
                    // float passed to WeaponGenerator.
                    int weaponId = (int)value;
                    WeaponTemplate weaponTemplate = Singleton<DatabaseManager>.Instance.GetWeapon(weaponId);
                    WeaponItem weaponItem = WeaponGenerator.Generate(weaponTemplate, false, false, WeaponGenerator.GetRandomFloatByIndex(extras));
                    Singleton<PlayerData>.Instance.Inventory.AddWeapon(weaponItem, true);
                    textDesc.text = string.Format(LocalizationManager.GetTranslation("Promo.Succ"), ItemTypeString.ToString((ItemType)weaponTemplate.weaponType) + " |\n" + weaponTemplate.skinNames[Util.currLangIdx]);
                    Singleton<SceneManager>.Instance.Analytics.LogPromoCodeUsed(input.text.ToLower());

                    if (usedCodesRaw == string.Empty)
                    {
                        usedCodesRaw += input.text.ToLower();
                    }
                    else
                    {
                        usedCodesRaw += "," + input.text.ToLower();
                    }
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(KEY_PROMO, usedCodesRaw);
                    InitSavedCodes();
                    break;
                // Full, unknown and failed codes only show a message; nothing is recorded, so the
                // same code can be tried again.
                case FirebaseController.promoCodeResultState.Full:
                    textDesc.text = LocalizationManager.GetTranslation("Promo.Expired");
                    textDesc.rectTransform.DOShakeScale(0.3f, 0.5f, 30).OnComplete(() => textDesc.rectTransform.localScale = Vector3.one);
                    break;
                case FirebaseController.promoCodeResultState.DoesntExist:
                case FirebaseController.promoCodeResultState.Error:
                    textDesc.text = LocalizationManager.GetTranslation("Promo.Invalid");
                    textDesc.rectTransform.DOShakeScale(0.3f, 0.5f, 30).OnComplete(() => textDesc.rectTransform.localScale = Vector3.one);
                    break;
            }
            // Every result ends here, unlocking the controls and clearing the input.
            isChecking = false;
            input.interactable = true;
            button.interactable = true;
            input.text = string.Empty;
        }); 
    }
}
