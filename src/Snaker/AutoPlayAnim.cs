using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A frame animation on this object's Image that plays once when asked: each frame shows for
/// frameTime seconds, then the first frame comes back and onFinish is called.
/// </summary>
public class AutoPlayAnim : MonoBehaviour
{
    public Sprite[] frames;
    public float frameTime = 0.05f;

    public void Open()
    {
        Open(null);
    }

    public void Open(Action onFinish)
    {
        StopAllCoroutines();
        StartCoroutine(PlayOnce(onFinish));
    }

    IEnumerator PlayOnce(Action onFinish)
    {
        var image = GetComponent<Image>();
        foreach (var frame in frames)
        {
            image.sprite = frame;
            yield return new WaitForSeconds(frameTime);
        }
        if (frames.Length > 0)
        {
            image.sprite = frames[0];
        }
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
