/*
 * Refreshes one bird in the selection row from a 1-based bird number. It sets the object name and
 * animation, shows a lock and dims the sprite unless birdIndex is at most LoadUnlockBird(), and
 * raises and enlarges the bird if it is the selected one.
 */
using UnityEngine;

namespace FlappyBird
{
    public class BirdItem : MonoBehaviour
    {
        public RuntimeAnimatorController[] birdAnims;
        public Animator animator;
        public SpriteRenderer spriteRender;
        public GameObject locker;
        public void UpdateBird(int birdIndex)
        {
            name = birdIndex.ToString();
            // Bird numbers start at 1, so bird 1 uses birdAnims[0].
            animator.runtimeAnimatorController = birdAnims[birdIndex - 1];
            if (birdIndex <= PlayerPrefsManager.FlappyBirdPrefs.LoadUnlockBird())
            {
                locker.SetActive(false);
                spriteRender.color = new Color(1, 1, 1, 1);
            }
            else
            {
                locker.SetActive(true);
                // Dividing by 255 turns 0..255 values into Unity's 0..1 colour range, giving an
                // opaque dark grey.
                spriteRender.color = new Color(62, 62, 62, 255) / 255;
            }

            if (birdIndex == MenuUIManager.Instance.currentSelectBird)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, -0.73f, transform.localPosition.z);
                transform.localScale = Vector3.one * 0.95f;
            }
            else
            {
                transform.localPosition = new Vector3(transform.localPosition.x, -1.34f, transform.localPosition.z);
                transform.localScale = Vector3.one * 0.7f;
            }
        }
    }
}
