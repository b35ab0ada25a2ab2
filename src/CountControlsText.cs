/*
 * Keeps one selected entry in a row of toggle buttons whose labels show values from a parallel
 * array, marking the selected one with a yellow label and toggle sprite and the rest grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountControlsText : MonoBehaviour {

	[SerializeField] private TmProFontSetter[] texts;
	[SerializeField] private Image[] buttons;
	[SerializeField] private int[] values;

	private int currIdx;

	public int CurrIdx {
		get { return currIdx; }
	}

	public int CurrValue {
		get { return values[currIdx]; }
	}

	public void Init() {
		for (int i = 0; i < texts.Length; i++) {
			// With values {1, 5, 10} the labels read x1, x5 and x10; currIdx starts at 0, so the
			// first entry is selected until OnClick runs.
			texts[i].text = "x" + values[i];
			texts[i].color = i == currIdx ? Util.COLOR_TEXT_YELLOW : Util.COLOR_TEXT_GREY;
			buttons[i].sprite = Singleton<ResourcesManager>.Instance.GetToggleButton(i == currIdx);
		}
	}

	public void OnClick(int idx) {
		Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
		buttons[currIdx].sprite = Singleton<ResourcesManager>.Instance.GetToggleButton(false);
		texts[currIdx].color = Util.COLOR_TEXT_GREY;
		currIdx = idx;
		buttons[currIdx].sprite = Singleton<ResourcesManager>.Instance.GetToggleButton(true);
		texts[currIdx].color = Util.COLOR_TEXT_YELLOW;
	}
}
