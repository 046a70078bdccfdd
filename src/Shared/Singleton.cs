using UnityEngine;

/// <summary>
/// One scene object per type, found on first use. Subclasses keep their own Awake, so nothing is
/// registered there; once the cached object is destroyed the next use finds the scene's one again.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public virtual void OnApplicationQuit()
    {
        instance = null;
    }
}
