/*
 * Asset describing one pin challenge: localized names, a category, the objectives to complete, the
 * rewards granted on claim and the player rank at which it unlocks.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "1", menuName = "Database/Pins", order = 1)]
public class PinTemplate : ScriptableObject
{
    public int id;
    public string[] names;
    public int category;
    public List<PinTemplateQuest> objectives;
    public List<PinTemplateReward> rewards;
    public int unlockLevel;
    [System.Serializable]
    public class PinTemplateReward
    {
        public RewardType rewardType;
        /// <summary>
        /// Holds a money amount, a case id or a weapon id, depending on rewardType; rewardCount
        /// applies to cases and skins, and the float index and flag apply to skins only.
        /// </summary>
        public int rewardValue;
        public int rewardCount;
        public int rewardExtraFloatIDX;
        public bool rewardExtraIsSTSouv;
    }
    public enum RewardType
    {
        Case,
        Money,
        Skin,
    }
}
