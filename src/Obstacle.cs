/*
 * While gravity is tilted, the block moves if CheckCanMove allows it; otherwise it is held
 * kinematic. After 0.7 s of motion it stops and snaps through SetMovingObjectSleep.
 */
using UnityEngine;

public class Obstacle : MovingObject {
	
	private const float cRotateSpeed = 200;
	private float startMovingTime = 1000000f; 
	
	private void Update()
	{		
		if(!isMoving)
		{
			if( Physics.gravity.x != 0 || Physics.gravity.z != 0)
			{
				posBeforeMove = transform.position;
				if(CheckCanMove())
				{
					isMoving = true;
					startMovingTime = Time.time;
				}
				else
				{
					rigidbody.isKinematic = true;
				}
			}
			else if(rigidbody.isKinematic)
			{
				rigidbody.isKinematic = false;
			}
		}
		
		if( isMoving && Time.time - startMovingTime > 0.7f )
		{
			isMoving = false;
			StartCoroutine( SetMovingObjectSleep() );
		}
	}
}
