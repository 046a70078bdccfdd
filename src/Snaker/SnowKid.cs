/*
 * A snowkid appears at a random spot and bobs for about two seconds. It then asks the item spawner
 * to throw 10 to 20 candies, and once they are launched it fades out and destroys itself. While
 * the spawner's arrow is showing, it hides the arrow when the player comes within 8 units.
 */
using UnityEngine;
using System.Collections;

namespace Snaker
{
    public class SnowKid : GameObjectCacher
    {
        private void OnEnable()
        {
            StartCoroutine(SpawnCandies());
        }

        private IEnumerator SpawnCandies()
        {
            //Snowkid come fast
            transform.position = GameController.Instance.cAlivingBoundary.RandomArea(new Vector2(20f, 20f));
            var snowkidPos = transform.position;
            float percent = 0;
            // percent runs from 0 to 6 at three units per second, and PingPong over length 1 gives
            // three one-unit bobs.
            while (percent < 6f)
            {
                transform.position = new Vector3(transform.position.x, snowkidPos.y + Mathf.PingPong(percent, 1f), transform.position.z);
                percent += Time.deltaTime * 3f;
                yield return 0;
            }
            transform.position = snowkidPos;
            // Integer Range excludes its maximum, giving 10 to 20 candies.
            StartCoroutine(GameController.Instance.itemSpawner.SpawnCandies(transform.position, UnityEngine.Random.Range(10, 21), FinishSpawn));
        }

        private void Update()
        {
            if (GameController.Instance.itemSpawner.arrowTipObj.activeSelf)
            {
                var snowkidPos = transform.position;
                // The squared distance avoids a square root; 64 is 8 squared.
                if (Vector2.SqrMagnitude(new Vector2(snowkidPos.x - PlayerSnaker.Instance.transform.position.x, transform.position.y - PlayerSnaker.Instance.transform.position.y)) < 64F)
                {
                    //Hide Arrow Tips
                    GameController.Instance.itemSpawner.HideArrowTips();
                }
            }
        }

        private void FinishSpawn()
        {
            StartCoroutine(WaitForDelete());
        }

        private IEnumerator WaitForDelete()
        {
            float alpha = 1F;
            // Alpha drops by frame time, so the fade takes about one second.
            while (alpha > 0)
            {
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
                alpha -= Time.deltaTime;
                yield return 0;
            }
            GameController.Instance.itemSpawner.snowkidObj = null;
            GameController.Instance.itemSpawner.HideArrowTips();
            Destroy(this.gameObject);
        }
    }
}
