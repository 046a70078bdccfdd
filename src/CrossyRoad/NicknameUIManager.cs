/*
 * Nickname picker. It fills in a random name when it opens and can reroll it with a shake
 * animation. It moves UI focus to the reroll button and gives focus back when the name is
 * confirmed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

namespace CrossyRoad
{
    public class NicknameUIManager : MonoBehaviour
    {
        public MenuUIManager menuUIManager;
        public GameObject randomNameObj;
        public Transform shakeTrans;
        public Text nicknameTxt;
        private GameObject lastSelectObject;
        private string randomName;

        void OnEnable()
        {
            // The focus change is delayed 0.1 seconds. SetSelectObject records whatever is
            // selected at that moment so Confirm can restore it.
            Invoke("SetSelectObject", 0.1f);
            RandomName(true);
        }

        void SetSelectObject()
        {
            lastSelectObject = EventSystem.current.currentSelectedGameObject;
            EventSystem.current.SetSelectedGameObject(randomNameObj);
        }

        /// <summary>
        /// firstTime sets the name right away. Otherwise the new name appears only after the
        /// 0.6-second shake ends, so randomName keeps the old value until then.
        /// </summary>
        public void RandomName(bool firstTime)
        {
            if (!firstTime)
            {
                StartCoroutine(Shake(() =>
                {
                    randomName = GameData.RandomNickname();
                    nicknameTxt.text = randomName;
                }));
            }
            else
            {
                randomName = GameData.RandomNickname();
                nicknameTxt.text = randomName;
            }
        }

        /// <summary>
        /// Stores the current randomName as the player's name and hides the Nickname group.
        /// </summary>
        public void Confirm()
        {
            GameData.PlayerName = randomName;
            EventSystem.current.SetSelectedGameObject(lastSelectObject);
            menuUIManager.SendMessage("HideUIGroup", "Nickname");
        }

        IEnumerator Shake(System.Action onFinish)
        {
            float t = 0f;
            // t grows 10 per second, so the shake lasts about 0.6 seconds and runs six half
            // cycles of PingPong between -5 and +5 degrees.
            while (t < 6f)
            {
                // The same angle is applied to x and z.
                shakeTrans.localEulerAngles = new Vector3(Mathf.PingPong(t, 1f) * 10f - 5f, 0f, Mathf.PingPong(t, 1f) * 10f - 5f);

                t += Time.deltaTime * 10f;
                yield return 0;
            }
            // The rotation is reset before the callback runs, so the object always comes to rest
            // upright.
            shakeTrans.localEulerAngles = Vector3.zero;
            if (onFinish != null) onFinish.Invoke();
        }
    }
}
