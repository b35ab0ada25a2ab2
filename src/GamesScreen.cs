/*
 * Initializes each of its game items when the screen initializes; AnimateShow only defers to the
 * base, and the Back handler returns true.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class GamesScreen : BaseScreen
{
    [SerializeField] private GamesItem[] items;

    protected override string SetTitle()
    {
        return "Earn Money";
    }

    protected override void Init()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Init();
        }
    }

    protected override void AnimateShow()
    {
        base.AnimateShow();
    }

    public override bool OnBackPressed()
    {
        return true;
    }
}
