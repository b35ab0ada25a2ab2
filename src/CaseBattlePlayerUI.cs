using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One side of a case battle: the player's avatar and name, the items won in this battle and
/// their total value, which decides the winner.
/// </summary>
public class CaseBattlePlayerUI : MonoBehaviour
{
    [SerializeField] private AvatarSetter    avatar;
    [SerializeField] private TmProFontSetter textName;
    [SerializeField] private TmProFontSetter textValue;
    [SerializeField] private GameObject      goRecent;
    [SerializeField] private Image           imgRecent;
    [SerializeField] private Image           imgRecentStatrak;
    [SerializeField] private TmProFontSetter textRecentName;
    [SerializeField] private TmProFontSetter textRecentPrice;

    private List<WeaponItem> rewards = new List<WeaponItem>();
    private double currValue;

    public List<WeaponItem> Rewards
    {
        get { return rewards; }
    }

    public double CurrValue
    {
        get { return currValue; }
    }

    public void Init(AvatarData data, string playerName)
    {
        avatar.Init(data);
        textName.text = playerName;

        rewards.Clear();
        currValue = 0;
        textValue.text = Util.GetFormattedMoney(currValue);
        goRecent.SetActive(false);
    }

    public void AddReward(WeaponItem item)
    {
        rewards.Add(item);
        currValue += item.price;
    }

    /// <summary>
    /// Called when the roll has stopped, so the newest item and the total appear together with it.
    /// </summary>
    public void SetRecentUI()
    {
        WeaponItem item = rewards[rewards.Count - 1];
        WeaponTemplate template = Singleton<DatabaseManager>.Instance.GetWeapon(item.id);
        goRecent.SetActive(true);
        Util.SetWeaponImage(item, template, imgRecent);
        Util.SetWeaponNameAndIcon(item, template, textRecentName.TextMeshPro, imgRecentStatrak);
        textRecentPrice.text = Util.GetFormattedMoney(item.price);
        textValue.text = Util.GetFormattedMoney(currValue);
    }
}
