/*
 * Scrolls a strip of transforms on its own. Init lays the elements out spacingX apart from startX
 * and leaves them stopped. While SetMove(true) is on, Update shifts them left at speed units per
 * second. Once the offset exceeds one spacing, it rotates the array so the leftmost element moves
 * to the right end. Unlike Paralax, it offers no hook for reacting to that recycling.
 */
using UnityEngine;

public class ParalaxItem : MonoBehaviour {

    [SerializeField] private Transform[] transforms;
    [SerializeField] private float spacingX;
    [SerializeField] private bool isYPosVariable;
    [SerializeField] private float[] yMinMax;
    private float speed;
    private float diff;
    private bool bUpdate;
    private float resetX;
    private int count;
    private float startX;

    public void Init(float speed, float startX)
    {
        this.startX = startX;
        this.speed = speed;
        count = transforms.Length;
        resetX = startX - transforms[0].GetComponent<SpriteRenderer>().bounds.size.x;
        for (int i = 0; i < transforms.Length; i++)
        {
            Debug.Log(startX);
            // With startX 0 and spacingX 5, three elements start at x = 0, 5 and 10, each keeping
            // its y.
            transforms[i].localPosition = new Vector3(startX + i * spacingX, transforms[i].localPosition.y, 0);
        }

        diff = 0;
        SetMove(false);
    }

    public void SetMove(bool value)
    {
        bUpdate = value;
    }

    void Update()
    {
        if (bUpdate)
        {
            diff += Time.deltaTime * speed;
            for (int i = 0; i < transforms.Length; i++)
            {
                var x = startX + i * spacingX - diff;
                transforms[i].localPosition = new Vector3(x, transforms[i].localPosition.y, 0);
            }

            if (diff > spacingX)
            {
                // Keeping the remainder avoids a jump: an offset of 5.2 with spacing 5 becomes
                // 0.2, and the former [1] now sits at startX − 0.2 as index 0.
                diff -= spacingX;
                var last = transforms[0];
                for (int i = 1; i < transforms.Length; i++)
                {
                    transforms[i - 1] = transforms[i];
                }


                transforms[transforms.Length - 1] = last;
            }
        }
    }
}
