/*
 * Editor-creatable asset that lists weapon ids in four tier arrays.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "weaponList", menuName = "Database/WeaponIdList", order = 1)]
public class WeaponList : ScriptableObject {
    public int[] idsTier1;
    public int[] idsTier2;
    public int[] idsTier3;
    public int[] idsTier4;
}
