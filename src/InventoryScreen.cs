/*
 * Switches between three sub-screens from a side menu. Indices 0 to 5 open the skins sub-screen at
 * that page, 6 opens cases and 7 opens trade-up. currIdx keeps the last page across a hide and the
 * next Init. Handlers added in Init and removed in AnimateHide refresh the menu texts on rank and
 * rename events while the screen is open.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class InventoryScreen : BaseScreen
{
    [SerializeField] private SideMenuRollText sideMenu;
    [SerializeField] private SubScreen casesScreen;
    [SerializeField] private SubScreen skinsScreen;
    [SerializeField] private SubScreen tradeUpScreen;
    private SubScreen currSubScr;
    /// <summary>
    /// Last opened side-menu index, kept while the screen is hidden so that Init can restore it.
    /// </summary>
    private int currIdx;

    protected override string SetTitle()
    {
        return "Inventory";
    }

    protected override void Init()
    {
        EventManager.AddHandler(EVENT.RANK, UpdateSidebarTexts);
        EventManager.AddHandler(EVENT.CAT_RENAME, UpdateSidebarTexts);
        
        sideMenu.Init(currIdx, -40, -20);
        
        sideMenu.OnButtonClick(currIdx);

        // On reopening, the remembered page is restored as OnSideMenuBtnClicked opens it.
        if (currIdx < 6)
        {
            currSubScr = skinsScreen;
            skinsScreen.Show(currIdx);
            casesScreen.Hide();
            tradeUpScreen.Hide();
        }
        else if (currIdx == 6)
        {
            currSubScr = casesScreen;
            skinsScreen.Hide();
            tradeUpScreen.Hide();
            casesScreen.Show(0);
        }
        else
        {
            currSubScr = tradeUpScreen;
            tradeUpScreen.Show(7);
            casesScreen.Hide();
            skinsScreen.Hide();
        }
    }

    public void OnSideMenuBtnClicked(int index)
    {
        // Choosing the tab that is already active does nothing, not even the sound.
        if (index == sideMenu.ActiveIdx)
        {
            return;
        }
        
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenu);
        sideMenu.OnButtonClick(index);

        currIdx = index;

        if (index < 6)
        {
            currSubScr = skinsScreen;
            skinsScreen.Show(index);
            casesScreen.Hide();
            tradeUpScreen.Hide();
        }
        else if (index == 6)
        {
            currSubScr = casesScreen;
            skinsScreen.Hide();
            tradeUpScreen.Hide();
            casesScreen.Show(0);
        }
        else if (index == 7)
        {
            currSubScr = tradeUpScreen;
            skinsScreen.Hide();
            casesScreen.Hide();
            tradeUpScreen.Show(0);
        }
    }

    protected override void AnimateHide()
    {
        EventManager.RemoveHandler(EVENT.RANK, UpdateSidebarTexts);
        EventManager.RemoveHandler(EVENT.CAT_RENAME, UpdateSidebarTexts);
        
        base.AnimateHide();
        
        // Only the sub-screen in use needs hiding; the others were hidden when it was chosen.
        currSubScr.Hide();
    }

    private void UpdateSidebarTexts()
    {
        sideMenu.InitTexts();
        
        // The skins top buttons are rebuilt only while that sub-screen is in use; the field is
        // cast to SkinsSubScreen to reach them.
        if (currSubScr == skinsScreen)
        {
            ((SkinsSubScreen)skinsScreen).InitTopButtons();
        }
    }

    public void OnMarketButtonClicked()
    {
        // Reset so that the inventory opens on its first page next time.
        currIdx = 0;
        BaseSceneManager<GameSceneManager>.Instance.mainMenu.SimulatePressMenuButton(ScreenManager.ScreenType.Market);
    }

    public override bool OnBackPressed()
    {
        return true;
    }
}
