/*
 * Toggles master sound on or off, saves the choice as a preference, and applies it to the audio
 * listener, the button sprite and any subscribers on enable and on each click.
 */
namespace BraroZa
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class AudioButton : Singleton<AudioButton>
    {
        public Sprite onSprite;
        public Sprite offSprite;
        public Image img;

        public Action<bool> onChangeVolume;

        private void OnEnable()
        {
            SetVolume();
        }

        public void ChangeVolume()
        {
            // A saved 1 becomes 0 and a saved 0 becomes 1.
            PlayerPrefsManager.SaveVolume(1 - PlayerPrefsManager.LoadVolume());
            SetVolume();
        }

        private void SetVolume()
        {
            var volume = PlayerPrefsManager.LoadVolume();
            AudioListener.volume = volume;
            img.sprite = volume == 1 ? onSprite : offSprite;
            if (onChangeVolume != null)
            {
                onChangeVolume(volume == 1);
            }
        }
    }
}
