/*
 * Parallax layer whose pieces get random sprites and optional random heights. With no minMaxY
 * entries the y position is kept; otherwise it is drawn between minMaxY[0] and minMaxY[1].
 */
using UnityEngine;

public class GeneratedParalax : Paralax
{
    [SerializeField] private Sprite[] sprites;

    [SerializeField] private float[] minMaxY;

    protected override void OnInit()
    {
        base.OnInit();

        // Pieces are spaced spacingX apart from startX, e.g. 0, 3 and 6 for a spacing of 3.
        for (int i = 0; i < transforms.Length; i++)
        {
            if (minMaxY.Length == 0)
            {
                transforms[i].localPosition = new Vector3(startX + i * spacingX, transforms[i].localPosition.y, 0);
            }
            else
            {
                transforms[i].localPosition = new Vector3(startX + i * spacingX, Random.Range(minMaxY[0], minMaxY[1]), 0);
            }
        }
    }

    protected override void OnChange(Transform last)
    {
        base.OnChange(last);
        // Each piece handed to OnChange gets a random sprite from the array.
        last.GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];

        if (minMaxY.Length > 0)
        {
            last.localPosition = new Vector3(last.localPosition.x, Random.Range(minMaxY[0], minMaxY[1]), 0);
        }
    }
}
