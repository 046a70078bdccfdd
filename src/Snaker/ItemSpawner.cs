/*
 * Draws food, dead-snake body pieces, balls and candies from one shared item pool, and schedules
 * the pickups for each game mode. When enabled, a coroutine spreads setup over several frames:
 * pool creation, initial food, a 30-second ball or snowkid timer, then player and enemy
 * initialization, so both start in a world that already has food. Balls and snowkids get an
 * on-screen arrow that ShowArrowTips keeps turning toward them until HideArrowTips stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Snaker
{
    public class ItemSpawner : MonoBehaviour
    {
        public ObjectPool<Item> itemPool = new ObjectPool<Item>();
        public Transform itemParent;
        public GameObject itemPrefab;

        public GameObject arrowTipObj;

        public GameObject snowkidPrefab;
        public GameObject snowkidObj;

        private void OnEnable()
        {
            StartCoroutine("OptimizeSpawn");
        }

        private IEnumerator OptimizeSpawn()
        {
            itemPool.Init(itemPrefab, 300, 50, itemParent, false);
            // Each end-of-frame wait pushes the next stage to a later frame.
            yield return new WaitForEndOfFrame();
            SpawnFood(80);
            yield return new WaitForEndOfFrame();
            //Activate ball timer
            if (GameController.gameMode == GameController.GameMode.COMPETITION)
            {
                // The first call comes after 30 seconds, then one every 30 seconds; other game
                // modes start no timer.
                InvokeRepeating("SpawnBall", 30F, 30F);
            }
            else if (GameController.gameMode == GameController.GameMode.FFA)
            {
                InvokeRepeating("SpawnSnowKid", 30F, 30F);
            }
            yield return new WaitForEndOfFrame();
            PlayerSnaker.Instance.Init();
            yield return new WaitForEndOfFrame();
            StartCoroutine(GameController.Instance.enemySpawner.InitEnemy());
        }

        public void SpawnFood(int count)
        {
            // Each food item is popped active, placed by the living boundary's RandomArea, given a
            // random food color and set to FOOD.
            for (int i = 0; i < count; i++)
            {
                var item = itemPool.Pop(true);
                item.transform.position = GameController.Instance.cAlivingBoundary.RandomArea(new Vector2(5, 5));
                item.spriteRenderer.color = GameData.RandomFoodColor();
                item.Init(Item.ItemState.FOOD);
            }
        }

        public void ReduceFood(int count)
        {
            // count must not exceed the food items in use, because the filtered list is indexed
            // directly.
            List<Item> foodItems = itemPool.UsingList.FindAll(obj => obj.itemState == Item.ItemState.FOOD);
            for (int i = 0; i < count; i++)
            {
                itemPool.Push(foodItems[i]);
            }
        }

        public void SpawnBodyFood(Vector2 pos, Color color)
        {
            var item = itemPool.Pop(true);
            item.transform.position = pos;
            item.spriteRenderer.color = color;
        }

        public void SpawnBodyAround(SingleSnaker snaker, Item[] items, float radius)
        {
            // For a snake at x scale 1.5, pieces get 1.2.
            float scaleMulti = (snaker.transform.localScale.x * 0.8f);
            // With addColor, the tint is bodyColor1 when a neck sprite exists and bodyColor2
            // otherwise; without it, white. The same neck test picks body1 or body2 for the extra
            // piece.
            Color bodyColor = snaker.snakerData.addColor ? (snaker.snakerData.neckSprite != null ? snaker.snakerData.bodyColor1 : snaker.snakerData.bodyColor2) : Color.white;
            SpawnBody(snaker.snakerData.neckSprite != null ? snaker.snakerData.body1 : snaker.snakerData.body2, new Vector2(snaker.transform.position.x, snaker.transform.position.y) + UnityEngine.Random.insideUnitCircle * radius, bodyColor, scaleMulti);

            // Existing body items are reused in place, not returned to the pool, and each is
            // jittered within radius of its own position.
            for(int i = 0; i < items.Length; i ++)
            {
                ConvertBodyToBodyDie(items[i], new Vector2(items[i].transform.position.x, items[i].transform.position.y) + UnityEngine.Random.insideUnitCircle * radius, scaleMulti);
            }
        }

        private void ConvertBodyToBodyDie(Item item, Vector2 pos, float scaleMulti)
        {
            item.Reset();
            item.Init(Item.ItemState.BODY_DIE);
            item.transform.parent = this.transform;
            item.transform.position = pos;
            item.transform.localScale = new Vector3(scaleMulti, scaleMulti, 1F);
        }

        private void SpawnBody(Sprite sprt, Vector2 pos, Color color, float scaleMulti)
        {
            var item = itemPool.Pop(true);
            item.Init(Item.ItemState.BODY_DIE);
            item.transform.position = pos;
            item.transform.localScale = new Vector3(scaleMulti, scaleMulti, 1F);
            item.spriteRenderer.color = color;
            item.spriteRenderer.sprite = sprt;
        }

        private void SpawnBall()
        {
            if (GameController.Instance.gameState.CheckIsInGame())
            {
                var item = itemPool.Pop(true);
                item.transform.position = GameController.Instance.cAlivingBoundary.RandomArea(new Vector2(5, 5));
                // The arrow coroutine is started by name, so HideArrowTips can stop it by that
                // name.
                item.Init(Item.ItemState.BALL);
                //Show Arrow Tips
                StartCoroutine("ShowArrowTips", item.transform);
            }
        }

        private void SpawnSnowKid()
        {
            if (GameController.Instance.gameState.CheckIsInGame())
            {
                // Each tick instantiates a new snowkid and overwrites snowkidObj; SnowKid sets it
                // back to null when it fades out.
                snowkidObj = Instantiate(snowkidPrefab);
                snowkidObj.transform.SetParent(this.transform);
                //Show Arrow Tips
                StartCoroutine("ShowArrowTips", snowkidObj.transform);
                AudioManager.Instance.PlaySnowkid();
            }
        }

        public IEnumerator SpawnCandies(Vector3 snowkidPos, int candyCount, Action onFinish)
        {
            for (int i = 0; i < candyCount; i++)
            {
                var item = itemPool.Pop(true);
                // A draw below 1 out of 0–30 makes about one candy in 30 golden.
                item.Init(UnityEngine.Random.Range(0f, 30f) < 1f ? Item.ItemState.GOLDEN : Item.ItemState.SILVER);
                Vector3 startPos = snowkidPos;
                Vector3 middlePos = snowkidPos + Vector3.up * 10;
                // insideUnitCircle is sampled twice, so the x and y offsets come from separate
                // points, each within ±20 units, filling a square rather than a circle.
                Vector3 targetPos = new Vector3(snowkidPos.x + UnityEngine.Random.insideUnitCircle.x * 20, snowkidPos.y + UnityEngine.Random.insideUnitCircle.y * 20, snowkidPos.z);
                ////Bezier curve to make point moves smooth
                StartCoroutine(CandyMove(item.transform, startPos, middlePos, targetPos));
                // onFinish runs after the last gap, while that candy may still be flying; 10
                // candies take 1–5 s.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
            }
            if (onFinish != null)
            {
                onFinish();
            }
        }

        private IEnumerator CandyMove(Transform moveTrans, Vector3 startPos, Vector3 middlePos, Vector3 targetPos)
        {
            float percent = 0;
            SGBezier curve = new SGBezier(startPos, middlePos, targetPos);
            // percent grows by frame time, so a flight lasts about one second; the final line
            // snaps to the exact target.
            while (percent < 1)
            {
                moveTrans.position = curve.getPointAtTime(percent);
                percent += Time.deltaTime;
                yield return 0;
            }

            moveTrans.position = targetPos;
        }

        public IEnumerator ShowArrowTips(Transform ballTrans)
        {
            arrowTipObj.SetActive(true);
            while (true)
            {
                // dotUp picks an angle band and the sign of dot picks the side; Mathf.Sign returns
                // 1 at zero.
                var ballDir = (ballTrans.position - PlayerSnaker.Instance.transform.position).normalized;
                float dot = Vector3.Dot(ballDir, Camera.main.transform.right);
                float dotUp = Vector3.Dot(ballDir, Camera.main.transform.up);
                // A target straight below gives 180 degrees; dotUp 0.5 with dot 0.8 gives -45; a
                // level target on the left, dot -1, gives 90.
                if (dotUp >= -1 && dotUp < -0.9f)
                {
                    arrowTipObj.transform.localEulerAngles = new Vector3(0, 0, 180);
                }
                else if (dotUp >= -0.9f && dotUp < -0.3f)
                {
                    arrowTipObj.transform.localEulerAngles = new Vector3(0, 0, -135 * Mathf.Sign(dot));
                }
                else if (dotUp >= -0.3f && dotUp < 0.3f)
                {
                    arrowTipObj.transform.localEulerAngles = new Vector3(0, 0, -90 * Mathf.Sign(dot));
                }
                else if (dotUp >= 0.3f && dotUp < 0.9f)
                {
                    arrowTipObj.transform.localEulerAngles = new Vector3(0, 0, -45 * Mathf.Sign(dot));
                }
                else
                {
                    arrowTipObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                }
                // Yielding a plain value waits one frame; only StopCoroutine ends this loop.
                yield return 5;
            }
        }

        public void HideArrowTips()
        {
            StopCoroutine("ShowArrowTips");
            arrowTipObj.SetActive(false);
        }

    }
}
