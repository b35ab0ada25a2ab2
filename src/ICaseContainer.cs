/// <summary>
/// Owner of the CaseItemUI cells in a scroll list (CasesSubScreen): it fills each cell by index,
/// tells the cells what a click does and hears about selection changes.
/// </summary>
public interface ICaseContainer
{
    void InitItem(int index, CaseItemUI caseItem);
    int GetToggleIndex();
    void SelectItem(int itemId, bool select);
}
