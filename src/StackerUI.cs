/*
 * Draws one stacker piece in the on-screen piece list. From the shape name, an "x,y" size string
 * and an angle, it picks a plain or special sprite, sets pivot, rotation and scale, and prints the
 * size. Per-shape scale factors come from the uiCtrl of the StackerGameCtrl singleton, and sprites
 * load from Resources under Stackers/.
 */
using UnityEngine;
using UnityEngine.UI;

public class StackerUI : MonoBehaviour
{
    public Image img;
    public Text sizeTxt;

    public void UpdateUI(string stackerName, string stackerSize, float euler)
    {
        bool isSpecial;
        // Size arrives as text such as "2,3"; for circles only x is read.
        Vector2 size = ELTENIXUtilities.ConvertStringToVector2(stackerSize);
        if (stackerName == "Circle")
        {
            // Circles below cRemoveFaceOnCircleRadius use the plain sprite, and those at or above
            // it use the special one.
            if (size.x < Stacker.cRemoveFaceOnCircleRadius)
            {
                isSpecial = false;
            }
            else
            {
                isSpecial = true;
            }
            img.rectTransform.pivot = Vector2.one * 0.5f;
            img.transform.localEulerAngles = Vector3.zero;
            // Subtracting the negated vector adds euler to the z angle, while the other shapes
            // subtract it, so circles turn the opposite way for the same value.
            img.transform.eulerAngles -= -Vector3.forward * euler;
            img.transform.localScale = new Vector3(Singleton<StackerGameCtrl>.Instance.uiCtrl.circleSize, Singleton<StackerGameCtrl>.Instance.uiCtrl.circleSize, 1);
        }
        else if (stackerName == "Square")
        {
            // A square whose width-to-height or height-to-width ratio exceeds
            // cRemoveFaceOnAspectRatio is drawn as a bar 0.02 thick along its short side. For
            // example, size 8,1 gives a ratio of 8 and a horizontal bar when 8 exceeds that
            // constant.
            if ((size.x / size.y) > Stacker.cRemoveFaceOnAspectRatio)
            {
                isSpecial = false;
                img.transform.localScale = new Vector3(Singleton<StackerGameCtrl>.Instance.uiCtrl.otherSize, 0.02f, 1);
            }
            else if ((size.y / size.x) > Stacker.cRemoveFaceOnAspectRatio)
            {
                isSpecial = false;
                img.transform.localScale = new Vector3(0.02f, Singleton<StackerGameCtrl>.Instance.uiCtrl.otherSize, 1);
            }
            else
            {
                isSpecial = true;
                img.transform.localScale = new Vector3(Singleton<StackerGameCtrl>.Instance.uiCtrl.squareSize, Singleton<StackerGameCtrl>.Instance.uiCtrl.squareSize, 1);
            }
            img.rectTransform.pivot = Vector2.one * 0.5f;
            img.transform.localEulerAngles = Vector3.zero;
            img.transform.eulerAngles -= Vector3.forward * euler;
        }
        else if (stackerName == "Triangle")
        {
            if ((size.x / size.y) > Stacker.cRemoveFaceOnAspectRatio || (size.y / size.x) > Stacker.cRemoveFaceOnAspectRatio)
            {
                isSpecial = false;
            }
            else
            {
                isSpecial = true;
            }
            // Angles of exactly 45 or 225 keep a centred pivot; any other angle moves the pivot to
            // 10% of the height.
            if (euler == 225 || euler == 45)
            {
                img.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            }
            else
            {
                img.rectTransform.pivot = new Vector2(0.5f, 0.1f);
            }
            // The base -135 degree turn is set first, and the angle is subtracted from it.
            img.transform.localEulerAngles = new Vector3(0, 0, -135);
            img.transform.eulerAngles -= Vector3.forward * euler;
            img.transform.localScale = new Vector3(Singleton<StackerGameCtrl>.Instance.uiCtrl.triangleSize, Singleton<StackerGameCtrl>.Instance.uiCtrl.triangleSize, 1);
        }
        else
        {
            if ((size.x / size.y) > Stacker.cRemoveFaceOnAspectRatio || (size.y / size.x) > Stacker.cRemoveFaceOnAspectRatio)
            {
                isSpecial = false;
            }
            else
            {
                isSpecial = true;
            }
            img.rectTransform.pivot = Vector2.one * 0.5f;
            img.transform.localEulerAngles = Vector3.zero;
            img.transform.eulerAngles -= Vector3.forward * euler;
            img.transform.localScale = new Vector3(Singleton<StackerGameCtrl>.Instance.uiCtrl.otherSize, Singleton<StackerGameCtrl>.Instance.uiCtrl.otherSize, 1);
        }
        // "2,3" is shown as "2*3".
        sizeTxt.text = stackerSize.Replace(",", "*");
        if (isSpecial)
        {
            img.sprite = Resources.Load<Sprite>(string.Format("Stackers/{0}_001", stackerName));
        }
        else
        {
            img.sprite = Resources.Load<Sprite>(string.Format("Stackers/{0}_000", stackerName));
        }
        // Resets the rect size to the pixel size of the newly loaded sprite; the scale set above
        // then applies on top.
        img.SetNativeSize();

    }
}
