/*
 * Case asset that adds drop probabilities, a statrakOnly flag, and phase names with their own
 * probabilities.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "1", menuName = "Database/SpecialPatternCaseTemplate", order = 1)]
public class SpecialPatternCaseTemplate : CaseTemplate {
	public bool statrakOnly = false;
	public float[] probabilities;
    public string[] phaseNames;
    public float[] phaseProbabilities;
}
