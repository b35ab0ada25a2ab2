/*
 * Turns ten weapons of one rarity into one weapon of the next rarity. AddItem records each input's
 * first collection. Make then picks one of those collections at random, draws a weapon of the
 * target rarity from it, and sets that weapon's wear from the inputs' average. It then swaps the
 * inputs for the result in the inventory and credits XP, quest progress and a stat.
 */
#define UNITY_ASSERTIONS
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class TradeUpContract
{
	private List<WeaponItem> items;

	/// <summary>
	/// First collection of each input, in add order. There are ten slots, so an eleventh AddItem
	/// would index past the array.
	/// </summary>
	private int[] cases;

	private int targetRarity;

	private bool isStatrak;

	public TradeUpContract()
	{
		if (items == null)
		{
			items = new List<WeaponItem>();
		}
		else
		{
			items.Clear();
		}
		cases = new int[10];
	}

	public void AddItem(WeaponItem item)
	{
		WeaponTemplate weapon = Singleton<DatabaseManager>.Instance.GetWeapon(item.id);
		if (weapon.collections.Length >= 1)
		{
			cases[items.Count] = weapon.collections[0];
		}
		else
		{
			Debug.Log("ERROR WITH TRADE UP CONTRACT ITEM");
		}
		items.Add(item);
	}

	/// <summary>
	/// A count other than ten is only logged. Target rarity and StatTrak come from the first item,
	/// and the trade-up screen keeps both the same across all ten picks.
	/// </summary>
	public void Make()
	{
		if (items.Count != 10)
		{
			Debug.Log("ERROR WITH TRADE UP CONTRACT. ITEMS DOESNT MATCH");
		}
		targetRarity = items[0].rarity + 1;
		isStatrak = items[0].statrak;
		// The integer Range excludes 10, so any slot can be drawn, and a collection that appears
		// in more slots is more likely. Draws repeat until a case is found.
		CaseTemplate @case = Singleton<DatabaseManager>.Instance.GetCase(cases[UnityEngine.Random.Range(0, 10)]);
		while (@case == null)
		{
			@case = Singleton<DatabaseManager>.Instance.GetCase(cases[UnityEngine.Random.Range(0, 10)]);
		}
		List<WeaponTemplate> list = new List<WeaponTemplate>();
		for (int i = 0; i < @case.items.Length; i++)
		{
			WeaponTemplate weapon = Singleton<DatabaseManager>.Instance.GetWeapon(@case.items[i]);
			if (weapon.rarity == targetRarity)
			{
				list.Add(weapon);
			}
		}
		WeaponTemplate tpl = list[UnityEngine.Random.Range(0, list.Count)];
		WeaponItem item = WeaponGenerator.Generate(tpl, isStatrak, false, GetFloatVal(tpl.minWear, tpl.maxWear));
		Singleton<SceneManager>.Instance.Analytics.LogTradeUp(item.rarity);
		for (int i = 0; i < items.Count; i++)
		{
			Singleton<PlayerData>.Instance.Inventory.RemoveWeapon(items[i]);
		}
		Singleton<PlayerData>.Instance.Inventory.AddWeapon(item);
		int xp = (int)Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_XP_TRADEUP).GetCurrentValue();
		PlayerDataHelper.ChangeXP(xp);
		Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.MakeTradeUp, 1f);
		if (targetRarity == 5)
		{
			Singleton<PlayerData>.Instance.Quests.CheckProgress(QuestTemplate.Type.PurpleToRedTradeUp, 1f);
		}
		Singleton<PlayerData>.Instance.Stats.ChangeValue(213, 1f);
	}

	/// <summary>
	/// Maps the mean input wear into the result's wear range, always dividing by ten. For example,
	/// a mean of 0.25 in a range of 0.06 to 0.8 gives 0.74 * 0.25 + 0.06 = 0.245.
	/// </summary>
	private float GetFloatVal(float targetMinWear, float targetMaxWear)
	{
		float wearSum = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			wearSum += items[i].floatVal;
		}
		float averageWear = wearSum / 10f;
		return (targetMaxWear - targetMinWear) * averageWear + targetMinWear;
	}
}
