/*
 * A tab strip of up to six toggle buttons in which one index is highlighted (selected sprite,
 * yellow text) and the shown others are greyed. Init sets the labels and visibility, then the
 * highlight. OnButtonClicked moves the highlight and broadcasts TOGGLE_INVENTORY only when the
 * index actually changes. Listeners then read the new index through GetSelectedButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryToggleButtons : MonoBehaviour
{

    [SerializeField]
    private Image[] buttons;
    [SerializeField]
    private TmProFontSetter[] texts;
    [SerializeField]
    private TmProFontSetter textFilter;

    private int currentIdx;

    /// <summary>
    /// Slot 4 holds the left label, and slot 5 is always hidden in this overload. The seven-string
    /// overload fills slot 5 from btn5.
    /// </summary>
    public void Init(int currIdx, string btn1, string btn2, string btn3, string btn4, string btnLeft)
    {

        InitButton(0, btn1);
        InitButton(1, btn2);
        InitButton(2, btn3);
        InitButton(3, btn4);
        InitButton(4, btnLeft);
        InitButton(5, string.Empty);

        // Reset runs after visibility is set, so only the buttons now shown are greyed before
        // currIdx is highlighted.
        Reset();
        currentIdx = currIdx;
        buttons[currentIdx].sprite = ResourcesManager.Instance.GetToggleButton(true);
        texts[currentIdx].color = Util.COLOR_TEXT_YELLOW;
    }

    public void Init(int currIdx, string btn1, string btn2, string btn3, string btn4, string btn5, string btnLeft)
    {

        InitButton(0, btn1);
        InitButton(1, btn2);
        InitButton(2, btn3);
        InitButton(3, btn4);
        InitButton(4, btnLeft);
        InitButton(5, btn5);

        Reset();
        currentIdx = currIdx;
        buttons[currentIdx].sprite = ResourcesManager.Instance.GetToggleButton(true);
        texts[currentIdx].color = Util.COLOR_TEXT_YELLOW;

    }

    public void InitFilter(string text)
    {
        textFilter.text = text;
    }

    public void SetButtonState(int idx, string text)
    {
        InitButton(idx, text);
    }

    private void InitButton(int i, string text)
    {
        if (text != string.Empty)
        {
            buttons[i].gameObject.SetActive(true);
            texts[i].text = text;
        }
        else
        {
            buttons[i].gameObject.SetActive(false);
        }
    }

    public int GetSelectedButton()
    {
        return currentIdx;
    }

    public void OnButtonClicked(int idx)
    {
        if (SelectButton(idx))
            EventManager.Broadcast(EVENT.TOGGLE_INVENTORY);
    }

    public bool SelectButton(int idx)
    {
        // Clicking the tab that is already current returns false, so no event is sent.
        if (currentIdx == idx)
            return false;

        buttons[currentIdx].sprite = ResourcesManager.Instance.GetToggleButton(false);
        texts[currentIdx].color = Util.COLOR_TEXT_GREY;
        currentIdx = idx;
        buttons[currentIdx].sprite = ResourcesManager.Instance.GetToggleButton(true);
        texts[currentIdx].color = Util.COLOR_TEXT_YELLOW;
        return true;
    }

    private void Reset()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].gameObject.activeSelf)
            {
                buttons[i].sprite = ResourcesManager.Instance.GetToggleButton(false);
                texts[i].color = Util.COLOR_TEXT_GREY;
            }
        }
    }

}
