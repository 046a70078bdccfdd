/*
 * Controls the level-select screen. It toggles between normal and random mode, restyles the mode
 * button to match, and has the level items recompute their lock state. Back input returns to the
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class StackerLevelUIManager : MonoBehaviour {

	public GameObject groupUIManager;
	public Button selectModeBtn;
	public Outline outline;
	public Text selectModeTxt;
	public Sprite normalSprite,randomSprite;
	public string normalStr,randomStr;
	public Color normalColor,randomColor;

	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetButtonDown ("Fire2")) {
			groupUIManager.SendMessage ("ShowUIGroup", "Menu");
		}
	}
	void OnEnable(){
		UpdateUI ();
	}
	public void ChangeMode(){
		StackerGameCtrl.isRandomMode = !StackerGameCtrl.isRandomMode;
		UpdateUI ();
	}
	void UpdateUI(){
		// The toggle appears only once the saved level passes 1, since random mode opens no level
		// before that.
		selectModeBtn.gameObject.SetActive (PlayerPrefsManager.StackerPrefs.LoadCurrentLevel () > 1);
		selectModeBtn.image.sprite = StackerGameCtrl.isRandomMode ? randomSprite : normalSprite;
		outline.effectColor = StackerGameCtrl.isRandomMode ? randomColor : normalColor;
		selectModeTxt.text = StackerGameCtrl.isRandomMode ? randomStr : normalStr;
		// Stops one short of the last child, which is left out of the refresh.
		for (int i = 0; i < transform.childCount - 1; i++) {
			transform.GetChild (i).SendMessage ("UpdateUI");
		}
	}
}
