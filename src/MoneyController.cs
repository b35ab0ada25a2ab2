/*
 * Shows the player's formatted money and refreshes it on each EVENT.MONEY broadcast between Init
 * and Destroy.
 */
using System;
using UnityEngine;
using TMPro;

public class MoneyController : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI tMoney;

	public void Init()
	{
        EventManager.AddHandler(EVENT.MONEY, new Action(this.SetMoney));
        this.SetMoney();
    }

	public void Destroy()
	{
        EventManager.RemoveHandler(EVENT.MONEY, new Action(this.SetMoney));
    }

	public void SetMoney()
	{
		this.tMoney.text = Util.GetFormattedMoney(Singleton<PlayerData>.Instance.MoneyValue);
	}
}
