/*
 * Holds a shadow at its starting world height and narrows its X scale as the followed transform
 * rises, or as that transform's Y/X scale ratio grows. When followTrans is unset, the parent is
 * used.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
    public Transform followTrans;
    float initYPos;
    public bool freezeYPos = true;
    public float maxScaleX = 0.15f;
    public float minScaleX = 0.12f;
    public bool usePosition = true;
    public bool useScale = false;
    public float minParentY = -0.2f;
    public float maxParentY = 0.8f;
    public float minParentScale = 1f;
    public float maxParentScale = 1f;
	// Use this for initialization
	void Awake () {
        initYPos =  transform.position.y;
        if(followTrans == null)
        {
            followTrans = transform.parent;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if(freezeYPos)
            transform.position = new Vector3(transform.position.x, initYPos, transform.position.z);

	    if(usePosition)
        {
            // InverseLerp clamps to 0 to 1. With the defaults, a parent y of -0.2 gives 0.15, 0.3
            // gives 0.135, and 0.8 or above gives 0.12.
            transform.localScale = new Vector3(Mathf.Lerp(maxScaleX, minScaleX, Mathf.InverseLerp(minParentY, maxParentY, followTrans.localPosition.y)), transform.localScale.y, transform.localScale.z);
        }
        if(useScale)
        {
            // This runs after the position branch, so when both flags are set this result wins.
            transform.localScale = new Vector3(Mathf.Lerp(maxScaleX, minScaleX, Mathf.InverseLerp(minParentScale, maxParentScale, followTrans.localScale.y / followTrans.localScale.x)), transform.localScale.y, transform.localScale.z);
        }
	}
}
