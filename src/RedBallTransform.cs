/*
 * Moves an object back and forth between two anchor transforms in world space while spinning it
 * about its local forward axis, slowing the travel and the spin near each end. OnEnable captures
 * the local pose and OnDisable restores it, so each enable starts from the same place.
 */
using UnityEngine;

public class RedBallTransform : MonoBehaviour {

    public Transform startPoint;
    public Transform endPoint;
    /// <summary>
    /// Not normalised, so travel speed scales with the gap: with the ends 4 units apart, the middle
    /// speed of 0.3 gives 1.2 units per second. It stays zero until the object first comes within
    /// 0.1 of an end.
    /// </summary>
    Vector3 direction = Vector3.zero;
    float moveSpeed;
    int rotateDir = 1;
    int rotateSpeed;
    Quaternion initRotation;
    Vector3 initPos;

    void OnEnable()
    {
        initRotation = transform.localRotation;
        initPos = transform.localPosition;
    }

	void Update () {
	    
        // The 0.1 test for an end must come before the 0.2 test for that end, or the wider test
        // would catch the object first and the direction would never flip.
        if(Vector3.Distance(startPoint.position, transform.position) < 0.1f)
        {
            direction = endPoint.position - startPoint.position;
            rotateDir = 1;
            moveSpeed = 0.05f;
            rotateSpeed = 10;
        }
        else if(Vector3.Distance(startPoint.position, transform.position) < 0.2f)
        {
            moveSpeed = 0.1f;
            rotateSpeed = 20;
        }
        else if(Vector3.Distance(endPoint.position, transform.position) < 0.1f)
        {
            direction = startPoint.position - endPoint.position;
            rotateDir = -1;
            moveSpeed = 0.05f;
            rotateSpeed = 10;
        }
        else if(Vector3.Distance(endPoint.position, transform.position) < 0.2f)
        {
            moveSpeed = 0.1f;
            rotateSpeed = 20;
        }
        else
        {
            moveSpeed = 0.3f;
            rotateSpeed = 100;
        }

        transform.Translate(direction * moveSpeed * Time.deltaTime, Space.World);
        // rotateDir reverses the spin whenever the travel direction reverses.
        transform.Rotate(Vector3.forward * rotateDir * rotateSpeed * Time.deltaTime, Space.Self);
	}

    void OnDisable()
    {
        transform.localRotation = initRotation;
        transform.localPosition = initPos;
    }
}
