/*
 * Shop row for the premium offer: once the player is premium it hides its buy button and swaps the
 * title. It passes buy presses to ShopDialog and can show the drop details of three cases side by
 * side.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ShopPremiumItemUI : MonoBehaviour
{
    [SerializeField] Button buttonBuy = default;
    [SerializeField] TmProFontSetter textTitle = default;

    ShopDialog parent;

    public void Init(ShopDialog parent, bool isPremium)
    {
        this.parent = parent;
        buttonBuy.gameObject.SetActive(!isPremium);
        if (!isPremium)
        {
            textTitle.text = LocalizationManager.GetTranslation("Shop.Premium.Title");
        }
        else
        {
            textTitle.text = LocalizationManager.GetTranslation("Shop.Premium.TitleDone");
        }
    }

    public void OnBuyPressed()
    {
        parent.OnBuyPremiumPressed();
    }

    public void OnDropInfoPressed()
    {
        // The three templates are shown together in one multi-case detail dialog.
        Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseDetailMultiple(new CaseTemplate[] { Singleton<DatabaseManager>.Instance.GetCase(5005),
            Singleton<DatabaseManager>.Instance.GetCase(5001),Singleton<DatabaseManager>.Instance.GetCase(7003) }, false, false);
    }
}
