/*
 * Each frame, after other updates, moves the object at most moveDelta units toward a point
 * Distance units behind the target on z; without a target it stays where it is.
 */
using UnityEngine;

public class SmoothFollow2D : MonoBehaviour
{
    public Transform target;
    public float Distance = 9f;
    public float moveDelta = .1f;

    void LateUpdate()
    {
        if (!target)
        {
            return;
        }
        this.transform.position = Vector3.MoveTowards(this.transform.position, new Vector3(target.position.x, target.position.y, target.position.z - Distance), moveDelta);
    }
}
