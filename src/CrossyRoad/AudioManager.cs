/*
 * Central audio player reached through its singleton instance. Background tracks are swapped on
 * the shared musicAS source and restarted. One-off effects are fired with PlayOneShot on the
 * component's own audio source, so they can overlap the music.
 */
using UnityEngine;

namespace CrossyRoad
{
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// Music source; assigning a clip and calling Play replaces whatever track was running.
        /// </summary>
        public AudioSource musicAS;
        public AudioClip menuMusic;
        public AudioClip gameMusic;
        public AudioClip gameFail;
        public AudioClip goback;
        public AudioClip ok;
        public AudioClip jump;
        public AudioClip trainComing;
        public AudioClip trainWarning;
        public AudioClip fallToWater;
        public AudioClip ufoflying;
        public AudioClip playerDead;

        public void PlayMenuMusic()
        {
            musicAS.clip = menuMusic;
            musicAS.Play();
        }

        public void PlayGameMusic()
        {
            musicAS.clip = gameMusic;
            musicAS.Play();
        }
        
        public void PlayGoBack()
        {
        }

        public void PlayOK()
        {
        }

        public void PlayGameLose()
        {
        }

        public void PlayDead()
        {
            // Skips the call when no death clip is assigned in the inspector.
            if (playerDead)
                audio.PlayOneShot(playerDead);
        }

        public void PlayJump()
        {
            audio.PlayOneShot(jump);
        }

        public void PlayTrainComing()
        {
            // Played at a 0.2 volume scale, so the approaching-train sound stays quieter than the
            // other effects.
            audio.PlayOneShot(trainComing, 0.2f);
        }

        public void PlayTrainWarning()
        {
            audio.PlayOneShot(trainWarning);
        }

        public void PlayFallToWater()
        {
            audio.PlayOneShot(fallToWater);
        }

        public void PlayUFOFlying()
        {
            audio.PlayOneShot(ufoflying);
        }
    }
}
