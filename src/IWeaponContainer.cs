/// <summary>
/// Owner of WeaponItemUI cells (SkinsSubScreen, TradeupSubScreen, ApplyStickersDialog): it fills
/// each cell by index, tells the cells what a click does and hears about clicked items.
/// </summary>
public interface IWeaponContainer
{
    void InitItem(int index, WeaponItemUI weapon);
    int GetToggleIndex();
    void OnItemClicked(bool isSelected, Item item, WeaponItemUI weaponItemUI);
}
