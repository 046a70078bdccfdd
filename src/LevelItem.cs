/*
 * Sets up one level-select button each time it is enabled. Its number comes from its position
 * among siblings, and it is unlocked and coloured only up to the saved current level. It then
 * slides in from a fixed offset. Clicking it stores the level, loads the Game scene and reports
 * the level start to analytics.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelItem : MonoBehaviour 
{
	public Text levelNameTxt;
	public Image levelImg;
	public Button levelBtn;
	public Outline textOutLine;
	public Color normalColor, disableColor;
	
	private int levelIndex;
	public TweenPos tp;
	/// <summary>
	/// This is a marker for "not captured yet". The first OnEnable replaces it with the resting
	/// local position, so later enables tween back to that original spot.
	/// </summary>
	private Vector3 initPos = Vector3.one * 100;
	
	private void OnEnable()
	{
		// Sibling index is zero-based, so the first child is level 1.
		levelIndex = transform.GetSiblingIndex() + 1;
		
		levelNameTxt.text = levelIndex.ToString ();
		
		if(levelIndex <= PlayerPrefsManager.RollingBallPrefs.LoadCurrentLevel())
		{
			MaterialManager.SetNormalMat(levelImg);
			levelBtn.interactable = true;	
			textOutLine.effectColor = normalColor;
		}
		else
		{
			MaterialManager.SetGrayMat(levelImg);			
			levelBtn.interactable = false;	
			textOutLine.effectColor = disableColor;
		}
		
		if(initPos.Equals(Vector3.one * 100))
			initPos = tp.transform.localPosition;
		tp.from = new Vector3(-5, -4.5f, 0);
		tp.to = initPos;
		tp.duration = 0.5f;
		tp.method = TweenMain.Method.EaseOut;
		tp.ResetToBeginning();
		tp.Play();
	}
	
	public void SelectLevel()
	{		
		Singleton<BallGameManager>.Instance.currentLevel = levelIndex;
		Singleton<BallGameManager>.Instance.LoadLevel("Game");
		Umeng.GA.StartLevel(Singleton<BallGameManager>.Instance.currentLevel.ToString());
	}
}
