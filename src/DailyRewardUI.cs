/*
 * Renders one day's reward tile and handles claiming it. Init picks the gift sprite and texts by
 * the reward's state and, for the current day, checks claimability against the device's UTC clock.
 * ClaimReward asks for server time; if the server still refuses, countdowns switch to a clock
 * anchored on the server's answer. Update polls while the current day cannot be claimed,
 * refreshing the countdown and turning the button green once a claim opens.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardUI : MonoBehaviour
{
    /// <summary>
    /// Tile size and gap used by SetAnchoredPosition to place tiles on a grid.
    /// </summary>
    public const float WIDTH = 240f;
    public const float HEIGHT = 270f;
    public const float SPACING = 10f;

    [SerializeField] Image imgGift = null;
    [SerializeField] Image imgGiftContent = null;
    [SerializeField] Button btnClaim = null;
    [SerializeField] TmProFontSetter textTop = null;
    [SerializeField] TmProFontSetter textBottom = null;
    [SerializeField] TmProFontSetter textClaim = null;

    DailyReward reward;
    bool canClaim;

    /// <summary>
    /// Current server time is estimated as realTimeByServer plus whole seconds of realtime elapsed
    /// since serverAnswerRealtime.
    /// </summary>
    int realTimeByServer;
    float serverAnswerRealtime;
    /// <summary>
    /// When true, checks and countdowns use the server-anchored estimate instead of the device
    /// clock.
    /// </summary>
    bool showRealTime;

    public void Init(DailyReward reward)
    {
        this.reward = reward;

        textBottom.text = string.Format(LocalizationManager.GetTranslation("Daily.Day"), reward.day);

        // Reset so a reused tile starts again from the device clock.
        showRealTime = false;
        serverAnswerRealtime = 0f;

        if (reward.currentState == DailyReward.State.Locked)
        {
            // Locked days use gift sprite 0, claimed days 2 and the current day 1.
            imgGift.sprite = ResourcesManager.Instance.GetDailyGiftSprite(0);
            imgGift.SetNativeSize();
            imgGiftContent.enabled = false;
            btnClaim.gameObject.SetActive(false);
            textTop.text = Util.GetFormattedMoney(reward.minValue) + " - " + Util.GetFormattedMoney(reward.maxValue);
        }
        else if (reward.currentState == DailyReward.State.Claimed)
        {
            imgGift.sprite = ResourcesManager.Instance.GetDailyGiftSprite(2);
            imgGift.SetNativeSize();
            imgGiftContent.enabled = true;
            btnClaim.gameObject.SetActive(false);

            // A claimed day shows the claimed weapon's sprite, its type and the skin name for the
            // current language index.
            WeaponTemplate weapon = DatabaseManager.Instance.GetWeapon(reward.claimedItemId);
            imgGiftContent.sprite = DatabaseManager.Instance.GetWeaponSprite(weapon.image);
            textTop.text = ItemTypeString.ToString((ItemType)weapon.weaponType) + " | " + weapon.skinNames[Util.currLangIdx];
        }
        else
        {
            imgGiftContent.enabled = false;

            textTop.text = Util.GetFormattedMoney(reward.minValue) + " - " + Util.GetFormattedMoney(reward.maxValue);

            imgGift.sprite = ResourcesManager.Instance.GetDailyGiftSprite(1);
            imgGift.SetNativeSize();

            // Device time as seconds since the Unix epoch.
            canClaim = PlayerData.Instance.DailyReward.CanClaim((DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            SetCanClaim(canClaim);
        }
    }

    public void SetAnchoredPosition(int col, int row)
    {
        // Columns run right and rows run down, each preceded by one gap: col 1, row 1 gives (240 +
        // 20, -270 - 20) = (260, -290).
        GetComponent<RectTransform>().anchoredPosition = new Vector2(col * WIDTH + SPACING * (col + 1), -(row * HEIGHT) - SPACING * (row + 1));
    }

    public void OnClaimPressed()
    {
        if (canClaim)
        {
            StartCoroutine(ClaimReward());
        }
    }

    IEnumerator ClaimReward()
    {
        // If the server time state is not Okay afterwards, nothing changes and the button stays as
        // it was.
        yield return ServerTime.Instance.GetServerTime();

        if (ServerTime.Instance.CurrentState == ServerTime.State.Okay)
        {
            if (PlayerData.Instance.DailyReward.CanClaimServer())
            {
                PlayerData.Instance.DailyReward.ClaimReward();
                EventManager.Broadcast(EVENT.DAILY_CLAIM);
            }
            else
            {
                // The server refused the claim, so later checks and countdowns follow server time
                // rather than the device clock.
                realTimeByServer = ServerTime.Instance.ServerTimeSeconds;
                serverAnswerRealtime = Time.realtimeSinceStartup;
                showRealTime = true;

                canClaim = false;
                SetCanClaim(false);
            }
        }
    }

    private void SetCanClaim(bool val)
    {
        // The button is always shown: green with the claim label when claimable, red with the
        // remaining time otherwise.
        btnClaim.gameObject.SetActive(true);

        if (val)
        {
            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textClaim.TextMeshPro, btnClaim.image);
            textClaim.text = LocalizationManager.GetTranslation("Common.Claim");
        }
        else
        {
            Util.SetButtonColor(Util.COLOR_BUTTON_RED, textClaim.TextMeshPro, btnClaim.image);

            if (!showRealTime)
            {
                textClaim.text = PlayerData.Instance.DailyReward.TimeToClaim((int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            }
            else
            {
                // Both realtime values are cast to int before subtracting, so elapsed time drops
                // fractions.
                textClaim.text = PlayerData.Instance.DailyReward.TimeToClaim(realTimeByServer + ((int)Time.realtimeSinceStartup - (int)serverAnswerRealtime));
            }
        }
    }

    /// <summary>
    /// Only a current, not yet claimable day is polled; once canClaim turns true the button goes
    /// green and polling stops.
    /// </summary>
    private void Update()
    {
        if (!enabled)
        {
            return;
        }
        if (reward.currentState == DailyReward.State.Current && !canClaim)
        {
            if (!showRealTime)
            {
                canClaim = PlayerData.Instance.DailyReward.CanClaim((DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            }
            else
            {
                canClaim = PlayerData.Instance.DailyReward.CanClaim(realTimeByServer + ((int)Time.realtimeSinceStartup - (int)serverAnswerRealtime));
            }
            if (canClaim)
            {
                SetCanClaim(true);
            }
            else
            {
                if (!showRealTime)
                {
                    textClaim.text = PlayerData.Instance.DailyReward.TimeToClaim((int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
                }
                else
                {
                    textClaim.text = PlayerData.Instance.DailyReward.TimeToClaim(realTimeByServer + ((int)Time.realtimeSinceStartup - (int)serverAnswerRealtime));
                }
            }
        }
    }
}
