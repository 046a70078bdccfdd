/*
 * Plays the game's sounds from one component. Music is played by swapping a clip into musicAS and
 * restarting it. Short effects are fired with PlayOneShot on the component's audio source, so
 * several can sound over each other.
 */
using UnityEngine;

namespace DownHill {
	/// <summary>
	/// Audio manager.
	/// </summary>
	public class AudioManager : Singleton<AudioManager> {

		public AudioSource musicAS;

		public AudioClip menuMusic;
		public AudioClip gameMusic;
		public AudioClip gameFail;
		public AudioClip goback;
		public AudioClip ok;
		public AudioClip getItem;
		public AudioClip jump;
		public AudioClip debuff;
		public AudioClip dead;

		public void PlayMenuMusic() {
			// Setting the clip and calling Play restarts the music from its start, even when the
			// same clip is already playing.
			this.musicAS.clip = this.menuMusic;
			this.musicAS.Play();
		}

		public void PlayGameMusic() {
			this.musicAS.clip = this.gameMusic;
			this.musicAS.Play();
		}

		public void PlayGoBack() {
			this.audio.PlayOneShot( this.goback );
		}

		public void PlayOK() {
			this.audio.PlayOneShot( this.ok );
		}

		public void PlayGameLose() {
			this.audio.PlayOneShot( this.gameFail );
		}

		public void PlayGetItem() {
			this.audio.PlayOneShot( this.getItem );
		}

		public void PlayJump() {
			this.audio.PlayOneShot( this.jump );
		}
		
		public void PlayDebuff() {
			this.audio.PlayOneShot( this.debuff );
		}
		
		public void PlayDead() {
			this.audio.PlayOneShot( this.dead );
		}
	}
}
