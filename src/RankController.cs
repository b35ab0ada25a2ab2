/*
 * Shows the player's XP, level and rank title with a progress bar, and animates changes. Init
 * builds the shared static XP table, subscribes to EVENT.XP and localization changes, and draws
 * the start state. On each XP broadcast, ChangeUI reads PlayerData and recomputes the level, which
 * is saved back to PlayerData when it changes. The bar width runs from MIN_W to MAX_W.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class RankController : MonoBehaviour
{
	[SerializeField]
	private TmProFontSetter textXP;

	[SerializeField]
	private TmProFontSetter textRank;

	[SerializeField]
	private TmProFontSetter textLevel;

	[SerializeField]
	private Image imgProgressBar;

	[SerializeField]
	private Image imgRankIcon;

	private const float MAX_W = 290f;

	private const float MIN_W = 24f;

	public const int MAX_RANK = 99;

	/// <summary>
	/// Static and shared by all instances. Entry i is the XP needed to leave level i; Init must run
	/// before it is read.
	/// </summary>
	public static float[] XP_VALUES;

	private float currentXp;

	private int currentLevel;

	/// <summary>
	/// Last level seen, seeded from PlayerData, used to tell when a level change should be saved
	/// and animated.
	/// </summary>
	private int tmpLevel;

	/// <summary>
	/// Each step adds the previous gap plus 1000, scaled at steps 2, 6, 10 and 14. 1000, then
	/// 1000+(1000-0+1000)=3000, then 3000+(2000+1000)*1.5=7500, then 7500+5500=13000.
	/// </summary>
	public void Init()
	{
		RankController.XP_VALUES = new float[RankController.MAX_RANK];
		RankController.XP_VALUES[0] = 1000f;
		float previousXp = 0f;
		for (int i = 1; i < RankController.XP_VALUES.Length; i++)
		{
			if (i == 2)
			{
				RankController.XP_VALUES[i] = RankController.XP_VALUES[i - 1] + (RankController.XP_VALUES[i - 1] - previousXp + 1000f) * 1.5f;
			}
			else if (i == 6)
			{
				RankController.XP_VALUES[i] = RankController.XP_VALUES[i - 1] + (RankController.XP_VALUES[i - 1] - previousXp + 1000f) * 2.5f;
			}
			else if (i == 10)
			{
				RankController.XP_VALUES[i] = RankController.XP_VALUES[i - 1] + (RankController.XP_VALUES[i - 1] - previousXp + 1000f) * 3.5f;
			}
			else if (i == 14)
			{
				RankController.XP_VALUES[i] = RankController.XP_VALUES[i - 1] + (RankController.XP_VALUES[i - 1] - previousXp + 1000f) * 4f;
			}
			else
			{
				RankController.XP_VALUES[i] = RankController.XP_VALUES[i - 1] + (RankController.XP_VALUES[i - 1] - previousXp + 1000f);
			}
			previousXp = RankController.XP_VALUES[i - 1];
		}
        EventManager.AddHandler(EVENT.XP, new Action(this.ChangeUI));
        this.currentXp = Singleton<PlayerData>.Instance.Xp.Value;
		this.tmpLevel = Singleton<PlayerData>.Instance.Rank.Value;
		this.GetCurrentLevel();
		this.SetTexts(false);
		this.imgProgressBar.rectTransform.sizeDelta = new Vector2(this.GetFinalProgress(), this.imgProgressBar.rectTransform.sizeDelta.y);
		LocalizationManager.OnLocalizeEvent += this.LocalizationManager_OnLocalizeEvent;
	}

	private void LocalizationManager_OnLocalizeEvent()
	{
		this.SetTexts(false);
	}

	public void Destroy()
	{
        EventManager.RemoveHandler(EVENT.XP, new Action(this.ChangeUI));
        LocalizationManager.OnLocalizeEvent -= this.LocalizationManager_OnLocalizeEvent;
	}

	/// <summary>
	/// Level is the index of the first threshold above currentXp, so 2000 XP gives level 1; at or
	/// above the last threshold it is 99.
	/// </summary>
	private bool GetCurrentLevel()
	{
		if (this.currentXp >= RankController.XP_VALUES[RankController.XP_VALUES.Length - 1])
		{
			this.currentLevel = RankController.XP_VALUES.Length;
		}
		else
		{
			for (int i = 0; i < RankController.XP_VALUES.Length; i++)
			{
				if (this.currentXp < RankController.XP_VALUES[i])
				{
					this.currentLevel = i;
					break;
				}
			}
		}
		// Returns true only when the level differs from the last one seen, and writes the new
		// level to PlayerData.
		if (this.currentLevel != this.tmpLevel)
		{
			this.tmpLevel = this.currentLevel;
			Singleton<PlayerData>.Instance.Rank.Set(this.currentLevel);
			return true;
		}
		return false;
	}

	private void SetTexts(bool xpOnly)
	{
		// Below the top the label shows current XP over the next threshold; at 99 it shows the
		// last threshold twice.
		if (this.currentLevel < RankController.MAX_RANK)
		{
			this.textXP.text = this.currentXp.ToString("N0", Util.NUMBERIC_RU) + " / " + RankController.XP_VALUES[this.currentLevel].ToString("N0", Util.NUMBERIC_RU);
		}
		else
		{
			this.textXP.text = RankController.XP_VALUES[this.currentLevel - 1].ToString("N0", Util.NUMBERIC_RU) + " / " + RankController.XP_VALUES[this.currentLevel - 1].ToString("N0", Util.NUMBERIC_RU);
		}
		if (xpOnly)
		{
			return;
		}
		// The shown level is one-based.
		this.textLevel.text = (this.currentLevel + 1).ToString();
		// From level 17 on, every title uses the Rank.17 key plus a counter, so level 20 reads
		// that title followed by 4, in gold.
		if (this.currentLevel >= 17)
		{
			this.textRank.text = LocalizationManager.GetTranslation("Rank.17").ToUpper() + " " + (this.currentLevel - 16);
			this.imgProgressBar.color = Util.COLOR_RANK_GOLD;
			this.imgRankIcon.color = Util.COLOR_RANK_GOLD;
		}
		else
		{
			this.textRank.text = LocalizationManager.GetTranslation("Rank." + this.currentLevel).ToUpper();
			this.imgProgressBar.color = Util.COLOR_RANK_BLUE;
			this.imgRankIcon.color = Util.COLOR_RANK_BLUE;
		}
	}

	private void ChangeUI()
	{
		this.currentXp = Singleton<PlayerData>.Instance.Xp.Value;
		// On a level change, the bar fills to MAX_W, snaps back to MIN_W and then grows to the new
		// progress, with all texts refreshed; otherwise only the XP text updates.
		if (this.GetCurrentLevel())
		{
			this.imgProgressBar.rectTransform.DOSizeDelta(new Vector2(RankController.MAX_W, this.imgProgressBar.rectTransform.sizeDelta.y), 0.15f, false).OnComplete(delegate
			{
				this.imgProgressBar.rectTransform.sizeDelta = new Vector2(RankController.MIN_W, this.imgProgressBar.rectTransform.sizeDelta.y);
				this.imgProgressBar.rectTransform.DOSizeDelta(new Vector2(this.GetFinalProgress(), this.imgProgressBar.rectTransform.sizeDelta.y), 0.15f, false);
				this.SetTexts(false);
			});
		}
		else
		{
			this.imgProgressBar.rectTransform.DOSizeDelta(new Vector2(this.GetFinalProgress(), this.imgProgressBar.rectTransform.sizeDelta.y), 0.2f, false);
			this.SetTexts(true);
		}
	}

	private float GetFinalProgress()
	{
		if (this.currentLevel > 0 && this.currentLevel < RankController.MAX_RANK)
		{
			float progress = (this.currentXp - RankController.XP_VALUES[this.currentLevel - 1]) / (RankController.XP_VALUES[this.currentLevel] - RankController.XP_VALUES[this.currentLevel - 1]);
			if (progress > 1f)
			{
				progress = 1f;
			}
			// Example: level 1 spans 1000 to 3000 XP, so 2000 XP gives 24 + 266 * 0.5 = 157.
			return (RankController.MAX_W - RankController.MIN_W) * progress + RankController.MIN_W;
		}
		// Level 0 measures against zero, so 500 XP gives 24 + 266 * 0.5 = 157. This branch does
		// not clamp the ratio.
		if (this.currentLevel < RankController.MAX_RANK)
		{
			return (RankController.MAX_W - RankController.MIN_W) * (this.currentXp / RankController.XP_VALUES[this.currentLevel]) + RankController.MIN_W;
		}
		// At the top level the bar is full.
		return RankController.MAX_W;
	}

	public void OnButtonClicked()
	{
		Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
		Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowRankDetail(false);
	}
}
