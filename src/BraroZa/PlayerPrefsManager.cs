/*
 * Wraps Unity PlayerPrefs reads and writes for the volume setting and for per-game data grouped in
 * nested classes, each method using one fixed key. When a key is absent, Load methods return a
 * default: 1 for volume, bird, level and role, and 0 for best scores and flags. So a fresh install
 * starts with sound on at level 1. Delete methods remove a key, so the next load returns that
 * default again.
 */
namespace BraroZa
{
    using UnityEngine;

    public class PlayerPrefsManager
    {
        /// <summary>
        /// None of these methods call PlayerPrefs.Save; Unity writes pending changes to storage
        /// when the application quits normally.
        /// </summary>
        public static void SaveVolume(int volume)
        {
            PlayerPrefs.SetInt("Volume", volume);
        }

        public static int LoadVolume()
        {
            return PlayerPrefs.GetInt("Volume", 1);
        }

        public class FlappyBirdPrefs
        {
            public static void SaveBestScore(int score)
            {
                PlayerPrefs.SetInt("FlappyBird_BestScore", score);
            }

            public static int LoadBestScore()
            {
                // With no key GetInt returns 0, so with nothing saved the best score reads as 0.
                return PlayerPrefs.GetInt("FlappyBird_BestScore");
            }

            public static void DeleteBestScore()
            {
                PlayerPrefs.DeleteKey("FlappyBird_BestScore");
            }

            public static void SaveUnlockBird(int bird)
            {
                PlayerPrefs.SetInt("FlappyBird_UnlockBird", bird);
            }

            public static int LoadUnlockBird()
            {
                // Reads 1 when nothing is saved, and again after DeleteUnlockBird.
                return PlayerPrefs.GetInt("FlappyBird_UnlockBird", 1);
            }

            public static void DeleteUnlockBird()
            {
                PlayerPrefs.DeleteKey("FlappyBird_UnlockBird");
            }

            public static void SaveCurrentBird(int bird)
            {
                PlayerPrefs.SetInt("FlappyBird_CurrentBird", bird);
            }

            public static int LoadCurrentBird()
            {
                return PlayerPrefs.GetInt("FlappyBird_CurrentBird", 1);
            }

            public static void DeleteCurrentBird()
            {
                PlayerPrefs.DeleteKey("FlappyBird_CurrentBird");
            }
        }

        public class RollingBallPrefs
        {
            public static void SaveCurrentLevel(int level)
            {
                PlayerPrefs.SetInt("RollingBall_CurrentLevel", level);
            }

            public static int LoadCurrentLevel()
            {
                return PlayerPrefs.GetInt("RollingBall_CurrentLevel", 1);
            }

            public static void DeleteCurrentLevel()
            {
                PlayerPrefs.DeleteKey("RollingBall_CurrentLevel");
            }
        }

        public class StackerPrefs
        {
            public static void SaveCurrentLevel(int level)
            {
                PlayerPrefs.SetInt("Stacker_CurrentLevel", level);
            }

            public static int LoadCurrentLevel()
            {
                return PlayerPrefs.GetInt("Stacker_CurrentLevel", 1);
            }

            public static void DeleteCurrentLevel()
            {
                PlayerPrefs.DeleteKey("Stacker_CurrentLevel");
            }

            /// <summary>
            /// This method writes 1, so LoadGuideRandomMode reads 0 before the first call and 1
            /// after, unless another writer stores a different value.
            /// </summary>
            public static void SaveGuideRandomMode()
            {
                PlayerPrefs.SetInt("Stacker_GuideRandomMode", 1);
            }

            public static int LoadGuideRandomMode()
            {
                // Gives the same 0 that GetInt returns for a missing key.
                if (!PlayerPrefs.HasKey("Stacker_GuideRandomMode"))
                {
                    return 0;
                }

                return PlayerPrefs.GetInt("Stacker_GuideRandomMode");
            }

            public static void DeleteGuideRandomMode()
            {
                PlayerPrefs.DeleteKey("Stacker_GuideRandomMode");
            }
        }

        public class FootballPrefs
        {
            public static void SaveCurrentRole(int role)
            {
                // Stored under the key Football_SelectedAvatar, so existing saves depend on that
                // exact string.
                PlayerPrefs.SetInt("Football_SelectedAvatar", role);
            }

            public static int LoadCurrentRole()
            {
                return PlayerPrefs.GetInt("Football_SelectedAvatar", 1);
            }
        }

        public class CrossyRoadPrefs
        {
            public static void SaveBestScore(int distance)
            {
                PlayerPrefs.SetInt("CrossyRoad_Best", distance);
            }

            public static int LoadBestScore()
            {
                return PlayerPrefs.GetInt("CrossyRoad_Best");
            }

            public static void SaveFreeStartBuy()
            {
                // Same flag pattern as the guide mode: LoadFreeStartBuy reads 0 until this runs,
                // then 1.
                PlayerPrefs.SetInt("CrossyRoad_FreeStartBuy", 1);
            }

            public static int LoadFreeStartBuy()
            {
                return PlayerPrefs.GetInt("CrossyRoad_FreeStartBuy");
            }
        }
    }
}
