/*
 * Fills one reward row from a pin reward: the reward type sets the row width, the icon sprite, the
 * icon scale and the label. Case and skin rewards use rewardValue to look up a template in the
 * database, while money shows rewardValue as the amount.
 */
using UnityEngine;
using UnityEngine.UI;
using HardCoreLib;

public class PinRewardUIItem : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTra = null;
    [SerializeField]
    private TmProFontSetter text = null;
    [SerializeField]
    private Image icon = null;


    /// <summary>
    /// A reward type other than Case, Money or Skin leaves the row as it was.
    /// </summary>
    public void Init(PinTemplate.PinTemplateReward data)
    {
        if (data.rewardType == PinTemplate.RewardType.Case)
        {
            rectTra.sizeDelta = new Vector2(400f, 90f);
            icon.rectTransform.localScale = Vector3.one * 0.6f;
            var caseTemplate = Singleton<DatabaseManager>.Instance.GetCase(data.rewardValue);
            icon.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemplate.image);
            icon.SetNativeSize();
            // Cases always get the count prefix, so a single case reads as "1x " plus its name in
            // the current language.
            text.text = data.rewardCount + "x " + caseTemplate.names[Util.currLangIdx];
        }
        else if (data.rewardType == PinTemplate.RewardType.Money)
        {
            rectTra.sizeDelta = new Vector2(250f, 90f);
            text.text = Util.GetFormattedMoney(data.rewardValue);
            icon.sprite = Singleton<ResourcesManager>.Instance.GetMoneyCoinSprite();
            icon.rectTransform.localScale = Vector3.one * 0.4f;
            icon.SetNativeSize();
        }
        else if (data.rewardType == PinTemplate.RewardType.Skin)
        {
            rectTra.sizeDelta = new Vector2(450f, 90f);
            icon.rectTransform.localScale = Vector3.one * 0.6f;
            var weaponTemplate = Singleton<DatabaseManager>.Instance.GetWeapon(data.rewardValue);
            icon.sprite = Singleton<DatabaseManager>.Instance.GetWeaponSprite(weaponTemplate.image);
            icon.SetNativeSize();
            // Only a count other than one gets the prefix; for example, a count of 2 puts "2x "
            // before the weapon name.
            if (data.rewardCount == 1)
            {
                text.text = Util.GetWeaponNameByParams(weaponTemplate, data.rewardExtraIsSTSouv, data.rewardExtraFloatIDX, true);
            }
            else
            {
                text.text = data.rewardCount + "x " + Util.GetWeaponNameByParams(weaponTemplate, data.rewardExtraIsSTSouv, data.rewardExtraFloatIDX, true);
            }
        }
    }
}
