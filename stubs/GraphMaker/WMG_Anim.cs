// Stand-in for Graph Maker's WMG_Anim: scale animations run as DOTween tweens.
using DG.Tweening;
using UnityEngine;

public static class WMG_Anim
{
    public static void animScale(GameObject obj, float duration, Ease easeType, Vector3 after, float delay)
    {
        obj.transform.DOScale(after, duration).SetEase(easeType).SetDelay(delay);
    }
}
