/// <summary>
/// Receives the clicks of an InventoryButtonGroup by button index, 0 to 2.
/// </summary>
public interface IButtonGroupHandler
{
    void OnGroupButtonClicked(int idx);
}
