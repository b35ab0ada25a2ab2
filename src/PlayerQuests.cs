/*
 * Keeps up to three quest slots for the player and picks each new quest at random from a fixed
 * list of QuestTemplate entries. The list is filtered by the player's rank, by the template's slot
 * check and by the quest types already active. Slot 0 is filled when no save data exists, and
 * slots 1 and 2 are filled by OnRankChanged when the rank reaches the unlock level of the matching
 * quest-slot feature. CheckProgress feeds progress in by quest type. Save and Load round-trip the
 * type, target value and progress as JSON, and the reward is rebuilt from the templates on load.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PlayerQuests
{
	private List<QuestTemplate> templates;
    /// <summary>
    /// A null entry is a slot not yet filled; Save, GenerateQuest and CheckProgress skip it.
    /// </summary>
    private Quest[] quests = new Quest[3];
	
    public PlayerQuests(SimpleJSON.JSONNode data)
    {
		// In every entry the three arrays have equal length, and the last one holds only 0 to 2,
		// the range of slot indices in quests; unlock level 0 means the template is open from the
		// start.
		templates = new List<QuestTemplate>();
		templates.Add(new QuestTemplate(QuestTemplate.Type.ClickerCases, 0, new int[]{1, 3, 5, 10, 20}, new float[]{0.5f, 1.5f, 4f, 8f, 20f}, new int[]{0, 0, 0, 1, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.ClickerMoney, 0, new int[]{2, 5, 10, 25, 50}, new float[]{0.5f, 1.3f, 2.5f, 7f, 15f}, new int[]{0, 0, 0, 1, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.OpenCases, 0, new int[]{3, 10, 15, 25, 50}, new float[]{1f, 3f, 4.5f, 7.5f, 15f}, new int[]{0, 0, 1, 1, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.OpenSouvenier, 0, new int[]{3, 10, 15, 25, 50}, new float[]{2f, 6f, 9f, 15f, 30f}, new int[]{0, 1, 1, 2, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.OpenStickers, 0, new int[]{3, 10, 15, 25, 50}, new float[]{1f, 3f, 4.5f, 7.5f, 15f}, new int[]{0, 0, 1, 2, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.MakeTradeUp, GamesConfig.GetFeature(GameFeature.Type.TradeUp).unlockLevel, new int[]{1, 2, 3, 5, 8}, new float[]{1.5f, 3.5f, 8f, 20f, 40f}, new int[]{0, 0, 1, 2, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.PurpleToRedTradeUp, GamesConfig.GetFeature(GameFeature.Type.TradeUp).unlockLevel, new int[]{1, 2}, new float[]{20f, 40f}, new int[]{1, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.DefuseBombLevel5, GamesConfig.GetFeature(GameFeature.Type.Defuse).unlockLevel, new int[]{1, 1}, new float[]{25f, 25f}, new int[]{1, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.DefuseBombs, GamesConfig.GetFeature(GameFeature.Type.Defuse).unlockLevel, new int[]{3, 6, 9, 12, 15}, new float[]{5f, 11f, 16f, 23f, 30f}, new int[]{0, 0, 1, 2, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.FlappyCoins, GamesConfig.GetFeature(GameFeature.Type.Flappy).unlockLevel, new int[]{10, 20, 30, 40, 60}, new float[]{3f, 6f, 10f, 15f, 25f}, new int[]{0, 0, 1, 2, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.OpenAnyKnife, 0, new int[]{1, 1, 1}, new float[]{25f, 25f, 25f}, new int[]{0, 1, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.Roulette0, GamesConfig.GetFeature(GameFeature.Type.Roulette).unlockLevel, new int[]{1, 3, 5, 8, 12}, new float[]{3f, 8f, 12f, 20f, 35f}, new int[]{0, 0, 1, 2, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.RouletteBlue, GamesConfig.GetFeature(GameFeature.Type.Roulette).unlockLevel, new int[]{5, 10, 15, 20, 30}, new float[]{3f, 8f, 12f, 20f, 35f}, new int[]{0, 0, 1, 2, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.RouletteRed, GamesConfig.GetFeature(GameFeature.Type.Roulette).unlockLevel, new int[]{5, 10, 15, 20, 30}, new float[]{3f, 8f, 12f, 20f, 35f}, new int[]{0, 0, 1, 2, 2}));
		templates.Add(new QuestTemplate(QuestTemplate.Type.RouletteSpins, GamesConfig.GetFeature(GameFeature.Type.Roulette).unlockLevel, new int[]{10, 20, 30, 40, 50}, new float[]{3f, 8f, 12f, 20f, 35f}, new int[]{0, 0, 1, 2, 2}));
		// Registered before Load so that later rank changes reach this instance.
		EventManager.AddHandler(EVENT.RANK, new Action(OnRankChanged));
        Load(data);
    }

    public void Load(SimpleJSON.JSONNode data)
    {
        // Without saved data only slot 0 is filled; slots 1 and 2 wait for OnRankChanged.
        if (data == null)
        {
            GenerateQuest(0);
            return;
        }
        // Entries fill slots in array order from 0, up to the three slots. The reward is not saved
        // but recomputed from the template for the saved type and value.
        int size = data.AsArray.Count;
        for (int i = 0; i < size; i++)
        {
            quests[i] = new Quest((QuestTemplate.Type)data[i]["id"].AsInt, data[i]["val"].AsInt, GetQuestRewardByValue((QuestTemplate.Type)data[i]["id"].AsInt,data[i]["val"].AsInt), data[i]["prog"].AsFloat);
        }
    }

    public SimpleJSON.JSONNode Save()
    {
        SimpleJSON.JSONArray data = new SimpleJSON.JSONArray();
        for (int i = 0; i < quests.Length; i++)
        {
            if (quests[i] != null)
            {
                SimpleJSON.JSONObject quest = new SimpleJSON.JSONObject();
                quest.Add("id", (int)quests[i].Type);
                quest.Add("val", quests[i].Value);
                quest.Add("prog", quests[i].Progress);
                data.Add(quest);
            }
        }

        return data;
    }

    public void GenerateQuest(int slot)
    {
        // Every active type is excluded, including the slot's current one, so the new quest
        // differs from the one it replaces and from the quests in the other slots.
        List<QuestTemplate.Type> excluded = new List<QuestTemplate.Type>();
        for (int i = 0; i < quests.Length; i++)
        {
            if(quests[i] != null)
            {
                excluded.Add(quests[i].Type);
            }
        }
        QuestTemplate template = GetQuestTemplate(slot, Singleton<PlayerData>.Instance.Rank.Value, excluded);
        // GenerateData must run before the two getters, which read what it produced; new quests
        // start at progress 0.
        template.GenerateData(slot);
        quests[slot] = new Quest(template.QuestType, template.GetGeneratedValue(), template.GetGeneratedReward(), 0);
    }

    public Quest GetQuest(int slot)
    {
        return quests[slot];
    }

    public void CheckProgress(QuestTemplate.Type type, float increment)
    {
        // GenerateQuest keeps types distinct, so at most one slot matches.
        for (int i = 0; i < quests.Length; i++)
        {
            if(quests[i] != null && quests[i].Type == type)
            {
                quests[i].AddProgress(increment);
            }
        }
    }

    private QuestTemplate GetQuestTemplate(int slot, int currentLevel, List<QuestTemplate.Type> excluded)
    {
        List<QuestTemplate> validTemplates = new List<QuestTemplate>();
        
        foreach (QuestTemplate template in templates)
        {
            if (template.UnlockLevel <= currentLevel && excluded.Contains(template.QuestType) == false && template.HasSlot(slot))
            {
                validTemplates.Add(template);
            }
        }
        
        // The int overload excludes the upper bound, so with 4 valid templates the index is 0 to
        // 3; at least one template must qualify.
        int randomSelection = UnityEngine.Random.Range(0, validTemplates.Count);
        return validTemplates[randomSelection];
    }

    private void OnRankChanged()
    {
        // Equality means a slot is generated only on the rank change that lands exactly on its
        // unlock level. Both checks run, so if the two levels were equal, slot 1 would be filled
        // first and slot 2 would then exclude its type.
        if(Singleton<PlayerData>.Instance.Rank.Value == GamesConfig.GetFeature(GameFeature.Type.QuestSlot2).unlockLevel)
        {
            GenerateQuest(1);
        }

        if (Singleton<PlayerData>.Instance.Rank.Value == GamesConfig.GetFeature(GameFeature.Type.QuestSlot3).unlockLevel)
        {
            GenerateQuest(2);
        }
    }

    private float GetQuestRewardByValue(QuestTemplate.Type type, int value)
    {
        // The first template of the given type decides; an unknown type gives 0.
        foreach(QuestTemplate template in templates)
        {
            if(template.QuestType == type)
            {
                return template.GetRewardByValue(value);
            }
        }
        return 0;
    }
}
