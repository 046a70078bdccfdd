/*
 * Sets up the menu screen on each enable. It hides every UI group, starts the menu music, shows
 * the group the game manager names, then loops a triangle animation until the object is disabled.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class StackerMenuUIManager : MonoBehaviour {
	
    public TweenRot triangleTween;

	void OnEnable () {
		SendMessage ("HideAllUIGroup");
		Singleton<StackerAudioCtrl>.Instance.PlayMenuMusic ();
		// Any other page name leaves all groups hidden.
		if (Singleton<StackerGameManager>.Instance.firstShowPage == "Menu") {
			SendMessage ("ShowUIGroup", "Menu");
		} else if (Singleton<StackerGameManager>.Instance.firstShowPage == "Level") {
			SendMessage ("ShowUIGroup", "Level");
		}
		// Started by name so the string-based StopCoroutine in OnDisable can end it.
		StartCoroutine ("PlayTriangleTween");
	}

    void OnDisable()
    {
        StopCoroutine("PlayTriangleTween");
    }
    IEnumerator PlayTriangleTween()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
            triangleTween.Play();
            // Gives the tween 1.6 seconds to run before it is reset and switched off until the
            // next random 1 to 2 second pause ends.
            yield return new WaitForSeconds(1.6f);
            triangleTween.ResetToBeginning();
            triangleTween.enabled = false;
        }
    }



    
}
