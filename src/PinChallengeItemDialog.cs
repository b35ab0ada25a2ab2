using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One task of a pin challenge: lists the inventory items of the task's type that pass all its
/// restrictions, and hands in quest.count of them to complete the task. The challenge dialog
/// closed to open this one, so leaving goes back to it.
/// </summary>
public class PinChallengeItemDialog : Dialog, IWeaponContainer
{
    [SerializeField] private LoopVerticalScrollRect scroll;
    [SerializeField] private TmProFontSetter textTitle;
    [SerializeField] private TmProFontSetter textTask;
    [SerializeField] private TmProFontSetter textSelected;
    [SerializeField] private TmProFontSetter textNone;
    [SerializeField] private Image imgButton;
    [SerializeField] private TmProFontSetter textButton;

    private PinTemplate data;
    private PinTemplateQuest quest;
    private List<Item> items;
    private readonly List<Item> selectedItems = new List<Item>();

    public void Init(PinTemplate data, PinTemplateQuest quest, int taskNum)
    {
        this.data = data;
        this.quest = quest;
        selectedItems.Clear();

        PlayerInventory inventory = Singleton<PlayerData>.Instance.Inventory;
        switch (quest.type)
        {
            case PinTemplateQuest.Type.Weapon:
                items = inventory.GetGunsOnly();
                break;
            case PinTemplateQuest.Type.Knife:
                items = inventory.GetKnifes();
                break;
            case PinTemplateQuest.Type.Gloves:
                items = inventory.GetGloves();
                break;
            case PinTemplateQuest.Type.Sticker:
                items = inventory.GetStickersAsItem();
                break;
            default:
                // A copy, because the handed-in items are removed from the inventory list.
                items = new List<Item>(inventory.Weapons);
                break;
        }
        // Every restriction must hold, so each one narrows the list further.
        for (int i = 0; i < quest.restrictions.Count; i++)
        {
            items = inventory.FilterItemsBy(items, quest.restrictions[i].type, quest.restrictions[i].value);
        }

        textTitle.text = data.names[Util.currLangIdx];
        textTask.text = string.Format(LocalizationManager.GetTranslation("Chall.TaskNumb"), taskNum);
        textNone.gameObject.SetActive(items.Count == 0);
        SetTexts();

        scroll.ClearCells();
        scroll.contentController = this;
        scroll.totalCount = items.Count;
        scroll.enabled = true;
        scroll.RefillCells();
    }

    private void SetTexts()
    {
        textSelected.text = string.Format(LocalizationManager.GetTranslation("Skins.Selected"), selectedItems.Count, quest.count);
        if (selectedItems.Count == quest.count)
        {
            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textButton.TextMeshPro, imgButton);
        }
        else
        {
            Util.SetButtonColor(Util.COLOR_BUTTON_RED, textButton.TextMeshPro, imgButton);
        }
    }

    public void InitItem(int index, WeaponItemUI weapon)
    {
        Item item = items[index];
        if (item is WeaponItem)
        {
            weapon.Init(Singleton<DatabaseManager>.Instance.GetWeapon(item.id), (WeaponItem)item);
        }
        else
        {
            weapon.Init(Singleton<DatabaseManager>.Instance.GetSticker(item.id), (StickerItem)item);
        }
        weapon.SetSelected(selectedItems.Contains(item));
    }

    public void OnItemClicked(bool isSelected, Item item, WeaponItemUI weaponItemUI)
    {
        // The task takes exactly quest.count items; a further pick is undone.
        if (isSelected && selectedItems.Count == quest.count)
        {
            weaponItemUI.SetSelected(false);
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
            return;
        }

        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        if (isSelected && !selectedItems.Contains(item))
        {
            selectedItems.Add(item);
        }
        else if (!isSelected && selectedItems.Contains(item))
        {
            selectedItems.Remove(item);
        }
        SetTexts();
    }

    public int GetToggleIndex()
    {
        // Tiles toggle their selection.
        return 0;
    }

    /// <summary>
    /// Hands in the selected items: they leave the inventory and the task is recorded as done.
    /// </summary>
    public void OnCompletePressed()
    {
        if (!stateActive)
        {
            return;
        }
        if (selectedItems.Count != quest.count)
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
            return;
        }

        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Singleton<PlayerData>.Instance.Inventory.RemoveWeapons(selectedItems);
        Singleton<PlayerData>.Instance.Pins.SetCompletedTask(data.id, quest.id);
        selectedItems.Clear();
        // The challenge list refreshes its progress on PINUSE.
        EventManager.Broadcast(EVENT.PINUSE);
        OnBackPressedInternal();
    }

    protected override void OnBackPressedInternal()
    {
        scroll.ClearCells();
        Hide();
        Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowPinChallengeDialog(data);
    }
}
