/*
 * Plays the idle menu scene: a panda and a bull hop between the shared jumpPos points, and a train
 * crosses on a random timer while the component is enabled. Each sequence coroutine starts one
 * AnimalJumpAnimation per hop. A hop runs from a start index to the index that GetNextIndexInTurn
 * returns for the given direction.
 */
using UnityEngine;
using System.Collections;

public class MenuAnimation : MonoBehaviour
{
    public Transform bullTr;

    public Transform pandaTr;

    public Vector3[] jumpPos;

    public Light trainLight;
    public Transform train;
    /// <summary>
    /// A pass starts here and ends at x = -20, the endPos in TrainComing.
    /// </summary>
    private Vector3 trainStartPos = new Vector3(40, 0.7f, 8.7f);




    void OnEnable()
    {
        // Int overloads exclude the max, so the first train comes after 1 to 9 s and then repeats
        // every 14 to 19 s. Both values are drawn each time the menu is enabled.
        InvokeRepeating("TrainIsComing", Random.Range(1, 10), Random.Range(14, 20));
    }

    void OnDisable()
    {
        // Cancelling here keeps a later OnEnable from stacking a second repeating schedule on top
        // of this one.
        CancelInvoke("TrainIsComing");
    }

    /// <summary>
    /// 熊猫开始跳跃
    /// </summary>
    public void PandaStartJump()
    {
       StartCoroutine (PandaJumpForward ());
    }

   /// <summary>
   /// Hops start 0.3 s apart without waiting for each other. A hop lasts about 1/6 s, so each one
   /// finishes before the next begins.
   /// </summary>
   public IEnumerator PandaJumpForward()
    {
        //从左往右依次跳跃
        StartCoroutine(AnimalJumpAnimation(pandaTr, 0, 1));            
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(pandaTr, 1, 1));
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(pandaTr, 2, 1));
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(pandaTr, 3, 1));
    }

    /// <summary>
    /// 熊猫 转身 从右往左 在跳一次   
    /// </summary>
    public IEnumerator PandaTurnAroundAndJumpBack()
    {
        // The panda turns 180° on y before hopping back with dir -1, and it is reset to facing
        // forward at the end.
        pandaTr.localEulerAngles = 180 * Vector3.up;
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(pandaTr, 4, -1));
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(pandaTr, 3, -1));
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(pandaTr, 2, -1));
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(pandaTr, 1, -1));
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(pandaTr, 0, -1));
        yield return new WaitForSeconds(0.3f);
        pandaTr.localEulerAngles = Vector3.zero;
    }
  
    public IEnumerator BullJumpForward()
    {
      
        // Only the child model turns, so the bull's root transform, which the hops move and scale,
        // keeps its rotation.
        bullTr.GetChild(0).localEulerAngles = 180 * Vector3.up;
        //从右往左依次跳跃
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(bullTr, 0, 1));
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(bullTr, 1, 1));
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(bullTr, 2, 1));
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(AnimalJumpAnimation(bullTr, 3, 1));
    }

  
    /// <summary>
    /// 牛 转身 从右往左 在跳一次   
    /// </summary>
    public IEnumerator BullTurnAroundAndJumpBack()
    {
        bullTr.GetChild(0).localEulerAngles = Vector3.zero;
        // Unlike the panda's return, each hop is awaited and then followed by a 0.3 s gap, so hops
        // here are about 0.47 s apart.
        yield return StartCoroutine(AnimalJumpAnimation(bullTr, 4, -1));

        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine(AnimalJumpAnimation(bullTr, 3, -1));
        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine(AnimalJumpAnimation(bullTr, 2, -1));
        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine( AnimalJumpAnimation(bullTr, 1, -1));
        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine(AnimalJumpAnimation(bullTr, 0, -1));

    }

    /// <summary>
    /// 动物跳跃动画
    /// </summary>
    public IEnumerator AnimalJumpAnimation(Transform animalTr,int jumpStartIndex,int dir)
    {
        float lerp = 0;
        Vector3 startPos = jumpPos[jumpStartIndex];
        int jumpEndIndex =  ELTENIXUtilities.GetNextIndexInTurn(jumpStartIndex, dir, jumpPos.Length);
        Vector3 endPos = jumpPos[jumpEndIndex];
        // The apex sits halfway between the two points and 0.8 units above them.
        Vector3 midPos = (startPos + endPos) / 2 + 0.8f * Vector3.up;
        var toScale = new Vector3(1, 1.5f, 0.7f);
        while (lerp < 1)
        {
            // The hop advances 6 units of lerp per second, so it takes about 1/6 s. At 60 fps the
            // step is 0.1, which gives 3 frames rising and 7 falling.
            lerp += 6*Time.deltaTime;
            // The rising phase scales by 3.3 so that t reaches about 1 at lerp 0.3, and the
            // falling phase scales by 1.43 for the remaining 0.7. The body stretches toward
            // toScale at the apex, then returns to unit scale.
            if (lerp < 0.3f)
            {
                animalTr.position = Vector3.Lerp(startPos, midPos, 3.3f * lerp);
                animalTr.localScale = Vector3.Lerp(Vector3.one, toScale, 3.3f * lerp);
            }
            else
            {
                // When lerp overshoots 1 on the last frame, Vector3.Lerp clamps t, so the animal
                // lands exactly on endPos.
                animalTr.position = Vector3.Lerp(midPos, endPos, 1.43f * (lerp - 0.3f));
                animalTr.localScale = Vector3.Lerp(toScale, Vector3.one, 1.43f * (lerp - 0.3f));
            }
            yield return  0;
        }

        yield break;
    }

    void TrainIsComing()
    {
        StartCoroutine(TrainComing());
    }

    public IEnumerator TrainComing()
    {
        train.localPosition = trainStartPos;
        trainLight.enabled = true;
        Vector3 endPos=new Vector3(-20, 0.7f, 8.7f);
        // The light turns on a second before the train moves, as a warning.
        yield return new WaitForSeconds(1);
        float lerp = 0;
        while (lerp < 1)
        {
            // The crossing takes about one second of frame time.
            lerp += Time.deltaTime;
            train.localPosition = Vector3.Lerp(trainStartPos, endPos, lerp);
            yield return 0;
        }
        trainLight.enabled = false;
        yield break;
    }
}
