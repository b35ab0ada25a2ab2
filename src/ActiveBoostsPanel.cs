/*
 * Fills four boost description labels from the player's boost data and slides the panel along X
 * between a hidden and a shown anchor position. Show activates the object before moving it, while
 * an animated Hide deactivates it only after its 0.2 s slide finishes.
 */
using DG.Tweening;
using UnityEngine;

public class ActiveBoostsPanel : MonoBehaviour {

	[SerializeField] private float hidePos;
	[SerializeField] private float showPos;
	[SerializeField] private TmProFontSetter textDescClicker;
	[SerializeField] private TmProFontSetter textDescFlappy;
	[SerializeField] private TmProFontSetter textDescDefuse;
	[SerializeField] private TmProFontSetter textDescXP;

	private RectTransform r;

	private void Awake() {
		r = GetComponent<RectTransform>();
	}

	public void Init() {
		textDescClicker.text = Singleton<PlayerData>.Instance.Boosts.GetDescriptionTextClicker();
		textDescFlappy.text = Singleton<PlayerData>.Instance.Boosts.GetDescriptionTextFlappy();
		textDescDefuse.text = Singleton<PlayerData>.Instance.Boosts.GetDescriptionTextDefuse();
		textDescXP.text = Singleton<PlayerData>.Instance.Boosts.GetDescriptionTextXP();
	}

	public void Hide(bool anim) {
		if (anim) {
			r.DOAnchorPosX(hidePos, 0.2f).SetEase(Ease.InBack).OnComplete(() => {
				gameObject.SetActive(false);
			});
		} else {
			r.anchoredPosition = new Vector2(hidePos, r.anchoredPosition.y);
			gameObject.SetActive(false);
		}
	}

	public void Show(bool anim) {
		// Activating first runs Awake on a first activation, so r is set before the positioning
		// below uses it.
		gameObject.SetActive(true);
		if (anim) {
			// Snapping to hidePos first makes the animated slide always start from the hidden
			// side.
			r.anchoredPosition = new Vector2(hidePos, r.anchoredPosition.y);
			r.DOAnchorPosX(showPos, 0.2f).SetEase(Ease.OutBack);
		} else {
			r.anchoredPosition = new Vector2(showPos, r.anchoredPosition.y);
		}
	}

}
