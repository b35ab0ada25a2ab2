/*
 * One serializable pin objective: collect count items of a type, subject to every listed
 * restriction. Each restriction pairs a kind with an int value whose meaning depends on that kind.
 */
using System.Collections.Generic;

[System.Serializable]
public class PinTemplateQuest
{
    public int id;
    public Type type;
    public int count;

    public List<PinTemplateQuestRestriction> restrictions;

    public PinTemplateQuest(Type type, int count)
    {
        this.type = type;
        this.count = count;
        // Starts with no restrictions, which the task view shows as none.
        restrictions = new List<PinTemplateQuestRestriction>();
    }

    [System.Serializable]
    public class PinTemplateQuestRestriction
    {

        public Type type;
        /// <summary>
        /// Holds an id, a money amount, a rarity, a case id, an item type or a wear index; the
        /// Statrak and Souvenir kinds do not read it.
        /// </summary>
        public int value;

        public PinTemplateQuestRestriction(Type type, int value)
        {
            this.type = type;
            this.value = value;
        }
        public enum Type
        {
            ID, MinValue, Rarity, Case, Statrak, Souvenir, Type, Wear
        }
    }

    public enum Type
    {
        Any, Weapon, Sticker, Knife, Gloves
    }
}
