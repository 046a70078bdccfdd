using System.Collections;
using UnityEngine;

namespace Snaker
{
    /// <summary>
    /// The player's snake: the Horizontal axis steers it and Fire1 or Space gives a boost that
    /// costs score. It grows by the same rule as the enemies and dies at the arena edge or with
    /// its head in a survival fire. The shield prop saves it from one enemy body, spending
    /// UnBeatableChance, and a revive gives a few seconds of the same safety.
    /// </summary>
    public class PlayerSnaker : SingleSnaker
    {
        public static PlayerSnaker Instance;

        public ProtectionBall protectionBall;
        public bool reviveUnbeatable;

        public float turnSpeed = 180f;
        public float boostTime = 2f;
        public float shieldHideTime = 1f;
        public float reviveUnbeatableTime = 3f;

        void Awake()
        {
            Instance = this;
        }

        public override void Init()
        {
            base.Init();
            snakerName = GameData.PlayerName;
            nickNameTM.text = snakerName;
            snakerData = GameData.GetSnaker(GameData.CurrentSnaker);
            // Same head rule as the enemies: without a head sprite the head is body2 with an
            // optional face.
            if (snakerData.headSprite == null)
            {
                headSR.sprite = snakerData.body2;
                if (snakerData.addColor)
                {
                    headSR.color = snakerData.bodyColor2;
                }
                faceSR.sprite = snakerData.faceSprite;
                faceSR.enabled = snakerData.faceSprite != null;
            }
            else
            {
                headSR.sprite = snakerData.headSprite;
                headSR.color = Color.white;
                faceSR.enabled = false;
            }
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            StartSnaker();
        }

        /// <summary>
        /// Score and length start as an enemy's do: initBodyLength segments plus one, and a score
        /// of 10 per segment plus 10 for the head.
        /// </summary>
        void StartSnaker()
        {
            score = initBodyLength * GameData.perBodyScore + GameData.headScore;
            Singleton<GameController>.Instance.UpdateHighBoard(this);
            InitSnaker(initBodyLength + 1);
            Singleton<GameController>.Instance.uiManager.ShowSnakerLength(score);
        }

        public override void Update()
        {
            if (Singleton<GameController>.Instance.gameState.CheckIsInGame())
            {
                if (!Singleton<GameController>.Instance.cAlivingBoundary.Contains(transform.position, radius))
                {
                    Die();
                    return;
                }
                transform.Rotate(-Vector3.forward * Input.GetAxis("Horizontal") * turnSpeed * Time.deltaTime);
                // A press boosts for boostTime; StartReduceFood drains score while it lasts.
                if ((Input.GetButtonDown("Fire1") || Input.GetKeyDown(KeyCode.Space)) && raceTime <= 0)
                {
                    raceTime = boostTime;
                    StartCoroutine(StartReduceFood(boostTime));
                }
            }
            base.Update();
        }

        /// <summary>
        /// A hit death: the body drops as food and the match ends with a revive offer.
        /// </summary>
        void Die()
        {
            Singleton<GameController>.Instance.itemSpawner.SpawnBodyAround(this, bodyList.ToArray(), 1f);
            Singleton<GameController>.Instance.GameOver(true);
            DestroySnaker();
        }

        public override void AddFood(int food)
        {
            score += food;
            int addLength = Mathf.FloorToInt((score - GameData.headScore) / GameData.perBodyScore) - bodyList.Count;
            if (addLength > 0)
            {
                AddSnaker(addLength);
            }
            Singleton<GameController>.Instance.uiManager.ShowSnakerLength(score);
            base.AddFood(food);
        }

        public override void ReduceFood(int food)
        {
            if ((score - food) < 0)
            {
                food = score;
            }
            score -= food;
            int reduceLength = bodyList.Count - Mathf.FloorToInt((score - GameData.headScore) / GameData.perBodyScore);
            if (reduceLength > 0)
            {
                ReduceSnaker(reduceLength);
            }
            Singleton<GameController>.Instance.uiManager.ShowSnakerLength(score);
            base.ReduceFood(food);
        }

        public override void EatRedPacket()
        {
            Singleton<GameController>.Instance.uiManager.OpenRedPacket(false);
        }

        /// <summary>
        /// The body items were dropped or stay under the hidden snake; the list is started again
        /// on revive.
        /// </summary>
        public override void DestroySnaker()
        {
            bodyList.Clear();
            base.DestroySnaker();
        }

        /// <summary>
        /// Starts again at full starting length in a free spot, safe from bodies for a while, with
        /// the HUD back in place of the revive panel.
        /// </summary>
        public void Revive()
        {
            Singleton<GameController>.Instance.uiManager.SendMessage("ShowUIGroup", "Game");
            base.Init();
            transform.position = Singleton<GameController>.Instance.enemySpawner.GetRandomPosition(null);
            transform.localEulerAngles = Vector3.zero;
            StartSnaker();
            StopCoroutine("Unbeatable");
            StartCoroutine("Unbeatable", reviveUnbeatableTime);
        }

        /// <summary>
        /// Item calls this every frame the shielded head touches an enemy body: the first call
        /// spends the shield, which fades while the snake stays safe.
        /// </summary>
        public void StartDestroyProtection()
        {
            if (reviveUnbeatable)
            {
                return;
            }
            GameData.UnBeatableChance--;
            Singleton<PropStateUI>.Instance.UpdatePropState();
            if (protectionBall != null)
            {
                protectionBall.StartCoroutine(protectionBall.StartHide(shieldHideTime, null));
            }
            StopCoroutine("Unbeatable");
            StartCoroutine("Unbeatable", shieldHideTime);
        }

        IEnumerator Unbeatable(float time)
        {
            reviveUnbeatable = true;
            yield return new WaitForSeconds(time);
            reviveUnbeatable = false;
        }

        /// <summary>
        /// Survival check right after a fire: a burning head kills, a burning segment burns off
        /// the tail from there.
        /// </summary>
        public void CheckFire()
        {
            if (!isAlive || !Singleton<GameController>.Instance.gameState.CheckIsInGame())
            {
                return;
            }
            if (Singleton<GameController>.Instance.survivalController.HasSnakerFired(transform.position))
            {
                Die();
                return;
            }
            for (int i = 0; i < bodyList.Count; i++)
            {
                if (Singleton<GameController>.Instance.survivalController.HasSnakerFired(bodyList[i].transform.position))
                {
                    ReduceFood(GameData.perBodyScore * (bodyList.Count - i));
                    break;
                }
            }
        }
    }
}
