/*
 * Stacks a column of images around a coin gap and scrolls it left, recycling it to the far end of
 * the row once it passes resetX.
 */
using UnityEngine;

public class Box : MonoBehaviour
{
    [SerializeField] private Transform[] images;
    [SerializeField] private Transform coin;

    private float resetX;
    private float resetspacing;

    public void Init(float xpos, int spaceIdx, float resetX, float resetspacing)
    {
        this.resetspacing = resetspacing;
        this.resetX = resetX;

        coin.gameObject.SetActive(true);

        transform.localPosition = new Vector3(xpos, transform.localPosition.y);

        // Images sit 0.8 apart, with a 2.4 gap before image spaceIdx and the coin centred in it.
        // For example, spaceIdx 2 puts images at 0, 0.8 and 4.0, and the coin at 2.8.
        float pos = 0;
        for (int i = 0; i < images.Length; i++)
        {
            if (i == spaceIdx)
            {
                coin.localPosition = new Vector3(0, pos + 1.2f);
                pos += 2.4f;
            }

            images[i].localPosition = new Vector3(0, pos);

            pos += .8f;
        }
    }

    public void Move(float diff)
    {
        transform.localPosition = new Vector3(transform.localPosition.x - diff, transform.localPosition.y);

        if (transform.localPosition.x <= resetX)
        {
            // Adding the row's full span keeps the spacing. Range(1, 5) gives gap indexes 1 to 4.
            Init(transform.localPosition.x + resetspacing, Random.Range(1, 5), resetX, resetspacing);
        }
    }
}
