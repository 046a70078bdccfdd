/*
 * Rolls along whichever horizontal axis gravity tilts, freezing the other axes, and snaps to the
 * grid once it is nearly still. A collision far enough from its start can remove it. Hitting a
 * Player- or GameObject-tagged object explodes that object as well.
 */
using UnityEngine;

public class RedBall : MovingObject {
	
	private float startMovingTime = 1000000f; 
	
	
	private void Update()
	{
		if(! isMoving)
		{
			if( Physics.gravity.x != 0 || Physics.gravity.z != 0)
			{
				posBeforeMove = transform.position;
				isMoving = true;
				startMovingTime = Time.time;
				
				if( Physics.gravity.x != 0 )
				{
					rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
				}
				// If both gravity components are non-zero, this branch runs last and its
				// constraints win.
				if( Physics.gravity.z != 0 )
				{
					rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;
				}
			}
		}
		
		if( isMoving && Time.time - startMovingTime > RollingBallGameCtrl.cAccelerateDuration )
		{
			if( rigidbody.velocity.sqrMagnitude < 0.1f)
			{
				isMoving = false;
				StartCoroutine( SetMovingObjectSleep() );	
			}
		}
	}
	
	public void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.name.StartsWith ("Ball_Red"))
			return;
		// Contacts within squared distance 3, about 1.7 units, of the starting position are
		// ignored.
		if ((other.transform.position - posBeforeMove).sqrMagnitude < 3) 
		{
			return;
		}
		if (CheckMovingObjectMoved ())
		{
			RemoveObject ();
		}

		if(other.gameObject.tag != "Player" && other.gameObject.tag != "GameObject")
			return;
		Singleton<BallAudioCtrl>.Instance.PlayBoom();
		Singleton<EffectManager>.Instance.PlayEffect("Explosion", other.transform.position, false);
		other.gameObject.SendMessage( "RemoveObject", SendMessageOptions.DontRequireReceiver );
		RemoveObject ();
	}
}
