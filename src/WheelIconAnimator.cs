/*
 * Makes a wheel icon flash and spin at random intervals of 7 to 15 seconds. A coroutine adds frame
 * time until the drawn interval passes. It then fades the glow in over 1 s, spins the wheel once
 * in 0.5 s, and fades the glow out after a 1.5 s delay.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WheelIconAnimator : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image imgGlow;
    [SerializeField]
    private UnityEngine.UI.Image imgWheel;

    private float actTime;
    private float timeToHit;

    private void Start()
    {
        actTime = 0;
        timeToHit = Random.Range(7f, 15f);

        imgGlow.color = imgGlow.SetAlpha(0);
        imgWheel.rectTransform.localEulerAngles = Vector3.zero;
        
        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        while (true)
        {
            actTime += Time.deltaTime;
            if(actTime >= timeToHit)
            {
                AnimateImages();
                // The timer restarts at once, so the next wait is counted from the start of this
                // animation.
                actTime = 0;
                timeToHit = Random.Range(7f, 15f);
            }

            yield return null;
        }
    }
    private void AnimateImages()
    {
        imgGlow.DOFade(1, 1f).OnComplete(() =>
        {
            imgWheel.rectTransform.DOLocalRotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360);
            imgGlow.DOFade(0, 1f).SetDelay(1.5f);
        });
    }
    private void OnDestroy()
    {
        // Stops any tweens still running on the glow and the wheel when this object is destroyed.
        imgGlow.DOKill();
        imgWheel.rectTransform.DOKill();
    }
}
