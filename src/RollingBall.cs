/*
 * The player's ball rolls like RedBall, but removing it loses the game.
 */
using UnityEngine;

public class RollingBall : Player 
{	
	private float startMovingTime = 1000000f; 
	
	private void Update()
	{		
		if(! isMoving)
		{
			if( Physics.gravity.x != 0 || Physics.gravity.z != 0)
			{
				isMoving = true;
				posBeforeMove = transform.position;
				startMovingTime = Time.time;
				
				if( Physics.gravity.x != 0 )
				{
					rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
				}
				if( Physics.gravity.z != 0 )
				{
					rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;
				}
			}
		}
		
		if( isMoving && Time.time - startMovingTime > RollingBallGameCtrl.cAccelerateDuration )
		{
			// A squared speed of 0.25 is 0.5 units per second. isMoving stays true here, so this
			// check repeats each frame until the coroutine clears the flag 0.1 s later.
			if( rigidbody.velocity.sqrMagnitude < 0.25f)
			{
				StartCoroutine( SetMovingObjectSleep() );
			}
		}
	}
	
	public override void RemoveObject()
	{
		gameObject.SetActive(false);
		Singleton<RollingBallGameCtrl>.Instance.GameLose();
	}
}
