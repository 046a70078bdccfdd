/*
 * Runs the in-game HUD of the stacking game. Init resets the clock and the level label, and
 * RefreshStackers fills the fixed row of StackerUI slots from three parallel lists. While
 * StackerGameCtrl waits to check for a pass, Update spins the clock hand. DisplayClock starts that
 * wait display, and BackToLevel clears the game and opens the level page of Home. UI groups are
 * switched by SendMessage to this GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StackerUICtrl : MonoBehaviour
{
    public RectTransform clockRT;
    public TweenPos clockTp;
    public TextMesh titleTxt;
    public StackerUI[] stackersUI;
    public Text levelNameTxt;
    public EventSystem eventSystem;
    public float circleSize;
    public float squareSize;
    public float triangleSize;
    public float otherSize;
    /// <summary>
    /// Set by DisplayClock and cleared by Init; while it is true, Update drives the clock hand.
    /// </summary>
    [HideInInspector]
    public bool isStackersCheckingStill;

    void OnEnable()
    {
        Singleton<StackerAudioCtrl>.Instance.PlayGameMusic();
        SendMessage("HideAllUIGroup");
        SendMessage("ShowUIGroup", "Game");
    }

    public void Init()
    {
        clockTp.transform.localPosition = clockTp.from;
        isStackersCheckingStill = false;
        clockRT.eulerAngles = Vector3.zero;
        levelNameTxt.text = Singleton<StackerGameManager>.Instance.currentLevel.ToString();
    }

    public void ShowLevelTitle(string title)
    {
        titleTxt.text = title;
    }

    public void RefreshStackers(List<string> stackers, List<string> stackerSize, List<string> eulers)
    {
        // Only as many pieces as there are slots are shown, and the three lists must be in the
        // same order with at least that many entries.
        for (int i = 0; i < Mathf.Clamp(stackers.Count, 0, stackersUI.Length); i++)
        {
            stackersUI[i].gameObject.SetActive(true);
            stackersUI[i].UpdateUI(stackers[i], stackerSize[i], float.Parse(eulers[i]));
        }

        // Hides unused slots; this loop starts at stackers.Count, so it runs only when there are
        // fewer pieces than slots.
        for (int i = stackers.Count; i < stackersUI.Length; i++)
        {
            stackersUI[i].gameObject.SetActive(false);
        }
    }

    public void ShowGameResult()
    {
        SendMessage("ShowUIGroup", "GameResult");
    }

    public void DisplayClock()
    {
        clockTp.ResetToBeginning();
        clockTp.enabled = true;
        isStackersCheckingStill = true;
        Singleton<StackerAudioCtrl>.Instance.PlayTickAudio(true);
    }

    public void BackToLevel()
    {
        Singleton<StackerGameCtrl>.Instance.ClearGame();
        Singleton<StackerGameManager>.Instance.firstShowPage = "Level";
        Singleton<StackerGameManager>.Instance.LoadLevel("Home");
    }

    void Update()
    {
        if (Singleton<StackerGameCtrl>.Instance.gameState.CurState != PublicDefinitions.GameStateClass.GameState.InGame)
            return;
        
        // The menu key, the 1 key or the third button leave the game for level selection.
        if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Alpha1) || Input.GetButtonDown("Fire3"))
        {
            BackToLevel();
        }

        // The hand makes one clockwise turn over cWaitToCheckPass seconds, measured from
        // startCheckPassTime; halfway through it sits at -180 degrees. After the window it stays
        // where the last frame left it.
        if (isStackersCheckingStill && Time.timeSinceLevelLoad - Singleton<StackerGameCtrl>.Instance.startCheckPassTime <= StackerGameCtrl.cWaitToCheckPass)
        {
            clockRT.eulerAngles = Vector3.forward * (Time.timeSinceLevelLoad - Singleton<StackerGameCtrl>.Instance.startCheckPassTime) / StackerGameCtrl.cWaitToCheckPass * -360;
        }
    }
}
