/*
 * Moves the player across a grid of steps. Each move runs as a coroutine that picks the next step,
 * animates the player and camera target, and then applies the landed step's effect. Update checks
 * the current step every frame, making the player fall or ending the game when the step is gone,
 * collapsing or inactive, or when the poison counter reaches zero. standingStep, isJumping,
 * poisonMove and shieldMove are shared by Update, the move coroutines and the step handlers. Score
 * and floor generation advance only while GameCtrl reports the game as in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DownHill
{
	public class Player : Singleton<Player>
	{
        /// <summary>
        /// The camera target moves by these X and Z offsets, plus 1 unit down, on every move.
        /// </summary>
        public const float cHalfJumpPosOffsetX = 0.5f;
        public const float cHalfJumpPosOffsetY = 0.5f;
        /// <summary>
        /// Used both as the jump's progress per second, so a jump lasts 0.5 s, and as a height
        /// factor, giving a peak of 2 × 0.75 = 1.5 units.
        /// </summary>
        public const float cJumpSpeed = 2f;
        /// <summary>
        /// A slip advances 3 per second, so it lasts about a third of a second.
        /// </summary>
        public const float cSlipSpeed = 3f;

        public Transform camTarget;
        public Step standingStep;
        public GameObject poisonEffect;
        public GameObject shieldObj;
        /// <summary>
        /// Remaining moves the shield lasts; each completed move decrements it and turns the shield
        /// off at zero.
        /// </summary>
        public int shieldMove;
        public Material meshMat;
        public MirrorPlayer mirrorPlayer;
        public bool isJumping;

        private bool _shield;
        /// <summary>
        /// The setter also toggles shieldObj, so assign through the property rather than the field.
        /// </summary>
        public bool enableShield
        {
            get { return _shield; }
            set
            {
                _shield = value;
                shieldObj.SetActive(value);
            }
        }
        private float startCollapseTime;

        /// <summary>
        /// -1 means not poisoned; PlayerGetPoison sets it to 5, each landing decrements it, and
        /// Update ends the game at 0.
        /// </summary>
        public int poisonMove = -1;

        /// <summary>
        /// Waits one frame, then enables the child whose index equals the current character and
        /// caches its material in meshMat for the poison tint.
        /// </summary>
        IEnumerator Start()
        {
            yield return 1;
            transform.GetChild(GameData.UserInfo.currentCharacter).gameObject.SetActive(true);
            meshMat = transform.GetChild(GameData.UserInfo.currentCharacter).GetComponentInChildren<MeshRenderer>().material;
            mirrorPlayer.ShowPlayer(GameData.UserInfo.currentCharacter);
        }

        /// <summary>
        /// All checks are skipped during a move, so only the step the player has settled on
        /// matters.
        /// </summary>
        void Update()
        {
            if (!isJumping)
            {
                // With no step the player falls at 16 units per second, and GameLose is called on
                // every frame this holds.
                if (standingStep == null)
                {
                    transform.Translate(16f * Vector3.down * Time.deltaTime);
                    mirrorPlayer.SetFallingDownSpeed(16f);
                    Singleton<GameCtrl>.Instance.GameLose();
                }
                else if (standingStep)
                {
                    // Sinks the player at the step's collapse speed, with the mirror matching that
                    // speed.
                    if (standingStep.isCollapsing)
                    {
                        transform.Translate(Step.cStepCollapsingSpeed * Vector3.down * Time.deltaTime);
                        mirrorPlayer.SetFallingDownSpeed(Step.cStepCollapsingSpeed);
                    }
                    else if (!standingStep.gameObject.activeSelf)
                    {
                        Singleton<GameCtrl>.Instance.GameLose();
                    }
                }

                // Resetting to -1 first makes the poison death run once; the effect is destroyed
                // and the player hidden.
                if (poisonMove == 0)
                {
                    poisonMove = -1;
                    Singleton<GameCtrl>.Instance.GameLose();
                    if (poisonEffect)
                        Destroy(poisonEffect);
                    Singleton<EffectManager>.Instance.PlayEffect("Die_Poison", Singleton<Player>.Instance.transform.position);
                    gameObject.SetActive(false);
                }
            }
        }

		/// <summary>
		/// Returns early with no step; an Inverse step swaps the two downhill directions before the
		/// target is chosen.
		/// </summary>
		public IEnumerator PlayJump(Vector3 dir)
		{
            if (standingStep == null)
                yield break;

            isJumping = true;

            if (standingStep.stepType == Step.StepType.Inverse)
                dir = PlayerGetInversedDirection(dir);

            Step nextStanding = ChangeStandingStep(dir);
            // ChangeStandingStep returns the current step when the target is an obstacle, so the
            // move is cancelled.
            if (nextStanding == standingStep)
            {
                isJumping = false;
                yield break;
            }

            float ratio = 0;
            // The jump starts from the step's spawn point plus one unit rather than the current
            // transform; nextStanding may be null, in which case Update makes the player fall
            // after landing.
            Vector3 startPosition = standingStep.spawnPos + Vector3.up;
            Vector3 peakPosition = startPosition + 0.5f * dir + cJumpSpeed * 0.75f * Vector3.up;
            Vector3 endPosition = startPosition + dir;
            Vector3 startCameraPosition = camTarget.position;
            Vector3 endCameraPosition = camTarget.position - new Vector3(cHalfJumpPosOffsetX, 1, cHalfJumpPosOffsetY);

            // Stretched to 1.5 in Y and 0.7 in Z at the peak.
            Vector3 peakPlayerScale = new Vector3(1, cJumpSpeed * 0.75f, 0.7f);

            transform.localEulerAngles = dir.x < 0 ? GameCtrl.cFaceLeftDir : GameCtrl.cFaceRightDir;

            mirrorPlayer.PlayJump();

            Singleton<AudioManager>.Instance.PlayJump();

            ratio = 0;
            // The first 30% of progress rises to the peak (0.3 × 3.3 = 0.99); the rest uses ratio
            // × 1.43 − 0.3, which Lerp clamps, so the final frame (ratio ≥ 1, t ≥ 1.13) lands
            // exactly at endPosition.
            while (ratio < 1.0f)
            {
                ratio += Time.deltaTime * cJumpSpeed;
                camTarget.position = Vector3.Lerp(startCameraPosition, endCameraPosition, ratio);
                if (ratio < 0.3f)
                {
                    transform.position = Vector3.Lerp(startPosition, peakPosition, ratio * 3.3f);
                    transform.localScale = Vector3.Lerp(Vector3.one, peakPlayerScale, ratio * 3.3f);
                }
                else
                {
                    transform.position = Vector3.Lerp(peakPosition, endPosition, ratio * 1.43f - 0.3f);
                    transform.localScale = Vector3.Lerp(peakPlayerScale, Vector3.one, ratio * 1.43f - 0.3f);
                }
                yield return 0;
            }

            // The step is switched only after the animation, while isJumping still keeps Update
            // from acting.
            standingStep = nextStanding;

            if (poisonMove > 0)
            {
                poisonMove--;
                // InverseLerp(5, 0, n) tints toward dark green as moves run out: 4 moves left
                // gives 0.2, 0 gives full green.
                meshMat.color = Color.Lerp(Color.white, new Color(0, 105, 0, 255f) / 255f, Mathf.InverseLerp(5, 0, poisonMove));
            }

            if (shieldMove > 0)
            {
                shieldMove--;
                if (shieldMove == 0)
                {
                    enableShield = false;
                }
            }

			if (Singleton<GameCtrl>.Instance.gameState.CheckIsInGame())
			{
				Singleton<GameCtrl>.Instance.stepCount ++;
                Singleton<GameCtrl>.Instance.gameUIManager.UpdateScore(Singleton<GameCtrl>.Instance.stepCount);
                StandOnANewStep();
				Singleton<GameCtrl>.Instance.stepManager.GenerateNextFloor();
			}

            // Cleared before the landing squash so another move can start during it; the squash
            // then stops moving the player but keeps scaling the step.
            isJumping = false;

            Vector3 squashScale = new Vector3(1f, 0.7f, 1f);
            ratio = 0;
            // Lasts 0.1 s: the first half presses the step to 0.7 height and dips the player 0.2,
            // and the second half restores both.
            while (ratio < 1.0f)
            {
                ratio += Time.deltaTime * 10;
                if (ratio < 0.5f)
                {
                    if (standingStep != null)
                        standingStep.transform.localScale = Vector3.Lerp(Vector3.one, squashScale, 2 * ratio);
                    if (!isJumping)
                        transform.position = Vector3.Lerp(endPosition, endPosition + 0.2f * Vector3.down, 2 * ratio);
                }
                else
                {
                    if (standingStep != null)
                        standingStep.transform.localScale = Vector3.Lerp(squashScale, Vector3.one, 2 * ratio - 1);
                    if (!isJumping)
                        transform.position = Vector3.Lerp(endPosition + 0.2f * Vector3.down, endPosition, 2 * ratio - 1);
                }
                yield return 0;
            }

            yield break;
        }

		/// <summary>
		/// Unlike PlayJump, this does not stop when the target is blocked, and it slides from the
		/// current transform position.
		/// </summary>
		public IEnumerator PlaySlip(Vector3 dir)
		{
            isJumping = true;
            Step nextStanding = ChangeStandingStep(dir);

            float ratio = 0;
            Vector3 startPosition = transform.position;
            Vector3 endPosition = transform.position + dir;
            Vector3 startCameraPosition = camTarget.position;
            Vector3 endCameraPosition = camTarget.position - new Vector3(cHalfJumpPosOffsetX, 1, cHalfJumpPosOffsetY);

            transform.localEulerAngles = dir.x < 0 ? GameCtrl.cFaceLeftDir : GameCtrl.cFaceRightDir;

            while (ratio < 1.0f)
            {
                ratio += Time.deltaTime * cSlipSpeed;
                camTarget.position = Vector3.Lerp(startCameraPosition, endCameraPosition, ratio);
                // With t = (ratio − 0.5) × 2 clamped, the player stays still for the first half
                // while the camera target already moves.
                transform.position = Vector3.Lerp(startPosition, endPosition, (ratio - 0.5f) * 2);
                yield return 0;
            }

            // Same landing bookkeeping as PlayJump: poison tint, shield countdown and, while in
            // game, score and floor generation.
            standingStep = nextStanding;

            if (poisonMove > 0)
            {
                poisonMove--;
                meshMat.color = Color.Lerp(Color.white, new Color(0, 105, 0, 255f) / 255f, Mathf.InverseLerp(5, 0, poisonMove));
            }

            if (shieldMove > 0)
            {
                shieldMove--;
                if (shieldMove == 0)
                {
                    enableShield = false;
                }
            }

            if (Singleton<GameCtrl>.Instance.gameState.CheckIsInGame())
            {
                Singleton<GameCtrl>.Instance.stepCount++;
                Singleton<GameCtrl>.Instance.gameUIManager.UpdateScore(Singleton<GameCtrl>.Instance.stepCount);
                StandOnANewStep();
                Singleton<GameCtrl>.Instance.stepManager.GenerateNextFloor();
            }

            isJumping = false;

            yield break;
        }

        /// <summary>
        /// Applies the landed step's effect; step types not listed do nothing.
        /// </summary>
        public void StandOnANewStep()
        {
            if (standingStep == null)
                return;

            switch (standingStep.stepType)
            {
                case Step.StepType.Fire:
                    if (!enableShield)
                    {
                        Singleton<EffectManager>.Instance.PlayEffect("Die_Fire", standingStep.transform.position + Vector3.up * 1f);
                        Singleton<GameCtrl>.Instance.GameLose();
                        gameObject.SetActive(false);
                    }
                    break;
                // The effect is attached to the player and stored so Update can destroy it on
                // poison death.
                case Step.StepType.Poison:
                    if (!enableShield)
                    {
                        PlayerGetPoison();
                        poisonEffect = Singleton<EffectManager>.Instance.PlayEffect("poison", Singleton<Player>.Instance.transform, Vector3.up * 1f);
                    }
                    break;
                // Ends the game regardless of the shield; the collapsing flag makes Update sink
                // the player.
                case Step.StepType.Broken:
                    standingStep.isCollapsing = true;
                    Singleton<GameCtrl>.Instance.GameLose();
                    Singleton<EffectManager>.Instance.PlayEffect("sand", standingStep.transform.position + Vector3.up * 1f);
                    break;
                case Step.StepType.Fragile:
                    StartCoroutine(YieldFragileStepCollapsing());
                    Singleton<EffectManager>.Instance.PlayEffect("sand", standingStep.transform.position + Vector3.up * 1f);
                    break;
                // After 0.1 s the player slides one floor down, along -X for WaterLeft or -Z for
                // WaterRight.
                case Step.StepType.WaterLeft:
                    StartCoroutine(YieldWaterSlipping(new Vector3(-1, -1, 0)));
                    Singleton<EffectManager>.Instance.PlayEffect("water", standingStep.transform.position + Vector3.up * 1f);
                    break;
                case Step.StepType.WaterRight:
                    StartCoroutine(YieldWaterSlipping(new Vector3(0, -1, -1)));
                    Singleton<EffectManager>.Instance.PlayEffect("water", standingStep.transform.position + Vector3.up * 1f);
                    break;
                case Step.StepType.TNT:
                    // The callback gets the TNT position; without a shield, the game is lost when
                    // its height is at most 0.8 above the player's feet (y − 1). For example, feet
                    // at 4 and TNT at 4.5 gives 0.5, a loss.
                    StartCoroutine(standingStep.ShakeTNT((tntPos) => {
                        if (!enableShield)
                        {
                            if (tntPos.y - (transform.position.y - 1) <= 0.8f)
                            {
                                Singleton<GameCtrl>.Instance.GameLose();
                                gameObject.SetActive(false);
                            }
                        }
                    }));
                    break;

                case Step.StepType.Star:
                    Singleton<EffectManager>.Instance.PlayEffect("grass", standingStep.transform.position + Vector3.up * 1f);
                    Singleton<EffectManager>.Instance.PlayEffect("star", standingStep.transform.position + Vector3.up * 1.5f);
                    break;

                case Step.StepType.Treasure:
                    // The lambda reads standingStep when OpenBox invokes it, not when it is
                    // created.
                    Singleton<GameCtrl>.Instance.OpenBox(() =>
                    {
                        standingStep.stepModels[(int)standingStep.stepType].SetActive(false);
                        standingStep.openedBox.SetActive(true);
                    });
                    break;

                case Step.StepType.Grass:
                    Singleton<EffectManager>.Instance.PlayEffect("grass", standingStep.transform.position + Vector3.up * 1f);
                    break;

                case Step.StepType.Sand:
                    Singleton<EffectManager>.Instance.PlayEffect("sand", standingStep.transform.position + Vector3.up * 1f);
                    break;
            }
        }

        /// <summary>
        /// The target is always the next floor. On even floors a move with an X component lowers
        /// the step index; on odd floors a move with a Z component raises it; otherwise the index
        /// stays. For example, floor 2, index 3 moving along X gives "3,2", while floor 3, index 3
        /// moving along Z gives "4,4". Returns null if no active step has that name.
        /// </summary>
        public Step ChangeStandingStep(Vector3 dir)
        {
            int newFloorIndex = standingStep.floorIndex + 1;
            int newStepIndex = standingStep.stepIndex;
            if (dir.x != 0 && standingStep.floorIndex % 2 == 0)
            {
                newStepIndex -= 1;
            }
            else if (dir.z != 0 && standingStep.floorIndex % 2 == 1)
            {
                newStepIndex += 1;
            }
            Step result = Singleton<GameCtrl>.Instance.stepManager.stepPool.UsingList.Find((obj) => { return obj.name == newFloorIndex + "," + newStepIndex; });
            if (result && result.CheckIfStepIsAObstacle())
            {
                return standingStep;
            }
            else
                return result;
        }

        /// <summary>
        /// The slip is skipped if another move has started during the 0.1 s wait.
        /// </summary>
        IEnumerator YieldWaterSlipping(Vector3 dir)
        {
            yield return new WaitForSeconds(0.1f);
            if (!isJumping)
                StartCoroutine(PlaySlip(dir));
        }

        /// <summary>
        /// Step and player sink 0.3 over 0.25 s. After 0.3 s the step is flagged as collapsing so
        /// Update sinks the player; 0.3 s later the game is lost only if the player is still
        /// standing on that step.
        /// </summary>
        IEnumerator YieldFragileStepCollapsing()
        {
            Step collapsingStep = standingStep;
            Vector3 startPosition = collapsingStep.transform.position;
            Vector3 startPlayerPosition = transform.position;
            float ratio;
            ratio = 0;
            while (ratio < 1.0f)
            {
                ratio += Time.deltaTime * 4;
                collapsingStep.transform.position = Vector3.Lerp(startPosition, startPosition + 0.3f * Vector3.down, ratio);
                if (!isJumping)
                    transform.position = Vector3.Lerp(startPlayerPosition, startPlayerPosition + 0.3f * Vector3.down, ratio);
                yield return 0;
            }
            yield return new WaitForSeconds(0.3f);
            collapsingStep.isCollapsing = true;
            yield return new WaitForSeconds(0.3f);
            if(!isJumping && standingStep == collapsingStep)
                Singleton<GameCtrl>.Instance.GameLose();
            yield break;
        }

        public void PlayerGetPoison()
        {
            if (!enableShield)
            {
                Singleton<AudioManager>.Instance.PlayDebuff();
                poisonMove = 5;
            }
        }

        /// <summary>
        /// Invoked by name through SendMessage from SpikeTrigger.
        /// </summary>
        public void PlayerGetSpike()
        {
            if (!enableShield)
            {
                Singleton<GameCtrl>.Instance.GameLose();
                gameObject.SetActive(false);
                Singleton<EffectManager>.Instance.PlayEffect("Die_Spike", transform.position);
            }
        }

        public void PlayerGetHitByAnimalOrBus()
        {
            if (!enableShield)
            {
				Singleton<EffectManager>.Instance.PlayEffect("Die_AI", transform.position);
                Singleton<GameCtrl>.Instance.GameLose();
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Swaps down-left with down-back; any other direction passes through unchanged.
        /// </summary>
        public Vector3 PlayerGetInversedDirection(Vector3 dir)
        {
            if (dir == Vector3.down + Vector3.left)
            {
                return Vector3.down + Vector3.back;
            }
            if (dir == Vector3.down + Vector3.back)
            {
                return Vector3.down + Vector3.left;
            }
            return dir;
        }
    }
}
