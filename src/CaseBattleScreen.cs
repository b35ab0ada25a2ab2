/*
 * Switches a case battle screen between a selection panel and a roll panel, tracking which one is
 * shown in the static currState. Each show starts on the selection panel, and picking a case moves
 * to the roll panel. The back button leaves the screen from the menu or is passed to the roll
 * panel during play.
 */
using UnityEngine;
using DG.Tweening;

public class CaseBattleScreen : BaseScreen
{
    public enum BattleState
    {
        None,
        Menu,
        Play
    }

    #region Fields

    [SerializeField]
    CaseBattleSelect stateSelect;

    [SerializeField]
    CaseBattleRoll stateRoll;

    /// <summary>
    /// Static, so its value is shared and can be read without an instance.
    /// </summary>
    public static BattleState currState = BattleState.None;

    #endregion

    public override bool OnBackPressed()
    {
        if (currState == BattleState.Menu)
        {
            BaseSceneManager<GameSceneManager>.Instance.ScreenManager.ChangeScreen(ScreenManager.ScreenType.Gamblimg);
        }
        else if (currState == BattleState.Play)
        {
            stateRoll.OnBackPressed();
        }

        // Returns false in every state, while the other screens here return true.
        return false;
    }

    protected override void AnimateHide()
    {
        // Reset to None so code reading the static state sees no battle once the screen hides.
        currState = BattleState.None;

        base.AnimateHide();
    }

    protected override void Init()
    {
        SetMenuScreen();
    }

    public void SetRollSceen(CaseBattleCase data)
    {
        currState = BattleState.Play;

        stateSelect.gameObject.SetActive(false);
        stateRoll.gameObject.SetActive(true);
        stateRoll.Init(data, this);
    }

    public void SetMenuScreen()
    {
        currState = BattleState.Menu;

        stateRoll.gameObject.SetActive(false);

        stateSelect.gameObject.SetActive(true);
        stateSelect.Init(this);
    }
}
