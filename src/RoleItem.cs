/*
 * Displays one selectable character. UpdateUI loads the head sprites for a role index, stores that
 * index as the object's name and starts blinking. UpdateTransition reads the name back to enlarge,
 * tween and fade the shadow of the selected item, or to shrink the others, so UpdateUI must run
 * first, as UpdateUIAndTransition does.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RoleItem : MonoBehaviour {
    public SpriteRenderer roleSprite;
    public SpriteRenderer shadow;
    TweenScale[] ts;
    Sprite closeEyes;
    Sprite openEyes;
    void Awake()
    {
        ts = GetComponents<TweenScale>();
    }

    public void UpdateUIAndTransition(int roleIndex)
    {
        UpdateUI(roleIndex);
        UpdateTransition();
    }

	public void UpdateUI(int roleIndex)
    {
        name = roleIndex.ToString();
        // The format adds a single leading 0, so index 3 loads Players/Player-Head-03-c from a
        // Resources folder.
        closeEyes = Resources.Load<Sprite>(string.Format("Players/Player-Head-0{0}-c",roleIndex));
        openEyes = Resources.Load<Sprite>(string.Format("Players/Player-Head-0{0}-n", roleIndex));

        StopCoroutine("BlinkEyes");
        StartCoroutine ("BlinkEyes");

        // Cancelling a pending fade keeps the restored shadow at full opacity.
        StopCoroutine("WaitForDisableShadow");
        shadow.gameObject.SetActive (true);
        shadow.color = new Color (shadow.color.r,shadow.color.g,shadow.color.b,1);
    }

    public void UpdateTransition()
    {
        if (int.Parse (name) == Singleton<FootballMenuUIManager>.Instance.currentSelect)
        {
            transform.localScale = Vector3.one;
            StopCoroutine("WaitForDisableShadow");
            StartCoroutine("WaitForDisableShadow");

            for(int i=0;i<ts.Length;i++)
            {
                ts[i].ResetToBeginning();
                ts[i].Play();
            }
        }
        else
        {
            transform.localScale = Vector3.one * 0.55f;
            for (int i = 0; i < ts.Length; i++)
            {
                ts[i].enabled = false;
            }
        }
        // Items after the third sibling are turned 180 degrees about Y, which mirrors them.
        if (transform.GetSiblingIndex() > 2)
        {
            transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            transform.localEulerAngles = Vector3.zero;
        }
    }

    IEnumerator WaitForDisableShadow()
    {
        yield return new WaitForSeconds(0.5f);
        // After a half-second wait the fade runs for about one second. The shadow is then hidden
        // for one second and shown again at full alpha.
        for (float f = 0; f < 1; )
        {
            shadow.color = new Color(shadow.color.r,shadow.color.g, shadow.color.b, Mathf.Lerp(1,0,f));
            f += Time.deltaTime;
            yield return 0;
        }
        shadow.gameObject.SetActive(false);
        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 1);
        yield return new WaitForSeconds(1f);
        shadow.gameObject.SetActive(true);
    }

    IEnumerator BlinkEyes()
    {
        while (true)
        {
            roleSprite.sprite = openEyes;
            // The eyes stay open two to three seconds, then close for 0.1 to 0.3 seconds.
            yield return new WaitForSeconds(Random.Range(2,3f));
            roleSprite.sprite = closeEyes;
            yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
        }
    }
}
