/*
 * Drives a copy of the player model. ShowPlayer turns on the child model at an index. PlayJump
 * replays a squash, hop and squash around the stored start position and scale. Update hides this
 * object once the player object is inactive. SetFallingDownSpeed cancels any jump in progress and,
 * for a positive speed, makes Update move the copy down every frame.
 */
using UnityEngine;
using System.Collections;

namespace DownHill {
	/// <summary>
	/// Mirror player.
	/// </summary>
	public class MirrorPlayer : MonoBehaviour {

		public GameObject player;

		private Vector3 initScale;
		private Vector3 initPosition;
		private float fallingDownSpeed;

		void Awake() {
			this.initScale = this.transform.localScale;
			this.initPosition = this.transform.localPosition;
			// -1 means not falling, because Update moves the copy only while the speed is above
			// zero.
			this.fallingDownSpeed = -1f;
		}

		/// <summary>
		/// Shows the player by index.
		/// </summary>
		/// <param name="index">Index.</param>
		public void ShowPlayer( int index ) {
			this.transform.GetChild( index ).gameObject.SetActive( true );
		}

		// Update is called once per frame
		void Update () {

			// Check player is died.
			if( !this.player.activeSelf && this.gameObject.activeSelf ) {
				this.gameObject.SetActive( false );
			}

			if( this.fallingDownSpeed > 0f ) {
				this.transform.Translate( this.fallingDownSpeed * Vector3.down * Time.deltaTime );
			}
		}

		/// <summary>
		/// Change falling down speed.
		/// </summary>
		/// <param name="speed">Speed.</param>
		public void SetFallingDownSpeed( float speed ) {
			this.fallingDownSpeed = speed;
			// The coroutine is stopped by its name, which matches how PlayJump starts it.
			this.StopCoroutine( "PlayJumpCoroutine" );
		}

		/// <summary>
		/// Play the jump animation.
		/// </summary>
		public void PlayJump() {
			if( this.gameObject.activeSelf ) {
				// Stopping first restarts the animation from the beginning instead of running two
				// at once.
				this.StopCoroutine( "PlayJumpCoroutine" );
				this.StartCoroutine( "PlayJumpCoroutine" );
			}
		}

		/// <summary>
		/// Plays the jump.
		/// </summary>
		IEnumerator PlayJumpCoroutine() {
			float t;
			Vector3 initPos = this.initPosition;
			Vector3 targetPos = this.initPosition;
			Vector3 peakPosition = initPos + Vector3.up * 1.5f;
			Vector3 targetScale = ( new Vector3( 1f, 1.3f, 0.7f ) ) * 2.5f;

			// Lend.
			for( t = 0; t < 0.1f; t += Time.deltaTime ) {
				this.transform.localScale = Vector3.MoveTowards( this.transform.localScale, new Vector3( this.initScale.x + 0.3f, this.initScale.y - 0.5f, this.initScale.z + 0.3f ), 0.01f );
				yield return 0;
			}
			// Normal.
			for( t = 0; t < 0.07f; t += Time.deltaTime ) {
				this.transform.localScale = Vector3.MoveTowards( this.transform.localScale, this.initScale, 0.01f );
				yield return 0;
			}
			// Jump.
			for( t = 0f; t < 1f; t += 2f * Time.deltaTime ) {
				if( t < 0.3f ) {
					this.transform.localPosition = Vector3.Lerp( initPos, peakPosition, 3f * t );
					this.transform.localScale = Vector3.Lerp( this.initScale, targetScale, 3f * t );
				}
				else {
					this.transform.localPosition = Vector3.Lerp( peakPosition, targetPos, 2f * t - 0.3f );
					this.transform.localScale = Vector3.Lerp( targetScale, this.initScale, 2f * t - 0.3f );
				}
				yield return 0;
			}
			// Down.
			for( t = 0f; t < 0.1f; t += Time.deltaTime ) {
				this.transform.localScale = Vector3.MoveTowards( this.transform.localScale, new Vector3( this.initScale.x + 0.3f, this.initScale.y - 0.5f, this.initScale.z + 0.3f ), 0.01f );
				yield return 0;
			}
			// Normal.
			for( t = 0; t < 0.07f; t += Time.deltaTime ) {
				this.transform.localScale = Vector3.MoveTowards( this.transform.localScale, this.initScale, 0.01f );
				yield return 0;
			}
			// Position and scale are restored because the fixed 0.01 MoveTowards steps may not
			// have reached the start scale.
			this.transform.localPosition = this.initPosition;
			this.transform.localScale = this.initScale;
		}
	}
}
