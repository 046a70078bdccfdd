/*
 * Swaps a stacker's face sprite: when still, a coroutine loops faces[1] and faces[2] at random
 * intervals; when moving, Update sets faces[3] each frame.
 */
using UnityEngine;
using System.Collections;

public class StackerBlinkEyes : GameObjectCacher {

	private bool blink=false;
	
	public Stacker stacker;
	
	void Update() {
		if (stacker==null) {
			return;
		}
		if (stacker.stackerRenderer.sprite==stacker.faces[0]) {
			return;
		}
		if (stacker.rigidbody2D.velocity.sqrMagnitude<StackerGameCtrl.cStackerMovingSqrThreshold) {
			// blink resets only in OnDisable, so one loop starts and motion doesn't end it.
			if (blink==false) {
				blink=true;
				StartCoroutine("Blinking");	
			}
		} else {
			stacker.stackerRenderer.sprite=stacker.faces[3];
		}
	}
	
	IEnumerator Blinking() {
		while (true) {
			stacker.stackerRenderer.sprite=stacker.faces[1];
			yield return new WaitForSeconds(Random.Range(1.5f, 2f));
			stacker.stackerRenderer.sprite=stacker.faces[2];
			yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
		}
	}
	
	void OnDisable() {
		blink=false;
	}
}
