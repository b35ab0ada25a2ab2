/*
 * Renders one objective of a pin challenge inside the challenge dialog. Init stores the pin, the
 * quest and the task number. It shows either a completed mark or a start button, and builds a
 * description from two localized blocks: the objective and its restrictions. Both blocks are
 * assembled from translation keys chosen by the quest's type, its count and each restriction's
 * kind. Pressing start closes the owning dialog and opens a dialog for this single task, passing
 * on the same pin, quest and number.
 */
using UnityEngine;

public class ChallengeTaskUI : MonoBehaviour
{
    [SerializeField]
    private TmProFontSetter textTitle;
    [SerializeField]
    private TmProFontSetter textDesc;
    [SerializeField]
    private GameObject goBtnStart;
    [SerializeField]
    private GameObject goCompleted;

    private PinTemplate data;
    private PinTemplateQuest quest;
    private PinChallengeDialog dialog;
    private int taskNum;
    /// <summary>
    /// number appears in the title through the 'Chall.TaskNumb' template and is passed on unchanged
    /// when the task dialog opens.
    /// </summary>
    public void Init(PinTemplate data, PinTemplateQuest quest, int number, bool completed, PinChallengeDialog dialog)
    {
        this.data = data;
        this.quest = quest;
        this.dialog = dialog;
        taskNum = number;

        // The completed mark and the start button are exclusive: exactly one of the two is active.
        goCompleted.SetActive(completed);
        goBtnStart.SetActive(!completed);

        textTitle.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.TaskNumb"), number);
        // A blank line separates the objective block from the restrictions block.
        textDesc.text = GetObjectiveText(quest) + "\n\n" + GetRestricitonText(quest);
    }
    public void OnButtonClicked()
    {
        // The owning dialog's back action runs first, and only then is the single-task dialog
        // requested.
        dialog.OnBackPressed();
        Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowPinChallengeItemDialog(data, quest, taskNum);
    }
    private string GetObjectiveText(PinTemplateQuest quest)
    {
        // Every objective text starts with the 'Chall.Obj' heading on its own line.
        string ret = I2.Loc.LocalizationManager.GetTranslation("Chall.Obj") + "\n";

        switch (quest.type)
        {
            case PinTemplateQuest.Type.Any:
                // Each type has a singular key, used as is for a count of 1, and a plural key
                // whose placeholder takes the count; for example, a Knife quest with count 3
                // formats 'Chall.Obj.Knif' with 3.
                if (quest.count == 1)
                {
                    ret += I2.Loc.LocalizationManager.GetTranslation("Chall.Obj.Any1");
                }
                else
                {
                    ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Obj.Any"), quest.count);
                }
                break;
            case PinTemplateQuest.Type.Weapon:
                if (quest.count == 1)
                {
                    ret += I2.Loc.LocalizationManager.GetTranslation("Chall.Obj.Weap1");
                }
                else
                {
                    ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Obj.Weap"), quest.count);
                }
                break;
            case PinTemplateQuest.Type.Gloves:
                if (quest.count == 1)
                {
                    ret += I2.Loc.LocalizationManager.GetTranslation("Chall.Obj.Glo1");
                }
                else
                {
                    ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Obj.Glo"), quest.count);
                }
                break;
            case PinTemplateQuest.Type.Knife:
                if (quest.count == 1)
                {
                    ret += I2.Loc.LocalizationManager.GetTranslation("Chall.Obj.Knif1");
                }
                else
                {
                    ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Obj.Knif"), quest.count);
                }
                break;
            case PinTemplateQuest.Type.Sticker:
                if (quest.count == 1)
                {
                    ret += I2.Loc.LocalizationManager.GetTranslation("Chall.Obj.Stic1");
                }
                else
                {
                    ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Obj.Stic"), quest.count);
                }
                break;
        }
        return ret;
    }
    private string GetRestricitonText(PinTemplateQuest quest)
    {
        string ret = I2.Loc.LocalizationManager.GetTranslation("Chall.Rest") + "\n";

        // An empty restriction list prints the 'Chall.None' text and returns at once, so this
        // block then has no trailing newline.
        if (quest.restrictions.Count == 0)
        {
            ret += I2.Loc.LocalizationManager.GetTranslation("Chall.None");
            return ret;
        }

        // Each restriction adds one line followed by a newline, so the last line also ends with
        // '\n'.
        for (int i = 0; i < quest.restrictions.Count; i++)
        {
            switch (quest.restrictions[i].type)
            {
                case PinTemplateQuest.PinTemplateQuestRestriction.Type.Case:
                    // For a case restriction, value is a case id, shown as the case's name in the
                    // current language.
                    ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Rest.Case"), Singleton<DatabaseManager>.Instance.GetCase(quest.restrictions[i].value).names[Util.currLangIdx]);
                    break;
                case PinTemplateQuest.PinTemplateQuestRestriction.Type.ID:
                    // An ID restriction names a sticker when the quest collects stickers, and a
                    // weapon skin otherwise, shown as '<item type> | <skin name>'.
                    if (quest.type != PinTemplateQuest.Type.Sticker)
                    {
                        WeaponTemplate w = Singleton<DatabaseManager>.Instance.GetWeapon(quest.restrictions[i].value);
                        ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Rest.id"), ItemTypeString.ToString((ItemType)w.weaponType) + " | " + Singleton<DatabaseManager>.Instance.GetWeapon(quest.restrictions[i].value).skinNames[Util.currLangIdx]);
                    }
                    else
                    {
                        ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Rest.id"), "Sticker | " + Singleton<DatabaseManager>.Instance.GetSticker(quest.restrictions[i].value).names[Util.currLangIdx]);
                    }
                    break;
                case PinTemplateQuest.PinTemplateQuestRestriction.Type.MinValue:
                    // The minimum value is shown as formatted money.
                    ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Rest.MinVal"), Util.GetFormattedMoney(quest.restrictions[i].value));
                    break;
                case PinTemplateQuest.PinTemplateQuestRestriction.Type.Rarity:
                    // The rarity name is looked up under 'Rarity.' plus the value; for example,
                    // value 4 uses the key Rarity.4.
                    ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Rest.Rarity"), I2.Loc.LocalizationManager.GetTranslation("Rarity." + quest.restrictions[i].value));
                    break;
                case PinTemplateQuest.PinTemplateQuestRestriction.Type.Souvenir:
                    // StatTrak and souvenir restrictions use no value and print a fixed line.
                    ret += I2.Loc.LocalizationManager.GetTranslation("Chall.Rest.Souv");
                    break;
                case PinTemplateQuest.PinTemplateQuestRestriction.Type.Statrak:
                    ret += I2.Loc.LocalizationManager.GetTranslation("Chall.Rest.Stat");
                    break;
                case PinTemplateQuest.PinTemplateQuestRestriction.Type.Type:
                    // value is cast to ItemType to get the type's name.
                    ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Rest.Type"), ItemTypeString.ToString((ItemType)quest.restrictions[i].value));
                    break;
                case PinTemplateQuest.PinTemplateQuestRestriction.Type.Wear:
                    // value is a wear index, turned into its full wear name.
                    ret += string.Format(I2.Loc.LocalizationManager.GetTranslation("Chall.Rest.Wear"), Util.GetWeaponWearByIdxFull(quest.restrictions[i].value));
                    break;
            }
            ret += "\n";
        }

        return ret;
    }
}
