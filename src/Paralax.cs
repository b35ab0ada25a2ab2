/*
 * Provides a scrolling strip base. While moving, each frame adds speed × deltaTime to an offset
 * and places element i at startX + i × spacingX − offset. Once the offset passes one spacing, it
 * removes a spacing, rotates the array so the front element becomes the last, and passes that
 * element to OnChange. Subclasses lay elements out in OnInit. Init must run first, and the strip
 * stays still until SetMove(true).
 */
using UnityEngine;

public abstract class Paralax : MonoBehaviour
{
    [SerializeField] protected Transform[] transforms;
    [SerializeField] protected float spacingX;
    private float speed;
    private float diff;
    private bool bUpdate;
    private float resetX;
    private int count;
    protected float startX;

    public void  Init(float speed, float startX)
    {
        this.startX = startX;
        this.speed = speed;
        count = transforms.Length;
        resetX = startX - transforms[0].GetComponent<SpriteRenderer>().bounds.size.x;
        diff = 0;
        OnInit();
        SetMove(false);
    }

    public void SetMove(bool value)
    {
        bUpdate = value;
    }

	void Update ()
	{
	    if (bUpdate)
	    {
	        diff += Time.deltaTime * speed;
	        for (int i = 0; i < transforms.Length; i++)
	        {
	            var x = startX + i* spacingX - diff;
	            transforms[i].localPosition = new Vector3(x, transforms[i].localPosition.y,0);
            }

	        // With spacingX 10 and an offset of 10.5, the offset becomes 0.5 and the old [1] moves
	        // to the front. The old front, now last, is placed at the far right on the next frame,
	        // so the motion stays continuous.
	        if (diff > spacingX)
	        {
	            diff -= spacingX;
	            var last = transforms[0];
	            for (int i = 1; i < transforms.Length; i++)
	            {
	                transforms[i - 1] = transforms[i];
	            }

                
                transforms[transforms.Length - 1] = last;

                OnChange(transforms[transforms.Length - 1]);
            }
        }
    }

    protected virtual void OnInit()
    {

    }

    protected virtual void OnChange(Transform last)
    {

    }
}
