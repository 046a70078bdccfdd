/*
 * Scrolls the object sideways at moveSpeed units per second. Once it passes one border in local x,
 * it moves to the other border, optionally with a random height and uniform scale.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public int leftBorder;
    public int rightBorder;
    public float minPosY;
    public float maxPosY;
    public float minScale;
    public float maxScale;
    public float moveSpeed = 1f;

    public bool randomPosition = true;
    public bool randomScale = true;

    void Update()
    {
        // Translate uses the object's own axes, so a positive speed moves it left and a negative
        // one moves it right; a speed of 0 skips both wrap checks.
        transform.Translate(Vector3.left * moveSpeed * Time.deltaTime);
        if (moveSpeed > 0)
        {
            // With leftBorder -10 and rightBorder 10, an object that reaches x -10.2 jumps back to
            // x 10.
            if (transform.localPosition.x < leftBorder)
            {
                if (randomPosition)
                {
                    // The float form of Random.Range can return either end value.
                    transform.localPosition = new Vector3(rightBorder, Random.Range(minPosY, maxPosY), transform.localPosition.z);
                }
                else
                {
                    transform.localPosition = new Vector3(rightBorder, transform.localPosition.y, transform.localPosition.z);
                }

                if (randomScale)
                {
                    transform.localScale = Vector3.one * Random.Range(minScale, maxScale);
                }
            }
        }
        else if (moveSpeed < 0)
        {
            if (transform.localPosition.x > rightBorder)
            {
                if (randomPosition)
                {
                    transform.localPosition = new Vector3(leftBorder, Random.Range(minPosY, maxPosY), transform.localPosition.z);
                }
                else
                {
                    transform.localPosition = new Vector3(leftBorder, transform.localPosition.y, transform.localPosition.z);
                }

                if (randomScale)
                {
                    transform.localScale = Vector3.one * Random.Range(minScale, maxScale);
                }
            }
        }

    }

}
