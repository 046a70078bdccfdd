using UnityEngine;

/// <summary>
/// RollingBall's screens: the UIGroupManager on the same object shows one group at a time
/// ("Menu", "Level", "Game"); currentLevel is the level the game screen plays.
/// </summary>
public class BallGameManager : Singleton<BallGameManager> {
    public int currentLevel = 1;

    void Start() {
        SendMessage("HideAllUIGroup");
        Singleton<BallAudioCtrl>.Instance.PlayMenuMusic();
        LoadLevel("Menu");
    }

    public void LoadLevel(string key) {
        // SendMessage reaches only components on this GameObject.
        SendMessage("ShowUIGroup", key);
    }
}
