/*
 * Tracks which of a row of image buttons is selected, swapping sprites between selected and
 * unselected, and maps the selected index to an entry of a parallel values array.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountControls : MonoBehaviour {

	[SerializeField] private Image[] imgs;
	[SerializeField] private int[] values;

	private int currIdx;

	public int CurrIdx {
		get { return currIdx; }
	}

	public int CurrValue {
		get { return values[currIdx]; }
	}

	public void Init() {
		for (int i = 0; i < imgs.Length; i++) {
			imgs[i].sprite = Singleton<ResourcesManager>.Instance.GetControlsSprite(i == currIdx);
		}
	}

	public void OnClick(int idx) {
		Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
		// Only the old and new buttons change; clicking the current index turns it off and
		// straight back on.
		imgs[currIdx].sprite = Singleton<ResourcesManager>.Instance.GetControlsSprite(false);
		currIdx = idx;
		imgs[currIdx].sprite = Singleton<ResourcesManager>.Instance.GetControlsSprite(true);
	}

}
