/*
 * Initializes each casino item when the screen initializes; the Back handler returns true.
 */
using UnityEngine;

public class GamblingScreen : BaseScreen
{
    [SerializeField] private CasinoItemUI[] items;

    protected override string SetTitle()
    {
        return "Gambling / Casino";
    }

    protected override void Init()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Init();
        }
    }

    public override bool OnBackPressed()
    {
        return true;
    }
}
