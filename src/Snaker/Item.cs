/*
 * A pooled world item for a snake game whose role is picked by Init: loose food, a piece left by a
 * dead snaker, a ball, candy or red packet pickup, or a live body segment that follows its snaker.
 * For edible roles, Update locks onto a live snaker within reach, pulls the item toward it, sends
 * it a message on contact and pushes the item back to the spawner's pool; some roles also expire
 * after a set time. Live segments move in FixedUpdate toward the latestPosition of the item or
 * snaker ahead, which forms a chain, and in Update they kill other snakers that touch them. Init
 * clears targetSnaker and targetItem, so a caller must set them after Init.
 */
using UnityEngine;
using System.Collections;

namespace Snaker
{
    public class Item : GameObjectCacher
    {
        /// <summary>
        /// GOLDEN and SILVER are aliases with the same values as REDPACKET and CANDY, so the
        /// REDPACKET and CANDY switch cases also handle them.
        /// </summary>
        public enum ItemState
        {
            FOOD,
            BODY_ALIVE,
            BODY_DIE,
            BALL,
            CANDY,
            REDPACKET,
            GOLDEN = REDPACKET,
            SILVER = CANDY
        }
        public Sprite foodSp;
        public Sprite bodySp;
        public Sprite redPacketSp;
        public ItemState itemState;
        public SingleSnaker eatenBy;
        private float livingTime;
        /// <summary>
        /// Extra reach beyond the two touching radii within which a snaker captures an edible item;
        /// it is also the release margin.
        /// </summary>
        private float detectDistance = 2f;
        /// <summary>
        /// Time.time of the last ForceFindFood message, used to send that message at most once
        /// every 5 seconds.
        /// </summary>
        private float attractSnakerTime;
        /// <summary>
        /// Child effect object for BALL or CANDY; Reset destroys it.
        /// </summary>
        private GameObject ballEffectObj;
        /// <summary>
        /// Tracks localScale.x, but only FixedUpdate for a live segment updates it; radius and the
        /// segment spacing are derived from it.
        /// </summary>
        private float scaleX = 1f;
        public Item targetItem;                 // If it is BODY_ALIVE, it will also store target item
        public SingleSnaker targetSnaker;       // If it is BODY_ALIVE, it will also store target snaker
        public Vector3 latestPosition;          // If it is BODY_ALIVE, it will store this vector 
        private float fixedTimer;
        private float angle;
        private GameController gc;
        /// <summary>
        /// Collision radius, for example 0.8 when scaleX is 1, or 2.4 at the largest scale of 3.
        /// </summary>
        float radius
        {
            get
            {
                return scaleX * 0.8f;
            }
        }

        void Awake()
        {
            gc = Singleton<GameController>.Instance;
        }

        /// <summary>
        /// Only live body segments move here; every other role is driven from Update.
        /// </summary>
        void FixedUpdate()
        {
            if (gc.gameState.CurState == PublicDefinitions.GameStateClass.GameState.GameOver)
                return;

            if (itemState != ItemState.BODY_ALIVE)
                return;

            // A null targetItem marks the first segment, which follows the snaker itself; later
            // segments follow the segment ahead, so positions pass down the chain one step at a
            // time.
            if (targetItem == null)
            {
                transform.Translate(
                    Vector3.Normalize(targetSnaker.latestPosition - transform.position)
                    * Time.fixedDeltaTime * targetSnaker.moveSpeed, Space.World);
            }
            else
            {
                transform.Translate(
                    Vector3.Normalize(targetItem.latestPosition - transform.position)
                    * Time.fixedDeltaTime * targetSnaker.moveSpeed, Space.World);
            }

            // Update latest position
            fixedTimer += Time.fixedDeltaTime;
            // latestPosition is refreshed only after moving about one segment width, so each
            // follower trails one width behind. With moveSpeed 5, scaleX 1 and a 0.02 s fixed
            // step, that happens every 10 steps (0.2 s times 5 = 1).
            if (fixedTimer * targetSnaker.moveSpeed >= scaleX)
            {
                latestPosition = transform.position;
                fixedTimer = 0f;
            }

            // Change scale
            if (Time.frameCount % 30 == 0)
            {
                // Every 30 frames the scale is lerped from 1 to 3 by body length between 10 and
                // 150 parts. For example, 80 parts gives t = 0.5 and a scale of 2; 10 or fewer
                // gives 1, and 150 or more gives 3.
                transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(3f, 3f, 1f), Mathf.InverseLerp(10f, 150f, targetSnaker.bodyList.Count));
                scaleX = transform.localScale.x;
            }
        }

        /// <summary>
        /// Sets up a pooled item for its new role and clears targets, the captor and the lifetime,
        /// so no state is left over from the item's last use.
        /// </summary>
        public void Init(ItemState _itemState)
        {
            itemState = _itemState;

            switch (itemState)
            {
                case ItemState.FOOD:
                    transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    spriteRenderer.sortingOrder = 0;
                    spriteRenderer.sprite = foodSp;
                    break;

                case ItemState.BODY_ALIVE:
                    // Starting latestPosition at the current position keeps the follower behind
                    // this segment from heading toward the origin before the first refresh.
                    latestPosition = transform.position;
                    spriteRenderer.sprite = bodySp;
                    break;

                case ItemState.BODY_DIE:
                    latestPosition = Vector3.zero;
                    spriteRenderer.sortingOrder = 0;
                    break;

                case ItemState.BALL:
                    transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                    spriteRenderer.sortingOrder = 0;
                    spriteRenderer.sprite = foodSp;
                    // The sprite is made invisible so that only the spawned effect child shows.
                    spriteRenderer.color = Color.clear;
                    CreateBallEffect();
                    break;
                case ItemState.CANDY:
                    transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                    spriteRenderer.sortingOrder = 0;
                    spriteRenderer.sprite = foodSp;
                    spriteRenderer.color = Color.clear;
                    CreateCandyEffect();
                    break;
                case ItemState.REDPACKET:
                    transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    transform.localEulerAngles = Vector3.zero;
                    spriteRenderer.sortingOrder = 0;
                    spriteRenderer.sprite = redPacketSp;
                    spriteRenderer.color = Color.white;
                    break;
            }

            targetSnaker = null;
            targetItem = null;
            eatenBy = null;
            livingTime = 0f;
        }
        public void CreateBallEffect()
        {
            ballEffectObj = Instantiate(Singleton<GameController>.Instance.ballEffectPrefab, transform.position, Quaternion.identity);
            ballEffectObj.transform.SetParent(transform);
        }
        void CreateCandyEffect()
        {
            // Random.Range with int bounds excludes the upper bound, so any index is valid; the
            // candyEffectPrefabs array must not be empty.
            ballEffectObj = Instantiate(Singleton<GameController>.Instance.candyEffectPrefabs[Random.Range(0, Singleton<GameController>.Instance.candyEffectPrefabs.Length)], transform.position, Quaternion.identity);
            ballEffectObj.transform.SetParent(transform);
        }
        /// <summary>
        /// Endless loop that cycles through GameData.ballColor every rate seconds and wraps back to
        /// index 0. Dividing by 255 maps 0–255 components to Unity's 0–1 colour range.
        /// </summary>
        IEnumerator ChangeColor(float rate)
        {
            for (int i = 0, itr = 1; ; i += itr)
            {
                if (i == GameData.ballColor.Length)
                {
                    i = 0;
                }
                spriteRenderer.color = GameData.ballColor[i] / 255;
                yield return new WaitForSeconds(rate);
            }
        }

        /// <summary>
        /// Runs when the pool deactivates the item: it restores the Default layer and removes any
        /// effect child so the next role starts plain.
        /// </summary>
        void OnDisable()
        {
            gameObject.layer = LayerMask.NameToLayer("Default");
            Reset();
        }

        public void Reset()
        {
            if (ballEffectObj)
            {
                Destroy(ballEffectObj);
                ballEffectObj = null;
            }
        }
        /// <summary>
        /// Only FOOD and dropped body pieces count as edible here; the pickups have their own
        /// handlers in Update.
        /// </summary>
        public bool CanBeEaten()
        {
            return itemState == ItemState.FOOD || itemState == ItemState.BODY_DIE;
        }

        /// <summary>
        /// Each edible role follows the same pattern: capture a snaker, slide toward it, then eat
        /// on contact or release when it gets too far away.
        /// </summary>
        void Update()
        {
            if (Singleton<GameController>.Instance.gameState.CurState == PublicDefinitions.GameStateClass.GameState.GameOver)
                return;

            switch (itemState)
            {
                case ItemState.FOOD:
                    if (eatenBy == null)
                    {
                        // GetNearestSnaker skips dead snakers and gives the player priority.
                        eatenBy = GetNearestSnaker(detectDistance);
                    }
                    else
                    {
                        // The step is 0.03 times moveSpeed per frame, so the pull speed depends on
                        // frame rate.
                        transform.position = Vector2.MoveTowards(transform.position, eatenBy.transform.position, 0.03f * eatenBy.moveSpeed);

                        // If collided
                        float distance = (transform.position - eatenBy.transform.position).sqrMagnitude;
                        // Squared distances are compared, so no square root is taken. With both
                        // radii at 0.8, contact happens under 1.6² = 2.56 and release happens
                        // beyond (1.6 + 2)² = 12.96. The gap between the two stops the captor from
                        // flickering on and off.
                        if (distance < (eatenBy.radius + radius) * (eatenBy.radius + radius))
                        {
                            eatenBy.SendMessage("AddFood", GameData.CanDoubleLength ? 2 : 1, SendMessageOptions.DontRequireReceiver);
                            Singleton<GameController>.Instance.itemSpawner.itemPool.Push(this);
                            // A fresh food item is spawned for each one eaten, which keeps the
                            // number of food items on the field steady.
                            Singleton<GameController>.Instance.itemSpawner.SpawnFood(1);
                        }
                        // If snaker is out of radius
                        else if (distance > (eatenBy.radius + radius + detectDistance) * (eatenBy.radius + radius + detectDistance))
                        {
                            eatenBy = null;
                        }
                    }
                    break;

                case ItemState.BODY_DIE:
                    if (eatenBy == null)
                    {
                        eatenBy = GetNearestSnaker(detectDistance);
                    }
                    else
                    {
                        transform.position = Vector2.MoveTowards(transform.position, eatenBy.transform.position, 0.03f * eatenBy.moveSpeed);

                        // If collided
                        float distance = (transform.position - eatenBy.transform.position).sqrMagnitude;
                        if (distance < (eatenBy.radius + radius) * (eatenBy.radius + radius))
                        {
                            // A dropped body piece is worth bodyScore, doubled when
                            // CanDoubleLength is set.
                            eatenBy.SendMessage("AddFood", GameData.bodyScore * (GameData.CanDoubleLength ? 2 : 1), SendMessageOptions.DontRequireReceiver);
                            Singleton<GameController>.Instance.itemSpawner.itemPool.Push(this);
                        }
                        // If snaker is out of radius
                        else if (distance > (eatenBy.radius + radius + detectDistance) * (eatenBy.radius + radius + detectDistance))
                        {
                            eatenBy = null;
                        }
                    }
                    livingTime += Time.deltaTime;
                    // Dropped pieces expire after 5 seconds with enableOptimization on, or 10
                    // seconds with it off, whether or not anything is pulling them.
                    if (livingTime > (GameController.enableOptimization ? 5 : 10))
                    {
                        Singleton<GameController>.Instance.itemSpawner.itemPool.Push(this);
                        livingTime = 0f;
                    }
                    break;
                case ItemState.BALL:
                    // At most every 5 seconds, an enemy within 30 units is sent this transform
                    // through ForceFindFood. The timer restarts only when an enemy was found.
                    if (Time.time - attractSnakerTime > 5f)
                    {
                        SingleSnaker snaker = GetNearestEnemySnaker(30f);
                        if (snaker != null)
                        {
                            attractSnakerTime = Time.time;
                            snaker.SendMessage("ForceFindFood", transform, SendMessageOptions.DontRequireReceiver);
                        }
                    }

                    if (eatenBy == null)
                    {
                        eatenBy = GetNearestSnaker(detectDistance);
                    }
                    else
                    {
                        transform.position = Vector2.MoveTowards(transform.position, eatenBy.transform.position, 0.03f * eatenBy.moveSpeed);

                        // If collided
                        float distance = (transform.position - eatenBy.transform.position).sqrMagnitude;
                        if (distance < (eatenBy.radius + radius) * (eatenBy.radius + radius))
                        {
                            // A ball adds 10 food, with no doubling, and also raises the eater's
                            // ball count.
                            eatenBy.SendMessage("AddFood", 10, SendMessageOptions.DontRequireReceiver);
                            eatenBy.SendMessage("AddBallCount", SendMessageOptions.DontRequireReceiver);
                            Singleton<GameController>.Instance.itemSpawner.itemPool.Push(this);

                            Singleton<GameController>.Instance.itemSpawner.HideArrowTips();
                        }
                        // If snaker is out of radius
                        else if (distance > (eatenBy.radius + radius + detectDistance) * (eatenBy.radius + radius + detectDistance))
                        {
                            eatenBy = null;
                        }
                    }
                    livingTime += Time.deltaTime;
                    // Pickups last 15 seconds with enableOptimization on, or 30 seconds with it
                    // off.
                    if (livingTime > (GameController.enableOptimization ? 15 : 30))
                    {
                        Singleton<GameController>.Instance.itemSpawner.itemPool.Push(this);
                        livingTime = 0f;
                    }
                    break;
                case ItemState.CANDY:
                    if (Time.time - attractSnakerTime > 5f)
                    {
                        SingleSnaker snaker = GetNearestEnemySnaker(30f);
                        if (snaker != null)
                        {
                            attractSnakerTime = Time.time;
                            snaker.SendMessage("ForceFindFood", transform, SendMessageOptions.DontRequireReceiver);
                        }
                    }

                    if (eatenBy == null)
                    {
                        eatenBy = GetNearestSnaker(detectDistance);
                    }
                    else
                    {
                        transform.position = Vector2.MoveTowards(transform.position, eatenBy.transform.position, 0.03f * eatenBy.moveSpeed);

                        // If collided
                        float distance = (transform.position - eatenBy.transform.position).sqrMagnitude;
                        if (distance < (eatenBy.radius + radius) * (eatenBy.radius + radius))
                        {
                            // Candy and red packets have no food value here; the eater's EatCandy
                            // or EatRedPacket receiver handles the effect.
                            eatenBy.SendMessage("EatCandy", SendMessageOptions.DontRequireReceiver);

                            Singleton<GameController>.Instance.itemSpawner.itemPool.Push(this);
                        }
                        // If snaker is out of radius
                        else if (distance > (eatenBy.radius + radius + detectDistance) * (eatenBy.radius + radius + detectDistance))
                        {
                            eatenBy = null;
                        }
                    }
                    livingTime += Time.deltaTime;
                    if (livingTime > (GameController.enableOptimization ? 15 : 30))
                    {
                        Singleton<GameController>.Instance.itemSpawner.itemPool.Push(this);
                        livingTime = 0f;
                    }
                    break;
                case ItemState.REDPACKET:
                    if (Time.time - attractSnakerTime > 5f)
                    {
                        SingleSnaker snaker = GetNearestEnemySnaker(30f);
                        if (snaker != null)
                        {
                            attractSnakerTime = Time.time;
                            snaker.SendMessage("ForceFindFood", transform, SendMessageOptions.DontRequireReceiver);
                        }
                    }

                    if (eatenBy == null)
                    {
                        eatenBy = GetNearestSnaker(detectDistance);
                    }
                    else
                    {
                        transform.position = Vector2.MoveTowards(transform.position, eatenBy.transform.position, 0.03f * eatenBy.moveSpeed);

                        // If collided
                        var distance = (transform.position - eatenBy.transform.position).sqrMagnitude;
                        if (distance < (eatenBy.radius + radius) * (eatenBy.radius + radius))
                        {
                            eatenBy.SendMessage("EatRedPacket", SendMessageOptions.DontRequireReceiver);

                            Singleton<GameController>.Instance.itemSpawner.itemPool.Push(this);
                        }
                        // If snaker is out of radius
                        else if (distance > (eatenBy.radius + radius + detectDistance) * (eatenBy.radius + radius + detectDistance))
                        {
                            eatenBy = null;
                        }
                    }
                    livingTime += Time.deltaTime;
                    if (livingTime > (GameController.enableOptimization ? 15 : 30))
                    {
                        Singleton<GameController>.Instance.itemSpawner.itemPool.Push(this);
                        livingTime = 0f;
                    }
                    break;
                case ItemState.BODY_ALIVE:
                    // targetSnaker, the owner of the segment, is never returned, so a snaker's own
                    // segments don't hit it.
                    SingleSnaker snake = GetNearestSnaker(2f);

                    if (snake == null)
                        return;

                    // The cast holds because any non-player result comes from enemySnakerList. An
                    // enemy near this segment is marked Danger.
                    if (snake != PlayerSnaker.Instance && ((EnemySnaker)snake).safety != EnemySnaker.SafetyState.Danger)
                        ((EnemySnaker)snake).safety = EnemySnaker.SafetyState.Danger;

                    // A margin of 0.2 beyond the touching radii counts as a hit.
                    SingleSnaker hitSnake = GetNearestSnaker(0.2f);
                    if (hitSnake != null)
                    {
                        // The player dies only while the game is in play. Outside play a hit on
                        // the player does nothing, because the enemy branch below excludes the
                        // player.
                        if (gc.gameState.CheckIsInGame() && hitSnake == PlayerSnaker.Instance)
                        {
                            if (GameData.CanUnbeatable)
                            {
                                PlayerSnaker.Instance.StartDestroyProtection();
                            }
                            else
                            {
                                // Returning here leaves Update at once, so the hit is ignored
                                // while reviveUnbeatable is set.
                                if (PlayerSnaker.Instance.reviveUnbeatable)
                                    return;
                                Debug.Log("game over");
                                // Order matters: the body is scattered as pickups before the state
                                // change, GameOver and the destruction of the snaker.
                                Singleton<GameController>.Instance.itemSpawner.SpawnBodyAround(PlayerSnaker.Instance, PlayerSnaker.Instance.bodyList.ToArray(), 1f);
                                Singleton<GameController>.Instance.gameState.EnterToNextState();
                                Singleton<GameController>.Instance.GameOver(true);
                                hitSnake.DestroySnaker();
                                hitSnake = null;
                            }
                        }
                        else if (hitSnake != PlayerSnaker.Instance)
                        {
                            Singleton<GameController>.Instance.itemSpawner.SpawnBodyAround(hitSnake, hitSnake.bodyList.ToArray(), 1f);
                            hitSnake.DestroySnaker();
                            Singleton<GameController>.Instance.enemySpawner.AddDeadEnemy((EnemySnaker)hitSnake);
                            // A kill counts only when this segment belongs to the player.
                            if (targetSnaker == PlayerSnaker.Instance)
                            {
                                Singleton<GameController>.Instance.AddKillCount();
                                Singleton<AudioManager>.Instance.PlayKillSuccess();
                            }
                            hitSnake = null;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the first live snaker within reach, which is not always the nearest. The player
        /// is checked first, then enemies in list order, so the player wins even when farther away.
        /// The parameter hides the field of the same name. Reach is detectDistance plus both radii,
        /// compared in squared form.
        /// </summary>
        SingleSnaker GetNearestSnaker(float detectDistance)
        {
            // Cache to avoid calling singleton always
            PlayerSnaker player = PlayerSnaker.Instance;
            float distance;
            if (targetSnaker != player)
            {
                distance = (player.transform.position - transform.position).sqrMagnitude;
                if (player.isAlive && distance < (detectDistance + radius + player.radius) * (detectDistance + radius + player.radius))
                {
                    return player;
                }
            }

            foreach (EnemySnaker snake in Singleton<GameController>.Instance.enemySpawner.enemySnakerList)
            {
                if (targetSnaker != snake)
                {
                    distance = (snake.transform.position - transform.position).sqrMagnitude;
                    if (snake.isAlive && distance < (detectDistance + radius + snake.radius) * (detectDistance + radius + snake.radius))
                    {
                        return snake;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Like GetNearestSnaker but for enemies only: it returns the first live enemy in list
        /// order within reach, or null if there is none.
        /// </summary>
        SingleSnaker GetNearestEnemySnaker(float detectDistance)
        {
            float distance;
            foreach (EnemySnaker snake in Singleton<GameController>.Instance.enemySpawner.enemySnakerList)
            {
                if (targetSnaker != snake)
                {
                    distance = (snake.transform.position - transform.position).sqrMagnitude;
                    if (snake.isAlive && distance < (detectDistance + radius + snake.radius) * (detectDistance + radius + snake.radius))
                    {
                        return snake;
                    }
                }
            }
            return null;
        }
    }
}
