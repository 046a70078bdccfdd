/*
 * Picks the first UI screen on start: when deleteAll is set it wipes saved stacker progress, then
 * hides every UI group, shows "Home" and starts Umeng analytics.
 */
using UnityEngine;

public class StackerGameManager : Singleton<StackerGameManager> {
    public bool deleteAll = false;
    public int currentLevel = 1;
    public string firstShowPage = "Menu";

    void Start() {
        if (deleteAll) {
            PlayerPrefsManager.StackerPrefs.DeleteCurrentLevel();
            PlayerPrefsManager.StackerPrefs.DeleteGuideRandomMode();
        }
        SendMessage("HideAllUIGroup");
        LoadLevel("Home");
		
		Umeng.Analytics.SetLogEnabled(true);
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");
    }

    public void LoadLevel(string key) {
        // SendMessage reaches same-named methods on this GameObject's components.
        SendMessage("ShowUIGroup", key);
    }
}
