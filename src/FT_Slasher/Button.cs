using UnityEngine;
using System.Collections;

// Final interaction using mouse clicks

namespace FT_Slasher{
public class Button : MonoBehaviour {

	public Transform effectToPlay;   
	public Transform objectToAnimate; 
	void OnMouseDown () {
		    StartCoroutine(PlayEffect());		
	}
		
	IEnumerator PlayEffect() {
		objectToAnimate.GetComponent<Animation>().Play("attack");
		// Idle is queued to start once the attack animation ends.
		objectToAnimate.GetComponent<Animation>().PlayQueued("idle");
		// The effect spawns 0.4 seconds into the attack.
		yield return new WaitForSeconds(0.4f);
		float effectOffset = -10;
			
		// The local forward axis times -10 is taken as a local point, then shifted by fixed world
		// offsets.
		Vector3 effectPos = objectToAnimate.TransformPoint(Vector3.forward * effectOffset);
		effectPos.y += 1.2f;  
		effectPos.x -= 1.5f;
			// instantiate the effect
		Transform effectObject = Instantiate(effectToPlay, effectPos, Quaternion.identity);
		effectObject.gameObject.AddComponent<EffectSelfDestruct>();
		}
}
}
