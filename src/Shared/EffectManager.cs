/*
 * Spawns effect prefabs, looked up by key, through EffectItem under this manager's transform, and
 * tracks each spawned object in playingEffects. EffectItem is handed OnEffectDestroy, which drops
 * an object from the list when called. ClearEffect destroys whatever is still tracked and empties
 * the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the scene's effect prefabs by key, at a world position or following a transform seen
/// through followCamera, and keeps them until they end or ClearEffect removes them.
/// </summary>
public class EffectManager : Singleton<EffectManager>
{
    [Serializable]
    public class Effect
    {
        public string key;
        public GameObject prefab;
    }

    public List<Effect> effects;
    public Camera followCamera;
    public Camera effectCamera;

    /// <summary>
    /// Objects spawned here that have not been cleared or reported back through OnEffectDestroy.
    /// </summary>
    private List<GameObject> playingEffects = new List<GameObject>();

    public GameObject PlayEffect(string key, Vector3 pos, bool onlyDeactivate = false)
    {
        var effectObj = EffectItem.CreateEffectItem(key, FindEffect(key), transform, pos, OnEffectDestroy, onlyDeactivate);
        playingEffects.Add(effectObj);
        return effectObj;
    }

    public GameObject PlayEffect(string key, Transform follow, Vector3 offset, bool onlyDeactivate = false)
    {
        var effectObj = EffectItem.CreateEffectItem(key, followCamera, effectCamera, FindEffect(key), transform, follow, offset, OnEffectDestroy, onlyDeactivate);
        playingEffects.Add(effectObj);
        return effectObj;
    }

    public void ClearEffect()
    {
        // Loops over a copy and skips entries that Unity already reports as destroyed.
        foreach (var effectObj in playingEffects.ToArray())
        {
            if (effectObj != null)
            {
                Destroy(effectObj);
            }
        }
        playingEffects.Clear();
    }

    /// <summary>
    /// key must match an entry in effects. Otherwise Find returns null and reading prefab throws.
    /// </summary>
    private GameObject FindEffect(string key)
    {
        return effects.Find(obj => obj.key == key).prefab;
    }

    private void OnEffectDestroy(string key, GameObject effectObj)
    {
        playingEffects.Remove(effectObj);
    }
}
