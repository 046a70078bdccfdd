/*
 * Sound-effect player kept as a singleton. Each Play method plays its clip once through audio with
 * PlayOneShot, so a new effect overlaps one still sounding instead of cutting it off.
 */
using UnityEngine;

namespace FlappyBird
{
    public class AudioManager : Singleton<AudioManager>
    {
        public AudioClip goback;
        public AudioClip ok;
        public AudioClip jump;
        public AudioClip hit;
        public AudioClip celebration;
        public void PlayGoBack()
        {
            audio.PlayOneShot(goback);
        }
        public void PlayOK()
        {
            audio.PlayOneShot(ok);
        }
        public void PlayJump()
        {
            audio.PlayOneShot(jump);
        }
        public void PlayHit()
        {
            audio.PlayOneShot(hit);
        }
        public void PlayCelebration()
        {
            audio.PlayOneShot(celebration);
        }
    }
}
