using System.Collections;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Small data helpers. jsonDecode turns JSON text into the tree the games walk: objects become
/// Hashtable, arrays ArrayList, strings string, numbers long (whole) or double, true/false bool,
/// null null. The prefs helpers keep a string in PlayerPrefs under a key.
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

    public static object jsonDecode(string json)
    {
        using (JsonDocument doc = JsonDocument.Parse(json))
        {
            return ToTree(doc.RootElement);
        }
    }

    private static object ToTree(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    table[property.Name] = ToTree(property.Value);
                }
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(ToTree(item));
                }
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                long whole;
                if (element.TryGetInt64(out whole))
                {
                    return whole;
                }
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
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
