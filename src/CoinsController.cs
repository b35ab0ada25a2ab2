/*
 * Shows the player's formatted coin total and refreshes it whenever EventManager broadcasts
 * EVENT.COINS; Init subscribes and Destroy unsubscribes.
 */
using System;
using UnityEngine;
using TMPro;

public class CoinsController : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI tCoins;

	public void Init()
	{
        // Subscribes first, then fills the text at once so the label is right before any
        // broadcast.
        EventManager.AddHandler(EVENT.COINS, new Action(this.SetCoins));
        this.SetCoins();
    }

	public void Destroy()
	{
        // A fresh delegate for the same method and target compares equal, so this removes the one
        // added in Init.
        EventManager.RemoveHandler(EVENT.COINS, new Action(this.SetCoins));
    }

	public void SetCoins()
	{
		this.tCoins.text = Util.GetFormattedCoins(Singleton<PlayerData>.Instance.CoinsValue);
	}

	public void OnButtonPressed()
	{
	}
}
