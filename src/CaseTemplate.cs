/*
 * Editor-creatable data asset holding a case's id, type, image, unlock level, names, contained
 * item ids and prices.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "1", menuName = "Database/CaseTemplate", order = 1)]
public class CaseTemplate : ScriptableObject {
    public int id;
    public CaseType caseType;
    public string image;
    public bool isSouv;
    public int unlLevel;
    public string[] names;
    public int[] items;
    public float[] price;
}
