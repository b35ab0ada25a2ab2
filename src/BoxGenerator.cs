/*
 * Lays out the boxes spacing apart from startX and, while SetMove(true) is on, scrolls them all
 * left at speed units per second.
 */
using UnityEngine;

public class BoxGenerator : MonoBehaviour
{
    [SerializeField] private Box[] boxes;

    private float diff;
    private bool bUpdate;
    private float speed;

    public void Init(float startX, float spacing, float speed, float resetX)
    {
        this.speed = speed;

        for (int i = 0; i < boxes.Length; i++)
        {
            // Each box recycles by spacing times the box count, e.g. 4 apart times 5 boxes = 20.
            boxes[i].Init(startX + (spacing * i), Random.Range(1, 5), resetX, spacing * boxes.Length);
        }
    }

    public void SetMove(bool val)
    {
        bUpdate = val;
    }

    void Update()
    {
        if (bUpdate == true)
        {
            for (int i = 0; i < boxes.Length; i++)
                boxes[i].Move(Time.deltaTime * speed);
        }
    }
}
