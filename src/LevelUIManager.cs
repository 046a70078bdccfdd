/*
 * Shows the Menu UI group when Escape or the Fire2 button is pressed.
 */
using UnityEngine;

public class LevelUIManager : MonoBehaviour 
{
	public GameObject groupUIManager;
	
	private void Update ()
	{	
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2"))
		{
			groupUIManager.SendMessage( "ShowUIGroup", "Menu" );
		}
	}
}
