/*
 * Maps each EVENT to a multicast delegate. Handlers are added and removed with the same Action,
 * and Broadcast invokes whatever is currently combined.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EventManager
{
	public static void AddHandler(EVENT evnt, Action action)
	{
		// Skips only when this delegate already equals some event's entire value; the test looks
		// across every event, not just evnt.
		if (EventManager.eventTable.ContainsValue(action))
		{
			return;
		}
		if (!EventManager.eventTable.ContainsKey(evnt))
		{
			EventManager.eventTable[evnt] = action;
		}
		else
		{
			// Delegate.Combine appends, so handlers run in the order they were added.
			EventManager.eventTable[evnt] = (Action)Delegate.Combine(EventManager.eventTable[evnt], action);
		}
	}

	public static void Broadcast(EVENT evnt)
	{
		Delegate @delegate;
		// An event with no handlers does nothing.
		if (EventManager.eventTable.TryGetValue(evnt, out @delegate))
		{
			Action action = @delegate as Action;
			if (action != null)
			{
				action();
			}
		}
	}

	public static void RemoveHandler(EVENT evnt, Action action)
	{
		if (!EventManager.eventTable.ContainsKey(evnt))
		{
			return;
		}
		if (EventManager.eventTable[evnt] != null)
		{
			// Delegate.Remove drops the last matching occurrence and leaves the rest.
			EventManager.eventTable[evnt] = (Action)Delegate.Remove(EventManager.eventTable[evnt], action);
		}
		// An emptied event is removed from the table so it no longer counts as present.
		if (EventManager.eventTable[evnt] == null)
		{
			EventManager.eventTable.Remove(evnt);
		}
	}

	public static void Log()
	{
		foreach (KeyValuePair<EVENT, Delegate> keyValuePair in EventManager.eventTable)
		{
			Debug.Log(string.Concat(new object[]
			{
				"EVENT ",
				keyValuePair.Key,
				" act ",
				keyValuePair.Value
			}));
		}
	}

	private static Dictionary<EVENT, Delegate> eventTable = new Dictionary<EVENT, Delegate>();
}
