/*
 * Plays the game's sound through a scene singleton. Menu and game music replace the clip on
 * musicAS and restart it. The spin, ok, go-back, win and lose effects use PlayOneShot, so they
 * layer over whatever is already playing.
 */
using UnityEngine;

namespace DefendFarm {
    public class AudioManager : Singleton<AudioManager> {
        public AudioSource musicAS;
        public AudioClip menuMusic;
        public AudioClip gameMusic;
        public AudioClip gameWin;
        public AudioClip gameFail;
        public AudioClip goback;
        public AudioClip ok;
        public AudioClip spin;

        public void PlayMenuMusic() {
            musicAS.clip = menuMusic;
            musicAS.Play();
        }

        public void PlayGameMusic() {
            musicAS.clip = gameMusic;
            musicAS.Play();
        }

        public void PlayGoBack() {
            audio.PlayOneShot(goback);
        }

        public void PlaySpinAudio() {
            audio.PlayOneShot(spin);
        }

        public void PlayOK() {
            audio.PlayOneShot(ok);
        }

        public void PlayGameWin() {
            audio.PlayOneShot(gameWin);
        }

        public void PlayGameLose() {
            audio.PlayOneShot(gameFail);
        }
    }
}
