/*
 * Case asset that adds drop probabilities, a statrakOnly flag and likeNormalCase.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "1", menuName = "Database/SpecialCaseTemplate", order = 1)]
public class SpecialCaseTemplate : CaseTemplate {
	public float[] probabilities;
	public bool statrakOnly = false;
	public bool likeNormalCase;
}
