/*
 * Singleton type based on SelfCreateSingleton that adds no members of its own.
 */
using UnityEngine;

public class DebugConsole : SelfCreateSingleton<DebugConsole>
{
	public DebugConsole()
	{
	}
}
