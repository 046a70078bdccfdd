/*
 * Loads the level definitions from a JSON text resource into a Hashtable and serves per-level
 * fields from it. Init must run before any getter, since each getter reads levelTable. Every
 * getter looks up the entry keyed "Level" plus the index and returns one field as a string;
 * StackerGameCtrl splits most of these on '|'.
 */
using System.Collections;
using UnityEngine;

public class StackerData : MonoBehaviour {

    public Hashtable levelTable;

	/// <summary>
	/// Replaces levelTable on every call, so each StackerGameCtrl start that calls Init reloads the
	/// file.
	/// </summary>
	public void Init () {
        levelTable = SGTool.jsonDecode(SGResourceCache.getInstance.readToStringChinese("Json/json_StackerLevel")) as Hashtable;
    }

    /// <summary>
    /// Counts every top-level entry in the decoded table, whatever its key.
    /// </summary>
    public int GetLevelCount() {
        return levelTable.Count;
    }

    public Vector2 GetLevelSpawnPosByIndex(int levelIndex) {
        // Index 3 reads key "Level3". A missing key yields a null levelInfo and a
        // NullReferenceException on the next line, as does a missing field at ToString.
        Hashtable levelInfo = levelTable["Level" + levelIndex] as Hashtable;
        string spawnPos = levelInfo["SpawnPos"].ToString();
        return ELTENIXUtilities.ConvertStringToVector2(spawnPos);
    }

    public string GetLevelStackerByIndex(int levelIndex) {
        Hashtable levelInfo = levelTable["Level" + levelIndex] as Hashtable;
        return levelInfo["StackerList"].ToString();
    }

    public string GetLevelStackerSizeByIndex(int levelIndex) {
        Hashtable levelInfo = levelTable["Level" + levelIndex] as Hashtable;
        return levelInfo["StackerSize"].ToString();
    }


    public string GetLevelStackerEulerByIndex(int levelIndex) {
        Hashtable levelInfo = levelTable["Level" + levelIndex] as Hashtable;
        return levelInfo["StackerEuler"].ToString();
    }

    public string GetLevelFixedStackerByIndex(int levelIndex) {
        Hashtable levelInfo = levelTable["Level" + levelIndex] as Hashtable;
        return levelInfo["FixedStackerList"].ToString();
    }
    public string GetLevelFixedStackerSizeByIndex(int levelIndex) {
        Hashtable levelInfo = levelTable["Level" + levelIndex] as Hashtable;
        return levelInfo["FixedStackerSize"].ToString();
    }
    public string GetLevelFixedStackerEulerByIndex(int levelIndex) {
        Hashtable levelInfo = levelTable["Level" + levelIndex] as Hashtable;
        return levelInfo["FixedStackerEuler"].ToString();
    }
    public string GetLevelFixedStackerPosByIndex(int levelIndex) {
        Hashtable levelInfo = levelTable["Level" + levelIndex] as Hashtable;
        return levelInfo["FixedStackerPos"].ToString();
    }

    public string GetLevelNameByIndex(int levelIndex) {
        Hashtable levelInfo = levelTable["Level" + levelIndex] as Hashtable;
        return levelInfo["LevelName"].ToString();
    }
}
