/*
 * Shows a menu button's selected or normal icon and a blinking notification marker, keeping the
 * notification flag per screen type in PlayerPrefs under "not_" plus the type. Init loads that
 * flag, so it must run before SetSelected.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainMenuButton : MonoBehaviour {

	[SerializeField] private ScreenManager.ScreenType type;
	[SerializeField] private Image imgIcon;
	[SerializeField] private RectTransform rect;
	[SerializeField] private Image rectNotfication;

	private bool isSelected;
	private bool isPosOffRight;
	private bool isNotification;

	public ScreenManager.ScreenType Type {
		get { return type; }
	}

	public void Init() {
		isNotification = PlayerPrefs.GetInt("not_" + type, 0) == 1;
	}

	public void SetSelected(bool selected) {
		isSelected = selected;
		if (selected) {
			if (imgIcon != null) {
				imgIcon.sprite = Singleton<ResourcesManager>.Instance.GetMenuButtonSprite(true, type);
			}
			if (rectNotfication != null) {
				rectNotfication.enabled = false;
			}
			// Selecting clears the pending notification in memory and in PlayerPrefs and stops its
			// fade tween.
			if (isNotification) {
				PlayerPrefs.SetInt("not_" + type, 0);
				isNotification = false;
				rectNotfication.DOKill();
			}
		} else {
			if (rectNotfication != null) {
				rectNotfication.enabled = isNotification;
				if (isNotification) {
					AnimateNotification();
				}
			}
			if (imgIcon != null) {
				imgIcon.sprite = Singleton<ResourcesManager>.Instance.GetMenuButtonSprite(false, type);
			}
		}
	}

	public void SetNotification() {
		// Ignored while selected or already flagged, so the fade tween starts only once per
		// notification.
		if (!isSelected && !isNotification) {
			isNotification = true;
			PlayerPrefs.SetInt("not_" + type, 1);
			if (rectNotfication != null) {
				rectNotfication.enabled = true;
				AnimateNotification();
			}
		}
	}

	private void AnimateNotification() {
		Util.SetAlpha(rectNotfication, 1);
		// Loops forever between full alpha and 0 every second, until DOKill stops it on selection.
		rectNotfication.DOFade(0, 1).SetLoops(-1, LoopType.Yoyo);
	}
}
