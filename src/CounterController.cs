/*
 * Runs a three-step start countdown. Each sprite in number is shown for a third of
 * GameController.startDelay with a pop from scale 1 to 1.2, and then the object destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CounterController : MonoBehaviour {
    public Sprite[] number;
    public Image numImg;

    /// <summary>
    /// This is set before countdown's first yield, so Update starts the countdown only on its first
    /// frame.
    /// </summary>
    bool runOnce = false;
    Vector3 startingScale = new Vector3(1, 1, 1);
    Vector3 targetScale = new Vector3(1.2f,1.2f,1); 
    void Awake()
    {
        numImg.sprite = number[0];
        numImg.transform.localScale = startingScale;
    }
	// Update is called once per frame
	void Update () {
	    if(runOnce == false)
            StartCoroutine (countdown());
	}
    /// <summary>
    /// number needs at least three sprites. The scale is reset before each animate so every pop
    /// restarts from 1, and with a startDelay of 3 each number stays one second.
    /// </summary>
    IEnumerator countdown()
    {
        runOnce = true;
        StartCoroutine(animate());
        yield return new WaitForSeconds(GameController.startDelay/3f);
        numImg.transform.localScale = startingScale;
        StartCoroutine(animate());
        numImg.sprite = number[1];
        yield return new WaitForSeconds(GameController.startDelay / 3f);
        numImg.transform.localScale = startingScale;
        StartCoroutine(animate());
        numImg.sprite = number[2];
        yield return new WaitForSeconds(GameController.startDelay / 3f);
        Destroy(gameObject);
    }
    IEnumerator animate()
    {
        // f grows by deltaTime each frame, so a pop lasts about one second.
        for (float f = 0; f < 1;)
        {
            f += Time.deltaTime * 1f;
            numImg.transform.localScale = new Vector3(Mathf.SmoothStep(startingScale.x, targetScale.x, f), Mathf.SmoothStep(startingScale.y, targetScale.y, f), 0.001f);
            yield return 0;
        }
    }
}
