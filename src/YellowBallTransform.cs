/*
 * Squashes the object's z scale toward 1.5 while its local height is below 1.15. Otherwise it
 * eases back to the scale captured in Awake, moving 0.01 per frame either way.
 */
using UnityEngine;

public class YellowBallTransform : MonoBehaviour {

    Vector3 initScale;

	void Awake () {
        initScale = transform.localScale;
    }
	
	void Update ()
	{
        if(transform.localPosition.y < 1.15f)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, new Vector3(initScale.x, initScale.y, 1.5f), 0.01f);
        }
        else
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, initScale, 0.01f);
        }
    }
}
