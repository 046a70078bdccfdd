using UnityEngine;

/// <summary>
/// Reads text resources (UTF-8, so Chinese text comes through as written) from Resources.
/// </summary>
public class SGResourceCache
{
    private static SGResourceCache instance;

    public static SGResourceCache getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new SGResourceCache();
            }
            return instance;
        }
    }

    /// <summary>
    /// The text of the TextAsset at path, a Resources path without extension such as
    /// "Json/json_StackerLevel".
    /// </summary>
    public string readToStringChinese(string path)
    {
        TextAsset asset = Resources.Load(path) as TextAsset;
        return asset.text;
    }
}
