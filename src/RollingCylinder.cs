/*
 * A Player that, once Physics.gravity gains a sideways part, rolls with its position frozen on one
 * horizontal axis. After cAccelerateDuration seconds it stops and starts
 * SetMovingObjectSleepKeepRotation.
 */
using UnityEngine;

public class RollingCylinder : Player
{
    public bool isSleep = false;
    float startMovingTime = 1e6f;

    void Update()
    {
        if (!isMoving)
        {
            if (Physics.gravity.x != 0 || Physics.gravity.z != 0)
            {
                isMoving = true;
                startMovingTime = Time.time;

                // If both the x and z parts of gravity are nonzero, the second assignment wins and
                // only X is frozen.
                if (Physics.gravity.x != 0)
                    rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
                if (Physics.gravity.z != 0)
                    rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
            }
        }
        
        if(isMoving && Time.time - startMovingTime > RollingBallGameCtrl.cAccelerateDuration)
        {
            isMoving = false;
            StartCoroutine(SetMovingObjectSleepKeepRotation());
        }
    }
}
