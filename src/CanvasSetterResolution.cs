/*
 * Picks how the canvas scales from the screen's aspect ratio on Awake, then, one frame later,
 * sizes an optional orthographic camera from the canvas height. Awake runs first, so the scaler
 * mode is set before the camera reads the size.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CanvasSetterResolution : MonoBehaviour
{
	[SerializeField]
	private Camera cam;

	private void Awake()
	{
		float aspectRatio = (float)Screen.width / (float)Screen.height;
		// Wider than 1.8:1 (2340x1080 is about 2.17) matches height (1); anything narrower matches
		// width (0).
		if (aspectRatio > 1.8f)
		{
			base.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
		}
		else
		{
			base.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
		}
	}

	private IEnumerator Start()
	{
		// Waiting one frame lets the CanvasScaler size the RectTransform before its height is
		// read.
		yield return null;
		if (cam != null)
		{
			// orthographicSize is half the view height, so the camera sees height / 100 world
			// units, which is 100 canvas units per unit.
			cam.orthographicSize = GetComponent<RectTransform>().sizeDelta.y / 200f;
		}
		yield break;
	}
}
