using UnityEngine;

namespace FlappyBird
{
    /// <summary>
    /// The bird menu: holds the saved current bird and shows each bird slot, slot i as bird i + 1.
    /// </summary>
    public class MenuUIManager : Singleton<MenuUIManager>
    {
        public BirdItem[] birdItems;
        public int currentSelectBird;

        private void Start()
        {
            currentSelectBird = PlayerPrefsManager.FlappyBirdPrefs.LoadCurrentBird();
            for (int i = 0; i < birdItems.Length; i++)
            {
                birdItems[i].UpdateBird(i + 1);
            }
        }
    }
}
