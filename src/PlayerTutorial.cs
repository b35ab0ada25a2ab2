/*
 * Tracks whether the player has created a profile and finished each of four tutorials, each as a
 * BoolSave under its own key. The constructor picks the starting values, CompleteTutorial marks a
 * tutorial done, and Save writes all five flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerTutorial {

    public const string KEY_PROFILECREATED = "ptprflcrt";
    public const string KEY_TUT_CLICKER = "pttutclckr";
    public const string KEY_TUT_OPENCASE = "pttutopncaste";
    public const string KEY_TUT_UPGRADES = "pttutupgrads";
    public const string KEY_TUT_INVENTORY = "pttutoinvetr";

    private BoolSave profileCreated;
    private BoolSave tutorialClicker;
    private BoolSave tutorialOpenCase;
    private BoolSave tutorialUpgrades;
    private BoolSave tutorialInventory;

    public PlayerTutorial(bool isNewPlayer, string playerName)
    {
        // A returning player starts with every tutorial flag true, and the profile flag is true
        // only if the name differs from Util.DEFAULT_PLAYER_NAME.
        if (isNewPlayer == false)
        {
			// playerName must not be null here, since Equals is called on it.
			if(playerName.Equals(Util.DEFAULT_PLAYER_NAME))
			{
				profileCreated = new BoolSave(KEY_PROFILECREATED, false, EVENT.NONE);
			}
			else
			{
				profileCreated = new BoolSave(KEY_PROFILECREATED, true, EVENT.NONE);
			}
            tutorialClicker = new BoolSave(KEY_TUT_CLICKER, true, EVENT.NONE);
            tutorialOpenCase = new BoolSave(KEY_TUT_OPENCASE, true, EVENT.NONE);
            tutorialUpgrades = new BoolSave(KEY_TUT_UPGRADES, true, EVENT.NONE);
            tutorialInventory = new BoolSave(KEY_TUT_INVENTORY, true, EVENT.NONE);
        }
        else
        {
			// A new player starts with every flag false.
			profileCreated = new BoolSave(KEY_PROFILECREATED, false, EVENT.NONE);
            tutorialClicker = new BoolSave(KEY_TUT_CLICKER, false, EVENT.NONE);
            tutorialOpenCase = new BoolSave(KEY_TUT_OPENCASE, false, EVENT.NONE);
            tutorialUpgrades = new BoolSave(KEY_TUT_UPGRADES, false, EVENT.NONE);
            tutorialInventory = new BoolSave(KEY_TUT_INVENTORY, false, EVENT.NONE);
        }
    }

    public BoolSave ProfileCreateCompleted
    {
        get { return profileCreated; }
    }

    public BoolSave TutorialClickerCompleted
    {
        get { return tutorialClicker; }
    }

    public BoolSave TutorialOpenCaseCompleted
    {
        get { return tutorialOpenCase; }
    }

    public BoolSave TutorialUpgradesCompleted
    {
        get { return tutorialUpgrades; }
    }

    public BoolSave TutorialInventoryCompleted
    {
        get { return tutorialInventory; }
    }

    public void Save()
    {
		// All five flags are written, including profileCreated, which CompleteTutorial never sets.
		profileCreated.Save();
		tutorialClicker.Save();
		tutorialOpenCase.Save();
		tutorialInventory.Save();
		tutorialUpgrades.Save();
    }

    public void CompleteTutorial(TutorialManager.TutorialType type)
    {
        // Types not listed change nothing, and Save is not called here.
        switch (type)
        {
            case TutorialManager.TutorialType.CaseOpen:
				tutorialOpenCase.Set(true);
                break;
            case TutorialManager.TutorialType.Clicker:
				tutorialClicker.Set(true);
                break;
            case TutorialManager.TutorialType.Inventory:
				tutorialInventory.Set(true);
                break;
            case TutorialManager.TutorialType.Upgrades:
				tutorialUpgrades.Set(true);
                break;
        }
    }
}
