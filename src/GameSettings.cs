/*
 * Asset, created from the Create menu, holding the game's name, version code and name, and
 * developer name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "game_settings", menuName = "Settings/settings", order = 1)]
public class GameSettings : ScriptableObject
{
	public string GameName;

	public int versionCode;

	public string versionName;

	public string developerName;
}
