/*
 * Fills one slot of the end-of-match ranking board and starts its entrance animation. Show finds
 * the player's 1-based place in GameController's snakerScoreList and compares it with this slot's
 * fixed rank. A slot matching the player's place shows the player and pops in with the scale
 * tween. Other slots show the leader at their rank, hide selfObj and slide in from the right with
 * the position tween. When the player is below third, slots 1-3 use a tighter layout and a slot
 * with rank above 3 shows the player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Snaker
{
    public class GameOverRank : GameObjectCacher
    {
        public GameObject selfObj;
        public Text nameTxt;
        public Text scoreTxt;
        public Text rankTxt;
        public TweenPos tp;
        public TweenScale ts;

        /// <summary>
        /// Fixed 1-based place this slot represents; slots 1-3 read snakerScoreList[rank - 1], so
        /// the list must hold at least that many entries.
        /// </summary>
        public int rank;

        public void Show(SingleSnaker playerSnaker)
        {
            // IndexOf is 0-based, so adding 1 gives the displayed place; a player missing from the
            // list gives 0, which takes the top-three branch.
            int index = Singleton<GameController>.Instance.snakerScoreList.IndexOf(playerSnaker) + 1;
            Debug.Log("rank==" + index);

            if (index <= 3)
            {
                if (rank == index)
                {
                    nameTxt.text = playerSnaker.snakerName;
                    scoreTxt.text = playerSnaker.score.ToString();
                    rankTxt.text = string.Format("第 {0} 名", index);
                    transform.localScale = Vector3.one;
                }
                else
                {
                    // Another snaker's slot: it shows the entry at this rank and hides selfObj
                    // until ShowSelfObj turns it back on.
                    nameTxt.text = Singleton<GameController>.Instance.snakerScoreList[rank - 1].snakerName;
                    scoreTxt.text = Singleton<GameController>.Instance.snakerScoreList[rank - 1].score.ToString();
                    rankTxt.text = string.Format("第 {0} 名", rank);
                    selfObj.SetActive(false);
                }
                switch (rank)
                {
                    case 1:
                        if (index == rank)
                        {
                            // The player's slot is placed at its column, shrunk to zero and scaled
                            // up after 0.6 s, after the sliding slots have arrived.
                            ts.transform.localPosition = new Vector3(-542, 0f, 0f);
                            ts.transform.localScale = Vector3.zero;
                            ts.delay = 0.6f;
                            ts.duration = 0.5f;
                            ts.Play();
                        }
                        else
                        {
                            tp.from = new Vector3(1500f, 0f, 0f);
                            tp.to = new Vector3(-542f, 0f, 0f);
                            tp.delay = 0f;
                            // Duration is distance over 7000 units per second, so every slide has
                            // the same speed: (1500 - (-542)) / 7000 ≈ 0.29 s.
                            tp.duration = (tp.from.x - tp.to.x) / 7000f;
                            tp.Play();
                        }
                        break;
                    case 2:
                        if (index == rank)
                        {
                            ts.transform.localPosition = new Vector3(0f, 0f, 0f);
                            ts.transform.localScale = Vector3.zero;
                            ts.delay = 0.6f;
                            ts.duration = 0.5f;
                            ts.Play();
                        }
                        else
                        {
                            tp.from = new Vector3(1500f, 0f, 0f);
                            tp.to = new Vector3(0f, 0f, 0f);
                            // No wait when the player is first, since slot 1 then pops in instead
                            // of sliding; with the player third, slot 2 follows slot 1 by 0.15 s.
                            tp.delay = index == 1 ? 0 : 0.15f;
                            tp.duration = (tp.from.x - tp.to.x) / 7000f;
                            tp.Play();
                        }
                        break;
                    case 3:
                        if (index == rank)
                        {
                            ts.transform.localPosition = new Vector3(542f, 0f, 0f);
                            ts.transform.localScale = Vector3.zero;
                            ts.delay = 0.6f;
                            ts.duration = 0.5f;
                            ts.Play();
                        }
                        else
                        {
                            tp.from = new Vector3(1500f, 0f, 0f);
                            tp.to = new Vector3(542f, 0f, 0f);
                            tp.delay = 0.15f;
                            tp.duration = (tp.from.x - tp.to.x) / 7000f;
                            tp.Play();
                        }
                        break;
                }
            }
            else
            {
                // Only a slot with rank above 3 shows the player here, labelled with the real
                // place, such as 7.
                if (rank > 3)
                {
                    nameTxt.text = playerSnaker.snakerName;
                    scoreTxt.text = playerSnaker.score.ToString();
                    rankTxt.text = string.Format("第 {0} 名", index);
                    transform.localScale = Vector3.one;
                }
                else
                {
                    nameTxt.text = Singleton<GameController>.Instance.snakerScoreList[rank - 1].snakerName;
                    scoreTxt.text = Singleton<GameController>.Instance.snakerScoreList[rank - 1].score.ToString();
                    rankTxt.text = string.Format("第 {0} 名", rank);
                    selfObj.SetActive(false);
                }
                switch (rank)
                {
                    // The leaders slide to -610, -213 and 182, staggered by 0.15 s, leaving room
                    // for the player's slot at 618.
                    case 1:
                        tp.from = new Vector3(1500f, 0f, 0f);
                        tp.to = new Vector3(-610f, 0f, 0f);
                        tp.delay = 0;
                        tp.duration = (tp.from.x - tp.to.x) / 7000f;
                        tp.Play();
                        break;
                    case 2:
                        tp.from = new Vector3(1500f, 0f, 0f);
                        tp.to = new Vector3(-213f, 0f, 0f);
                        tp.delay = 0.15f;
                        tp.duration = (tp.from.x - tp.to.x) / 7000f;
                        tp.Play();
                        break;
                    case 3:
                        tp.from = new Vector3(1500f, 0f, 0f);
                        tp.to = new Vector3(182f, 0f, 0f);
                        tp.delay = 0.3f;
                        tp.duration = (tp.from.x - tp.to.x) / 7000f;
                        tp.Play();
                        break;
                    default:
                        // The player's slot pops in after 0.8 s, once the slides have ended; the
                        // latest ends at about 0.3 + 1318 / 7000 ≈ 0.49 s.
                        ts.transform.localPosition = new Vector3(618f, 0f, 0f);
                        ts.transform.localScale = Vector3.zero;
                        ts.delay = 0.8f;
                        ts.duration = 0.5f;
                        ts.Play();
                        break;
                }
            }
        }


        /// <summary>
        /// Turns selfObj back on; Show hides it on every slot that doesn't show the player.
        /// </summary>
        public void ShowSelfObj()
        {
            selfObj.SetActive(true);
        }
    }
}
