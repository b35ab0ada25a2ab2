/*
 * Picks a lucky wheel reward type, grants the matching reward and supplies a wheel rotation angle.
 * GenerateReward must run first, because RewardItem and GetRotation both read the currentType it
 * stores; before any call that field is None, which grants nothing and yields rotation 0.
 */
using System;
using UnityEngine;

public class LuckyWheel {

	public enum Type {
		None = 0,
		Money = 1,
		Case = 2,
		GameBoost = 3,
		XPBoost = 4,
		Skin = 5
	}

	/// <summary>
	/// Cumulative thresholds over 0..999: below 229 gives Money, below 459 Case, below 689
	/// GameBoost, below 919 XPBoost, otherwise Skin, so Skin gets 81 of 1000 rolls and each other
	/// type about 230.
	/// </summary>
	private static int[] PROBABILITY = new int[] { 229, 459, 689, 919, 1000 };

	private Type currentType;

	private Vector2 textsPos;

	public LuckyWheel() {
		textsPos = new Vector2(-210f, 225f);
	}

	public void GenerateReward(bool isFirstSpin) {
		if (isFirstSpin) {
			currentType = Type.Skin;
		} else {
			// Int Range excludes 1000 and the last threshold is 1000, so the loop always assigns a
			// type; e.g. rand 500 fails 229 and 459 and stops at index 2, giving (Type)3,
			// GameBoost.
			int rand = UnityEngine.Random.Range(0, 1000);
			for (int i = 0; i < PROBABILITY.Length; i++) {
				if (rand < PROBABILITY[i]) {
					currentType = (Type)(i + 1);
					break;
				}
			}
		}
	}

	public Type GetReward() {
		return currentType;
	}

	public void RewardItem(float[] caseReward, float[] skinReward, float moneyReward, int gameReward, int xpReward, bool firstSpin, bool freeSpin) {
		// Logged before granting, with the spin flagged when it is either the first or a free
		// spin.
		Singleton<SceneManager>.Instance.Analytics.LogLuckyWheel(currentType, firstSpin || freeSpin, Singleton<PlayerData>.Instance.Rank.Value);
		switch (currentType) {
			case Type.Money:
				Singleton<PlayerData>.Instance.ChangeMoney(moneyReward, PlayerData.MoneyTypeEarn.Other);
				Singleton<ClicksTextController>.Instance.ShowText(textsPos, Util.GetFormattedMoney(moneyReward), ClicksTextController.COLOR_MONEY, false, 0);
				break;
			case Type.Case:
				CaseTemplate caseTemplate = Singleton<DatabaseManager>.Instance.GetRandomCase(caseReward[0], caseReward[1]);
				Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(caseTemplate.id, 1, true, true);
				break;
			case Type.GameBoost:
				GamesItem.Type reward = GamesItem.Type.Clicker;
				// Unlocked games widen the draw; int Range excludes its max, so only the first two
				// or three GamesItem.Type values can come out, and with Flappy locked the reward
				// stays Clicker.
				if (GamesConfig.IsUnlockedGameType(GamesItem.Type.Flappy)) {
					if (GamesConfig.IsUnlockedGameType(GamesItem.Type.Defuse)) {
						reward = (GamesItem.Type)UnityEngine.Random.Range(0, 3);
					} else {
						reward = (GamesItem.Type)UnityEngine.Random.Range(0, 2);
					}
				}
				if (reward == GamesItem.Type.Clicker) {
					Singleton<PlayerData>.Instance.Boosts.ChangeClicker(gameReward * 100);
				} else if (reward == GamesItem.Type.Flappy) {
					Singleton<PlayerData>.Instance.Boosts.ChangeFlappy(gameReward);
				} else if (reward == GamesItem.Type.Defuse) {
					Singleton<PlayerData>.Instance.Boosts.ChangeDefuse(gameReward);
				}
				break;
			case Type.XPBoost:
				Singleton<PlayerData>.Instance.Boosts.ChangeXP(xpReward);
				break;
			case Type.Skin:
				// The first-spin skin ignores skinReward and uses a fixed 30 to 60 range for both
				// the template pick and the generated weapon.
				if (firstSpin) {
					WeaponTemplate weaponTemplate = Singleton<DatabaseManager>.Instance.GetRandomWeaponTemplate(30f, 60f);
					Singleton<PlayerData>.Instance.Inventory.AddWeapon(WeaponGenerator.Generate(weaponTemplate, false, false, 30f, 60f, true), true);
				} else {
					WeaponTemplate weaponTemplate = Singleton<DatabaseManager>.Instance.GetRandomWeaponTemplate(skinReward[0], skinReward[1]);
					Singleton<PlayerData>.Instance.Inventory.AddWeapon(WeaponGenerator.Generate(weaponTemplate, false, false, skinReward[0], skinReward[1], true), true);
				}
				break;
		}
	}

	public float GetRotation() {
		// Each type except Skin picks one of two angle ranges by coin flip; Skin has a single
		// range.
		switch (currentType) {
			case Type.Money:
				if (UnityEngine.Random.Range(0, 2) == 0) {
					return UnityEngine.Random.Range(70f, 109f);
				} else {
					return UnityEngine.Random.Range(262f, 301f);
				}
			case Type.Case:
				if (UnityEngine.Random.Range(0, 2) == 0) {
					return UnityEngine.Random.Range(28f, 67f);
				} else {
					return UnityEngine.Random.Range(220f, 260f);
				}
			case Type.GameBoost:
				if (UnityEngine.Random.Range(0, 2) == 0) {
					return UnityEngine.Random.Range(113f, 150f);
				} else {
					return UnityEngine.Random.Range(304f, 342f);
				}
			case Type.XPBoost:
				if (UnityEngine.Random.Range(0, 2) == 0) {
					return UnityEngine.Random.Range(0f, 24f);
				} else {
					return UnityEngine.Random.Range(179f, 215f);
				}
			case Type.Skin:
				return UnityEngine.Random.Range(155f, 175f);
		}
		return 0;
	}
}
