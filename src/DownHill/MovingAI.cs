/*
 * Moves an AI object from step to step. StartAIJumping checks every 0.1 s and, at most every 0.4
 * s, picks a direction that leads to another step and runs PlayJump. It tries the last direction
 * first, then its quarter, half and three-quarter turns. PlayJump arcs the object from its
 * standing step to the target, then squashes the step as it lands. Between jumps, Update drops the
 * object when it has no step or its step is collapsing. Touching the player during play sends the
 * player a hit message.
 */
using UnityEngine;
using System.Collections;

namespace DownHill {
	/// <summary>
	/// Moving AI.
	/// </summary>
	public class MovingAI : GameObjectCacher {
		private const float cBusJumpSpeed = 4f;

		/// <summary>
		/// jumpT is shared by the arc loop and the landing loop, and each loop resets it to zero.
		/// </summary>
		private float jumpT;

		public bool isJumping;
		public Step standingStep;
		public GameObject[] displayObjs;

		private Vector3 lastDir;
		private float lastJumpTime;

		// Update is called once per frame.
		void Update () {
			if( !this.isJumping ) {

				// If move out of floor.
				if( this.standingStep == null ) {
					// With no standing step, the object drops 16 units per second.
					this.transform.Translate( 16f * Vector3.down * Time.deltaTime );
				}
				
				// If the standing step is collapsing.
				if( this.standingStep && this.standingStep.isCollapsing ) {
					this.transform.Translate( Step.cStepCollapsingSpeed * Vector3.down * Time.deltaTime );
				}
			}
		}

		private void OnTriggerEnter( Collider other ) {

			// Animal bump.
			if( other.name == this.name && other.gameObject.GetInstanceID() < this.gameObject.GetInstanceID() ) {
				Destroy( other.gameObject );
			}
			
			if( other.name != "Player" ) {
				return;
			}

			// Check is in game.
			if( !Singleton<GameCtrl>.Instance.gameState.CheckIsInGame() ) {
				return;
			}
			// DontRequireReceiver keeps the message from raising an error when nothing on the
			// player handles it.
			other.SendMessage( "PlayerGetHitByAnimalOrBus", SendMessageOptions.DontRequireReceiver );
		}

		/// <summary>
		/// Plaies the AI jump.
		/// </summary>
		public IEnumerator StartAIJumping() {

			while( true ) {
				if( Time.time - this.lastJumpTime > 0.4f ) {
					this.lastJumpTime = Time.time;

					// Remove AI.
					if( !this.standingStep.gameObject.activeSelf || this.standingStep.isCollapsing ) {
						Destroy( this.gameObject );
					}

					// Before the first jump, the direction defaults to down plus left.
					if ( this.lastDir == Vector3.zero ) {
						this.lastDir = Vector3.down + Vector3.left;
					}
						
					// A direction counts as open when ChangeStandingStep returns a step other than
					// the current one. If none of the four turns is open, lastDir is kept as it
					// was.
					if( this.standingStep.ChangeStandingStep( this.standingStep, this.lastDir ) != this.standingStep ) {
						
					}
					else if( this.standingStep.ChangeStandingStep( this.standingStep, this.ChangeDirection( this.lastDir, 1 ) ) != this.standingStep ) {
						this.lastDir = this.ChangeDirection( this.lastDir, 1 );
					}
					else if( this.standingStep.ChangeStandingStep( this.standingStep, this.ChangeDirection( this.lastDir, 2 ) ) != this.standingStep ) {
						this.lastDir = this.ChangeDirection( this.lastDir, 2 );
					}
					else if( this.standingStep.ChangeStandingStep( this.standingStep, this.ChangeDirection( this.lastDir, 3 ) ) != this.standingStep ) {
						this.lastDir = this.ChangeDirection( this.lastDir, 3 );
					}

					this.StartCoroutine( this.PlayJump( this.lastDir ) );
				}
				yield return new WaitForSeconds( 0.1f );
			}
		}

		/// <summary>
		/// Plaies the jump.
		/// </summary>
		/// <param name="dir">Direction.</param>
		public IEnumerator PlayJump( Vector3 dir ) {
			this.isJumping = true;

			// Set position.
			Step targetStep = this.standingStep.ChangeStandingStep( this.standingStep, dir );
			this.jumpT = 0f;
			Vector3 srcPos = this.standingStep.spawnPos + Vector3.up;
			Vector3 dstPos = targetStep.spawnPos + Vector3.up;
			// The peak sits 1.5 units above the midpoint of the two spawn positions, each of which
			// is raised by one unit.
			Vector3 peak = 0.5f * ( srcPos + dstPos ) + 1.5f * Vector3.up;
			Vector3 peakScale = new Vector3( 1f, 1.5f, 0.7f );

			// Direction.
			if( dir.x < 0 && dir.y < 0 ) this.transform.localEulerAngles = GameCtrl.cFaceLeftDir;
			else if( dir.z < 0 && dir.y < 0 ) this.transform.localEulerAngles = GameCtrl.cFaceRightDir;
			else if( dir.x > 0 && dir.y > 0 ) this.transform.localEulerAngles = Vector3.zero;
			else if( dir.z > 0 && dir.y > 0 ) this.transform.localEulerAngles = 90 * Vector3.up;

			// Jump animation.
			for( this.jumpT = 0f; this.jumpT < 1f; this.jumpT += 4f * Time.deltaTime ) {
				// jumpT grows by 4 per second, so the arc takes about a quarter second. 3.3 × 0.3
				// gives 0.99 where the halves switch, and 1.43 × 0.7 gives 1.0 at the end, so each
				// half reaches its target.
				if( this.jumpT < 0.3f ) {
					this.transform.position = Vector3.Lerp( srcPos, peak, 3.3f * this.jumpT );
					this.transform.localScale = Vector3.Lerp( Vector3.one, peakScale, 3.3f * this.jumpT );
				}
				else {
					this.transform.position = Vector3.Lerp( peak, dstPos, 1.43f * ( this.jumpT - 0.3f ) );
					this.transform.localScale = Vector3.Lerp( peakScale, Vector3.one, 1.43f * ( this.jumpT - 0.3f ) );
				}
				yield return 0;
			}
			// The new standing step is taken only once the arc has ended.
			this.standingStep = targetStep;

			// Falldown animation.
			Vector3 squashScale = new Vector3 ( 1f, 0.7f, 1f );
			// At 15 per second the landing lasts about 0.07 s. It presses the step to 0.7 height
			// and the object 0.2 units down, then restores both.
			for( this.jumpT = 0f; this.jumpT < 1f; this.jumpT += 15f * Time.deltaTime ) {
				if( this.jumpT < 0.5f ) {
					this.standingStep.transform.localScale = Vector3.Lerp( Vector3.one, squashScale, 2f * this.jumpT );
					this.transform.position = Vector3.Lerp( dstPos, dstPos + 0.2f * Vector3.down, 2f * this.jumpT );
				}
				else {
					this.standingStep.transform.localScale = Vector3.Lerp( squashScale, Vector3.one, 2f * this.jumpT - 1f );
					this.transform.position = Vector3.Lerp( dstPos + 0.2f * Vector3.down, dstPos, 2f * this.jumpT - 1f );
				}
				yield return 0;
			}
			this.isJumping = false;
		}

		/// <summary>
		/// Changes the direction.
		/// </summary>
		/// <returns>The direction.</returns>
		public Vector3 ChangeDirection ( Vector3 input, int step ) {
			switch ( step ) {
			case 1:
				// clockwise 90
				return new Vector3 ( input.x == 0f ? input.z : 0f, input.y, input.z == 0f ? input.x : 0f );
			case 2:
				// clockwise 180
				return -1f * input;
			case 3:
				// clockwise 270
				return new Vector3 ( input.x == 0f ? -input.z : 0f, -input.y, input.z == 0f ? -input.x : 0f );
			}
			// Any step value other than 1, 2 or 3 returns the input unchanged.
			return input;
		}
	}
}
