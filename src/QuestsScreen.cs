/*
 * Fills each quest item with the player's quest at the same index when the screen initializes; the
 * Back handler returns true.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class QuestsScreen : BaseScreen
{
    [SerializeField] private QuestItemUI[] items;

    protected override string SetTitle()
    {
        return "Quests";
    }

    protected override void Init()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Init(Singleton<PlayerData>.Instance.Quests.GetQuest(i));
        }
    }

    public override bool OnBackPressed()
    {
        return true;
    }
}
