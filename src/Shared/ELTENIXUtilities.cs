using System.Globalization;
using UnityEngine;

/// <summary>
/// Small helpers the games share. Vectors are read from "x,y,z" in the invariant
/// culture, so a saved position reads back the same on any device.
/// </summary>
public static class ELTENIXUtilities
{
    /// <summary>-1, 0 or 1; unlike Mathf.Sign, 0 gives 0.</summary>
    public static float Sign(float value)
    {
        return value > 0 ? 1f : value < 0 ? -1f : 0f;
    }

    public static Vector3 ConvertStringToVector3(string str)
    {
        var parts = str.Trim('(', ')', ' ').Split(',');
        return new Vector3(Parse(parts[0]), Parse(parts[1]), Parse(parts[2]));
    }

    public static Vector2 ConvertStringToVector2(string str)
    {
        var parts = str.Trim('(', ')', ' ').Split(',');
        return new Vector2(Parse(parts[0]), Parse(parts[1]));
    }

    /// <summary>The index dir steps away from index round a ring of count, wrapping both ways.</summary>
    public static int GetNextIndexInTurn(int index, int dir, int count)
    {
        return ((index + dir) % count + count) % count;
    }

    private static float Parse(string str)
    {
        return float.Parse(str.Trim(), CultureInfo.InvariantCulture);
    }
}
