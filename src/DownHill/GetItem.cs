/*
 * A pickup that acts when an object named "Player" enters its trigger during play. It hides
 * itself, plays the pickup sound and applies its effect by itemType: 10 adds a star, 11 clears
 * poison and 12 gives a shield.
 */
using UnityEngine;

namespace DownHill {
	/// <summary>
	/// Get item.
	/// </summary>
	public class GetItem : MonoBehaviour {

		public int itemType;

		public UnityEngine.UI.TweenPos pos;

		private void Awake() {

			// If star.
			if( this.itemType == 10 ) {
				// Stars start their tween after a random delay of 0 to 1 s, so they do not move in
				// step.
				this.pos.delay = UnityEngine.Random.Range( 0f, 1f );
			}
		}

		private void OnTriggerEnter( Collider other ) {
			if( other.name != "Player" ) {
				return;
			}

			// Check is in game.
			if( !Singleton<GameCtrl>.Instance.gameState.CheckIsInGame() ) {
				return;
			}

			this.gameObject.SetActive( false );
			Singleton<AudioManager>.Instance.PlayGetItem();

			switch( this.itemType ) {
			case 10:
				GameData.UserInfo.getStar++;
				Singleton<GameCtrl>.Instance.gameUIManager.UpdateStar( GameData.UserInfo.getStar );
				break;

			case 11:
				// A poisonMove of -1, together with the white material colour and the destroyed
				// poison effect, removes the poisoned state.
				Singleton<Player>.Instance.poisonMove = -1;
				Singleton<Player>.Instance.meshMat.color = Color.white;
				Destroy( Singleton<Player>.Instance.poisonEffect );
				Singleton<EffectManager>.Instance.PlayEffect(
					"Antidote",
					this.transform.position + Vector3.up * 1.5f,
					true
				);
				break;
			case 12:
				Singleton<Player>.Instance.enableShield = true;
				// The shield is switched on with a shieldMove count of 8.
				Singleton<Player>.Instance.shieldMove = 8;
				break;
			}
		}
	}
}
