using UnityEngine;

/// <summary>
/// The program's own helpers for saved data: a string kept in PlayerPrefs under a key.
/// </summary>
public class SGTool
{
    public static void saveStringDataToPrefs(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>The saved string, or empty when nothing is saved under key.</summary>
    public static string getStringDataFromPrefs(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }
}

/// <summary>
/// Debug output of the program's own: the messages on one line.
/// </summary>
public class SGDebug
{
    public static void Log(params object[] messages)
    {
        Debug.Log(string.Join(" ", messages));
    }
}
