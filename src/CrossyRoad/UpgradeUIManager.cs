/*
 * When enabled it replays the panel's scale tween, shows the level derived from the current
 * experience and starts PlayEffect. That coroutine spawns one of five success effects every 0.05
 * seconds, 20 times in all.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CrossyRoad
{
    public class UpgradeUIManager : MonoBehaviour
    {
        public TweenScale panelTs;
        public Text levelTxt;

        int level;

        public void OnEnable()
        {
            panelTs.ResetToBeginning();
            panelTs.Play();
            level = GameData.GetLevelByExperience(GameData.Experience);
            levelTxt.text = level.ToString();
            StartCoroutine("PlayEffect");
        }

        IEnumerator PlayEffect()
        {
            int i = 0;
            while (i < 20)
            {
                i++;
                // Picks a point in the middle half of the screen. The depth ranges from -30 to 20,
                // offset by the effect camera's local z, before it is turned into a world
                // position.
                Vector3 pos = new Vector3(Random.Range(Screen.width * 0.25f, Screen.width * 0.75f), 
                    Random.Range(Screen.height * 0.25f, Screen.height * 0.75f), Random.Range(-30f, 20f) 
                    - Singleton<EffectManager>.Instance.effectCamera.transform.localPosition.z);
                // The integer Random.Range excludes its maximum, so the effect name ends in 1 to
                // 5.
                Singleton<EffectManager>.Instance.PlayEffect("Success" + Random.Range(1, 6), 
                    Singleton<EffectManager>.Instance.effectCamera.ScreenToWorldPoint(pos), true);
                yield return new WaitForSeconds(0.05f);
            }
        }
    }
}
