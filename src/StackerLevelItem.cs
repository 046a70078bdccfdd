/*
 * Drives one level button in the level-select grid. On each enable it numbers itself from its
 * position in the hierarchy, slides in with a tween and locks or unlocks itself against the saved
 * progress. Selecting it records the level and loads the game scene.
 */
using UnityEngine;
using Umeng;
using UnityEngine.UI;


public class StackerLevelItem : MonoBehaviour {
	public Text levelNameTxt;
	public Image levelImg;
    public Button levelBtn;
	public Outline textOutLine;
	public Color normalColor, randomColor, disableColor;
    public Sprite normalSprite, randomSprite;

    public TweenPos tp;



    private int levelIndex;
	/// <summary>
	/// Sentinel meaning the tween target has not yet been captured; the first OnEnable replaces it
	/// with the real local position, so later enables reuse that first-seen position as the target.
	/// </summary>
	private Vector3 initPos = Vector3.one * 100;
    void OnEnable()
    {
        // Level numbers are 1-based and follow child order, so reordering siblings renumbers the
        // levels.
        levelIndex = transform.GetSiblingIndex() + 1;
        levelNameTxt.text = levelIndex + "";
        if (initPos.Equals(Vector3.one * 100))
        {
            initPos = tp.transform.localPosition;
        }
        tp.from = new Vector3(-5, -4.5f, 0);
        tp.to = initPos;
        tp.duration = 0.5f;
        tp.method = TweenMain.Method.easeInCubic;
        tp.ResetToBeginning();
        tp.Play();
        UpdateUI();
    }

	public void UpdateUI(){
		if (!StackerGameCtrl.isRandomMode) {
			levelImg.sprite = normalSprite;
			// Normal mode unlocks every level up to and including the saved level: with a saved
			// level of 3, levels 1 to 3 are playable.
			if (levelIndex <= PlayerPrefsManager.StackerPrefs.LoadCurrentLevel ()) {
				MaterialManager.SetNormalMat (levelImg);
				levelBtn.interactable = true;
				textOutLine.effectColor = normalColor;
			} else {
				MaterialManager.SetGrayMat (levelImg);
				levelBtn.interactable = false;
				textOutLine.effectColor = disableColor;	
			}
		} else {
			levelImg.sprite = randomSprite;
			// Random mode compares strictly, so with a saved level of 3 only levels 1 and 2 are
			// open.
			if (levelIndex < PlayerPrefsManager.StackerPrefs.LoadCurrentLevel ()) {
				MaterialManager.SetNormalMat (levelImg);
				levelBtn.interactable = true;
				textOutLine.effectColor = randomColor;
			} else {
				MaterialManager.SetGrayMat (levelImg);
				levelBtn.interactable = false;
				textOutLine.effectColor = disableColor;
			}		
		}

	}
	public void SelectLevel(){
		EnterLevel ();
	}

    void EnterLevel()
    {
        Singleton<StackerGameManager>.Instance.currentLevel = levelIndex;
        Singleton<StackerGameManager>.Instance.LoadLevel("Game");
        // The analytics label is prefixed by mode, so normal and random runs are reported under
        // different names.
        if (StackerGameCtrl.isRandomMode)
        {
            GA.StartLevel("RandomLevel " + Singleton<StackerGameCtrl>.Instance.currentLevel.ToString());
        }
        else
        {
            GA.StartLevel("NormalLevel " + Singleton<StackerGameCtrl>.Instance.currentLevel.ToString());
        }
    }





}
