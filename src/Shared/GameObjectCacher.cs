/*
 * Each property calls GetComponent only while its cached field is null, then returns the stored
 * reference, so repeated reads cost one lookup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Caches the components its subclasses reach for every frame, looking each up once.
/// </summary>
public class GameObjectCacher : MonoBehaviour
{
    private RectTransform _rectTransform;
    private Image _image;
    private SpriteRenderer _spriteRenderer;

    public RectTransform rectTransform
    {
        get
        {
            // A missing component stays null, so the lookup repeats on every read. A destroyed
            // component also compares null and is fetched again.
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }

    public Image image
    {
        get
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }
            return _image;
        }
    }

    public SpriteRenderer spriteRenderer
    {
        get
        {
            if (_spriteRenderer == null)
            {
                _spriteRenderer = GetComponent<SpriteRenderer>();
            }
            return _spriteRenderer;
        }
    }
}
