/*
 * Holds the shared physics behaviour for pieces that move along the tilted gravity axis.
 * Subclasses set isMoving when motion starts. When it ends, they run one of these coroutines to
 * stop the rigidbody and snap x and z to whole numbers with y at zero. The rigidbody then stays
 * kinematic briefly so physics cannot disturb the snapped position before it resumes.
 */
using UnityEngine;
using System.Collections;

public class MovingObject : StillObject {
	
	public Vector3 initRotation, posBeforeMove;
	public bool isMoving;
	
	private void Awake()
	{
		// Subclasses overwrite this each time motion begins, so CheckMovingObjectMoved measures
		// from that start.
		posBeforeMove = transform.position;
		
		transform.localEulerAngles = initRotation;
	}
	
	
	public IEnumerator SetMovingObjectSleep()
	{
		rigidbody.isKinematic = true;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.Sleep();
		
		transform.eulerAngles = initRotation;
		// Rounding snaps to the grid, for example (2.6, 0.3, -1.4) becomes (3, 0, -1).
		transform.position = new Vector3(Mathf.RoundToInt (transform.position.x), 0, Mathf.RoundToInt (transform.position.z));
		
		yield return new WaitForSeconds(0.1f);
		
		rigidbody.isKinematic = false;
		isMoving = false;
	}
	
	public IEnumerator SetMovingObjectSleepKeepRotation()
	{
		rigidbody.isKinematic = true;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.Sleep();
		
		transform.position = new Vector3( Mathf.RoundToInt( transform.position.x ), 0, Mathf.RoundToInt( transform.position.z));
		
		yield return new WaitForSeconds(0.1f);
		
		rigidbody.isKinematic = false;
		isMoving = false;
	}
	
	/// <summary>
	/// Snaps to crossPos rather than the current position. It clears isMoving before stopping and
	/// holds kinematic for 0.5 s instead of 0.1 s.
	/// </summary>
	public IEnumerator StopMovingPlayer(Vector3 crossPos)
	{
		yield return new WaitForSeconds(0.1f);
		isMoving = false;
		
		rigidbody.isKinematic = true;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.Sleep();
		
		transform.eulerAngles = initRotation;
		transform.position = new Vector3( Mathf.RoundToInt(crossPos.x), 0,Mathf.RoundToInt(crossPos.z));
		yield return new WaitForSeconds(0.5f);
		rigidbody.isKinematic = false;
	}
	
	/// <summary>
	/// Checks along the gravity axis; x wins when both are set, and a zero vector is passed when
	/// neither is.
	/// </summary>
	public bool CheckCanMove()
	{
		Vector3 moveDir = Vector3.zero;
		if(Physics.gravity.x != 0)
		{
			moveDir = Mathf.Sign(Physics.gravity.x) * Vector3.right;
		}
		else if(Physics.gravity.z != 0)
		{
			moveDir = Mathf.Sign(Physics.gravity.z) * Vector3.forward;
		}
		
		return GetCanMoveByDir(moveDir);
	}
	
	public bool CheckMovingObjectMoved()
	{
		// A squared distance of 0.8 is roughly 0.9 units, so a one-cell shift counts as moved.
		return (transform.position - posBeforeMove).sqrMagnitude >= 0.8f;
	}
}
