using UnityEngine;

/// <summary>
/// Owner of ItemUISimple cells (CaseDetailDialog); a cell reports its clicked template and phase.
/// </summary>
public interface ITemplateContainer
{
    void OnItemClicked(ScriptableObject item, int phaseIdx);
}
