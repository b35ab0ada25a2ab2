/*
 * Moves a text label through a string array, keeping the current index and wrapping it at the
 * chosen bounds.
 */
using UnityEngine;
using HardCoreLib;

public class ProfileDialogToggleButton
{
    private TmProFontSetter text;
    private string[] data;
    private int idx;

    public int Index => idx;

    public ProfileDialogToggleButton(string[] data, int idx, TmProFontSetter text)
    {
        this.data = data;
        this.idx = idx;
        this.text = text;
        this.text.text = data[idx];
    }

    /// <summary>
    /// maxIdx is exclusive and minIdx is inclusive, and -1 means the array length or zero. For
    /// example, with four entries, idx 3 and dir 1 wraps to 0, and idx 0 and dir -1 goes to 3.
    /// </summary>
    public void OnClick(int dir, int maxIdx = -1, int minIdx = -1)
    {
        int lowestIdx = 0;
        if (maxIdx == -1)
        {
            maxIdx = data.Length;
        }
        if (minIdx != -1)
        {
            lowestIdx = minIdx;
        }

        idx = idx + dir;
        if (idx < lowestIdx)
        {
            idx = maxIdx - 1;
        }
        else if (idx >= maxIdx)
        {
            idx = lowestIdx;
        }

        text.text = data[idx];
    }

    /// <summary>
    /// No wrapping is applied here, so idx must already be valid for data.
    /// </summary>
    public void SetIndex(int idx)
    {
        this.idx = idx;
        this.text.text = data[idx];
    }
}
