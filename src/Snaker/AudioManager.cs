/*
 * Snaker's sound control, reached by other scripts through Singleton<AudioManager>.Instance, which
 * finds the scene's object on first use. Each method is one call using clips set in the inspector,
 * with no other state.
 */
using UnityEngine;

namespace Snaker
{
    /// <summary>
    /// Music runs on musicAS by swapping its clip; effects are one-shots on this object's own
    /// source, so they overlap the music.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        public AudioSource musicAS;
        public AudioClip menuMusic;
        public AudioClip gameMusic;
        public AudioClip gameFail;
        public AudioClip goback;
        public AudioClip ok;
        public AudioClip killSuccess;
        public AudioClip snowkid;

        /// <summary>
        /// Setting clip then calling Play starts the music from the beginning, even if the same
        /// clip was already playing.
        /// </summary>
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

        /// <summary>
        /// PlayOneShot leaves sounds already playing untouched, so repeated calls stack.
        /// </summary>
        public void PlayGoBack()
        {
            audio.PlayOneShot(goback);
        }

        public void PlayOK()
        {
            audio.PlayOneShot(ok);
        }

        public void PlayGameLose()
        {
            audio.PlayOneShot(gameFail);
        }

        public void PlayKillSuccess()
        {
            audio.PlayOneShot(killSuccess);
        }

        public void PlaySnowkid()
        {
            audio.PlayOneShot(snowkid);
        }
    }
}
