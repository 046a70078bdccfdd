/*
 * Keeps the first object with each uniqueId alive across scene loads; any later object whose id is
 * already in the static list destroys itself in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotDestroyOnLoad : MonoBehaviour
{
    public static List<string> uniqueIdList = new List<string>();

    public string uniqueId;

    private void Awake()
    {
        if (uniqueIdList.Contains(uniqueId))
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            uniqueIdList.Add(uniqueId);
            DontDestroyOnLoad(gameObject);
        }
    }
}
