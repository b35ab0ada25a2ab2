/*
 * A row of three buttons whose labels, visibility and colours are set by their owner; clicks are
 * forwarded by index to the handler given to Init. Init must run before any click, because OnClick
 * calls that handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryButtonGroup : MonoBehaviour
{

    [SerializeField]
    private Image[] imgButtons;
    [SerializeField]
    private TmProFontSetter[] texts;

    private IButtonGroupHandler parentObj;

    public void Init(IButtonGroupHandler parentObj, string btn1 = "", string btn2 = "", string btn3 = "")
    {
        this.parentObj = parentObj;

        InitButton(0, btn1);
        InitButton(1, btn2);
        InitButton(2, btn3);

    }

    private void InitButton(int idx, string text)
    {
        // An empty label hides the button instead of showing it blank. SetText changes only the
        // text later, never the visibility.
        if (text == string.Empty)
        {
            imgButtons[idx].gameObject.SetActive(false);
        }
        else
        {
            imgButtons[idx].gameObject.SetActive(true);
            texts[idx].text = text;
        }
    }

    public void SetText(string text, int buttonIdx)
    {
        texts[buttonIdx].text = text;
    }

    public void SetButton(Color c, int buttonIdx)
    {
        Util.SetButtonColor(c, texts[buttonIdx].TextMeshPro, imgButtons[buttonIdx]);
    }

    public void OnClick(int idx)
    {
        parentObj.OnGroupButtonClicked(idx);
    }

}
