/*
 * Extends Paralax so that on Init its elements are placed spacingX apart from startX, each keeping
 * its y.
 */
using UnityEngine;

public class RepeatedParalax : Paralax {

    protected override void OnInit()
    {
        base.OnInit();
        for (int i = 0; i < transforms.Length; i++)
        {
            transforms[i].localPosition = new Vector3(startX + i * spacingX, transforms[i].localPosition.y, 0);
        }    
    }
}
