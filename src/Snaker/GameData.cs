/*
 * Holds the game's tuning constants and wraps PlayerPrefs keys, mostly prefixed "Snaker_", in
 * static properties that supply a default when a key is missing. Owned snakers, owned head
 * pictures and newly gained items are each stored as one comma-joined id string. Adding an item
 * appends its id, sends an analytics event and marks it new until RemoveNewGain clears the mark.
 * Catalogue lookups and random draws read the lists on GameManager.Instance, so that instance must
 * exist first. It also converts between experience and level, maps a score to a 0–100 board value,
 * and formats times.
 */
namespace Snaker
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class GameData
    {

        public const string gameKey = "Snaker";

        public const int maxBodyCount = 150;
        public const int maxSpeed = 30;
        public const int minSpeed = 10;

        public const int perBodyScore = 10;
        public const int headScore = 10;
        public const int foodScore = 1;
        public const int bodyScore = 3;

        public const int timeLimit = 180;
        public const int survivalTimeLimit = 300;
        public const int scoreLimit = 800;
        public const int ballCountLimit = 5;

        public const int gameOverPrice = 250;
        public const int winGamePrice = 500;

        public const int firstRankPrice = 150;
        public const int secondRankPrice = 100;
        public const int thirdRankPrice = 50;

        public const int maxBoxCount = 100;

        public static int[] qualityPrice = { 0, 200, 800, 1000, 3000 };

        public static int[] qualityValue = { 0, 10, 50, 200, 1000 };

        public const int redPacketRewardScore = 1000; // 红包建议分数
        public const int reviveCoinPrice = 20;

        public const int propPrice = 50;

        public const float fullStrength = 10f;
        public static int experience;

        /// <summary>
        /// Cache for the text of the "name" resource, filled on the first RandomNickname call and
        /// reused afterwards.
        /// </summary>
        private static string totalName;

        /// <summary>
        /// RandomNickname keeps drawing until it gets a name that is not in this list.
        /// </summary>
        public static List<string> usedNameList = new List<string>();

        /// <summary>
        /// If this list still holds entries when the application quits, GameManager grants each one
        /// through AddSnaker.
        /// </summary>
        public static List<SnakerData> rewardSnakerList = new List<SnakerData>();

        /// <summary>
        /// The components are written on a 0–255 scale. RandomFoodColor divides the picked colour
        /// by 255 to bring it into Unity's 0–1 range.
        /// </summary>
        private static Color[] foodColor =
        {
            new Color(202, 26, 249, 255),
            new Color(255, 255, 255, 255),
            new Color(30, 247, 255, 255),
            new Color(78, 196, 32, 255),
            new Color(184, 255, 48, 255),
            new Color(255, 214, 2, 255),
            new Color(255, 94, 30, 255),
            new Color(7, 182, 139, 255),
            new Color(255, 102, 255, 255)
        };

        public static Color[] ballColor =
        {
            new Color(163, 0, 180, 255),
            new Color(103, 36, 111, 255)
        };


        /// <summary>
        /// Reads 0 until a value has been stored.
        /// </summary>
        public static int Experience
        {
            get
            {
                return PlayerPrefs.GetInt("Snaker_Experience");
            }
            set
            {
                PlayerPrefs.SetInt("Snaker_Experience", value);
            }
        }

        public static string PlayerName
        {
            get
            {
                return PlayerPrefs.GetString("Snaker_PlayerName");
            }
            set
            {
                PlayerPrefs.SetString("Snaker_PlayerName", value);
            }
        }

        /// <summary>
        /// A missing or empty value falls back to "s01", the same id the ownership checks treat as
        /// owned when nothing is stored.
        /// </summary>
        public static string CurrentSnaker
        {
            get
            {
                return !string.IsNullOrEmpty(PlayerPrefs.GetString("Snaker_Current")) ? PlayerPrefs.GetString("Snaker_Current") : "s01";
            }
            set
            {
                PlayerPrefs.SetString("Snaker_Current", value);
            }
        }

        public static string CurrentHead
        {
            get
            {
                return !string.IsNullOrEmpty(PlayerPrefs.GetString("Snaker_CurrentHead")) ? PlayerPrefs.GetString("Snaker_CurrentHead") : "h001";
            }
            set
            {
                PlayerPrefs.SetString("Snaker_CurrentHead", value);
            }
        }

        /// <summary>
        /// Only the setter clamps. For example, 120 is stored as 100 and -3 as 0.
        /// </summary>
        public static int BoxCount
        {
            get
            {
                return PlayerPrefs.GetInt("Snaker_BoxCount");
            }
            set
            {
                PlayerPrefs.SetInt("Snaker_BoxCount", Mathf.Clamp(value, 0, maxBoxCount));
            }
        }

        /// <summary>
        /// Uses HasKey rather than the value, so a stored 0 stays 0 while a fresh install starts
        /// with 200 coins.
        /// </summary>
        public static int GameCoin
        {
            get
            {
                return !PlayerPrefs.HasKey("Snaker_GameCoin") ? 200 : PlayerPrefs.GetInt("Snaker_GameCoin");
            }
            set
            {
                PlayerPrefs.SetInt("Snaker_GameCoin", value);
            }
        }

        /// <summary>
        /// Defaults to 1 when unset. The same pattern is used by DoubleExperience and
        /// UnBeatableChance below.
        /// </summary>
        public static int DoubleLength
        {
            get
            {
                return !PlayerPrefs.HasKey("Snaker_DoubleLength") ? 1 : PlayerPrefs.GetInt("Snaker_DoubleLength");
            }
            set
            {
                PlayerPrefs.SetInt("Snaker_DoubleLength", value);
            }
        }

        public static int DoubleExperience
        {
            get
            {
                return !PlayerPrefs.HasKey("Snaker_DoubleExperience") ? 1 : PlayerPrefs.GetInt("Snaker_DoubleExperience");
            }
            set
            {
                PlayerPrefs.SetInt("Snaker_DoubleExperience", value);
            }
        }

        public static int UnBeatableChance
        {
            get
            {
                return !PlayerPrefs.HasKey("Snaker_UnBeatableChance") ? 1 : PlayerPrefs.GetInt("Snaker_UnBeatableChance");
            }
            set
            {
                PlayerPrefs.SetInt("Snaker_UnBeatableChance", value);
            }
        }

        /// <summary>
        /// True only when at least one use remains and the game is not in ENDLESS mode. The two
        /// properties below follow the same rule for their own counters.
        /// </summary>
        public static bool CanDoubleLength
        {
            get
            {
                return DoubleLength > 0 && GameController.gameMode != GameController.GameMode.ENDLESS;
            }
        }

        public static bool CanDoubleExperience
        {
            get
            {
                return DoubleExperience > 0 && GameController.gameMode != GameController.GameMode.ENDLESS;
            }
        }

        public static bool CanUnbeatable
        {
            get
            {
                return UnBeatableChance > 0 && GameController.gameMode != GameController.GameMode.ENDLESS;
            }
        }

        public static int ReviveState
        {
            get
            {
                return PlayerPrefs.GetInt("Snaker_ReviveState");
            }
            set
            {
                PlayerPrefs.SetInt("Snaker_ReviveState", value);
            }
        }

        /// <summary>
        /// The key resolves to "Snaker_Strength". A missing key reads as fullStrength, so a new
        /// player starts at 10.
        /// </summary>
        public static float Strength
        {
            get
            {
                return !PlayerPrefs.HasKey(string.Format("{0}_Strength", gameKey)) ? fullStrength : PlayerPrefs.GetFloat(string.Format("{0}_Strength", gameKey));
            }
            set
            {
                PlayerPrefs.SetFloat(string.Format("{0}_Strength", gameKey), value);
            }
        }

        /// <summary>
        /// When unset, returns the current time as a string, so a caller parsing it gets "now".
        /// </summary>
        public static string EndlessTimeLimt
        {
            get
            {
                return !PlayerPrefs.HasKey(string.Format("{0}_EndlessTimeLimt", gameKey)) ? DateTime.Now.ToString() : PlayerPrefs.GetString(string.Format("{0}_EndlessTimeLimt", gameKey));
            }
            set
            {
                PlayerPrefs.SetString(string.Format("{0}_EndlessTimeLimt", gameKey), value);
            }
        }

        /// <summary>
        /// When unset, returns today's date at midnight. GameManager parses this value in
        /// CheckStrength, so a missing key counts as zero days elapsed.
        /// </summary>
        public static string LastLoginTime
        {
            get
            {
                if (PlayerPrefs.HasKey(string.Format("{0}_LastLoginTime", gameKey)))
                {
                    return PlayerPrefs.GetString(string.Format("{0}_LastLoginTime", gameKey));
                }
                else
                {
                    DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    return now.ToString();
                }
            }
            set { PlayerPrefs.SetString(string.Format("{0}_LastLoginTime", gameKey), value); }
        }


        public static string LocalUserId
        {
            get
            {
                return PlayerPrefs.GetString("Snaker_LocalUserId");
            }
            set
            {
                PlayerPrefs.SetString("Snaker_LocalUserId", value);
            }
        }

        /// <summary>
        /// Groups the input by quality from 4 down to 1, keeping input order within each group.
        /// Entries whose quality lies outside 1–4 are left out of the result.
        /// </summary>
        public static List<SnakerData> GetSortSnakerList(List<SnakerData> snakerDataList)
        {
            List<SnakerData> result = new List<SnakerData>();
            for (int i = 4; i > 0; i--)
            {
                result.AddRange(snakerDataList.FindAll(delegate (SnakerData obj) { return obj.quality == i; }));
            }
            return result;
        }

        public static SnakerData GetSnaker(string snakerId)
        {
            return GameManager.Instance.snakerDataList.Find(delegate (SnakerData obj) { return obj.id == snakerId; });
        }

        /// <summary>
        /// value falls in [0, 100). Below 1 gives quality 4 (1%), below 6 gives quality 3 (5%),
        /// below 30 gives quality 2 (24%), and anything else gives quality 1 (70%). For example,
        /// 17.3 picks a random quality-2 snaker. Each tier needs at least one snaker, or the index
        /// is out of range.
        /// </summary>
        public static SnakerData GetLuckyDrawSnaker()
        {
            float value = UnityEngine.Random.Range(0, 100f);
            if (value < 1)
            {
                List<SnakerData> snakerDataList = GameManager.Instance.snakerDataList.FindAll(delegate (SnakerData obj) { return obj.quality == 4; });
                return snakerDataList[UnityEngine.Random.Range(0, snakerDataList.Count)];
            }
            else if (value < 6)
            {
                List<SnakerData> snakerDataList = GameManager.Instance.snakerDataList.FindAll(delegate (SnakerData obj) { return obj.quality == 3; });
                return snakerDataList[UnityEngine.Random.Range(0, snakerDataList.Count)];
            }
            else if (value < 30)
            {
                List<SnakerData> snakerDataList = GameManager.Instance.snakerDataList.FindAll(delegate (SnakerData obj) { return obj.quality == 2; });
                return snakerDataList[UnityEngine.Random.Range(0, snakerDataList.Count)];
            }
            else
            {
                List<SnakerData> snakerDataList = GameManager.Instance.snakerDataList.FindAll(delegate (SnakerData obj) { return obj.quality == 1; });
                return snakerDataList[UnityEngine.Random.Range(0, snakerDataList.Count)];
            }
        }

        /// <summary>
        /// Every head picture has the same chance.
        /// </summary>
        public static HeadPictureData GetLuckyDrawHead()
        {
            return GameManager.Instance.headPicDataList[UnityEngine.Random.Range(0, GameManager.Instance.headPicDataList.Count)];
        }

        /// <summary>
        /// Counts the comma-separated entries. An empty stored string splits into one empty
        /// element, so the result is 1.
        /// </summary>
        public static int GetSnakerOwnerCount()
        {
            string owner = PlayerPrefs.GetString("Snaker_Owner");

            string[] ownerArray = owner.Split(',');

            return ownerArray.Length;
        }

        /// <summary>
        /// A substring test on the joined id string. With nothing stored, only ids contained in
        /// "s01" count as owned.
        /// </summary>
        public static bool CheckSnakerIsOwner(string snakerId)
        {
            string owner = PlayerPrefs.GetString("Snaker_Owner");
            if (string.IsNullOrEmpty(owner))
            {
                owner = "s01";
            }

            return owner.Contains(snakerId);
        }

        /// <summary>
        /// When the stored string is empty, "s01" is put in front, so the first unlock saves
        /// "s01,&lt;id&gt;".
        /// </summary>
        public static void AddSnaker(string snakerId)
        {
            string owner = PlayerPrefs.GetString("Snaker_Owner");
            if (string.IsNullOrEmpty(owner))
            {
                owner = "s01";
            }
            // The lookup, event and new mark run only on a first unlock. GetSnaker must find the
            // id, because its name is read for the event.
            if (!owner.Contains(snakerId))
            {
                owner += ("," + snakerId);
                PlayerPrefs.SetString("Snaker_Owner", owner);

                //获得蛇
                SnakerData data = GetSnaker(snakerId);

                //Umeng统计
                Umeng.Analytics.Event("UnlockSnaker", data.name);

                //加new
                AddNewGain(snakerId);
            }
        }

        public static HeadPictureData GetHead(string headId)
        {
            return GameManager.Instance.headPicDataList.Find(delegate (HeadPictureData obj) { return obj.id == headId; });
        }

        /// <summary>
        /// Same counting as GetSnakerOwnerCount, applied to the "Snaker_HeadOwner" key.
        /// </summary>
        public static int GetHeadOwnerCount()
        {
            string owner = PlayerPrefs.GetString("Snaker_HeadOwner");

            string[] ownerArray = owner.Split(',');

            return ownerArray.Length;
        }

        /// <summary>
        /// Same check as CheckSnakerIsOwner, with the default "h001".
        /// </summary>
        public static bool CheckHeadIsOwner(string headId)
        {
            string owner = PlayerPrefs.GetString("Snaker_HeadOwner");
            if (string.IsNullOrEmpty(owner))
            {
                owner = "h001";
            }

            return owner.Contains(headId);
        }

        /// <summary>
        /// Same flow as AddSnaker for head pictures: a first unlock saves "h001,&lt;id&gt;", sends
        /// "UnlockHead" and marks the id new.
        /// </summary>
        public static void AddHead(string headId)
        {
            string owner = PlayerPrefs.GetString("Snaker_HeadOwner");
            if (string.IsNullOrEmpty(owner))
            {
                owner = "h001";
            }
            if (!owner.Contains(headId))
            {
                owner += ("," + headId);
                PlayerPrefs.SetString("Snaker_HeadOwner", owner);

                //获得头像
                HeadPictureData data = GetHead(headId);

                //Umeng统计
                Umeng.Analytics.Event("UnlockHead", data.name);

                //加new
                AddNewGain(headId);
            }
        }

        /// <summary>
        /// Appends the id to the comma-joined list unless a substring match already contains it. An
        /// empty list takes the bare id.
        /// </summary>
        public static void AddNewGain(string id)
        {
            string newGain = PlayerPrefs.GetString("Snaker_NewGain");
            if (string.IsNullOrEmpty(newGain))
            {
                newGain = id;
            }
            else
            {
                if (!newGain.Contains(id))
                {
                    newGain += ("," + id);
                }
            }

            PlayerPrefs.SetString("Snaker_NewGain", newGain);
        }

        /// <summary>
        /// Chooses which text to remove so that the commas stay well formed. For "a,b,c", removing
        /// b matches ",b" and leaves "a,c". Removing a finds no ",a", so "a," is removed, leaving
        /// "b,c". A lone "a" becomes an empty string. Replace removes every occurrence of the
        /// chosen text.
        /// </summary>
        public static void RemoveNewGain(string id)
        {
            string newGain = PlayerPrefs.GetString("Snaker_NewGain");
            if (!newGain.Contains(id))
            {
                return;
            }
            string removeString;
            if (!newGain.Contains(","))
            {
                removeString = id;
            }
            else
            {
                if (!newGain.Contains("," + id))
                {
                    removeString = id + ",";
                }
                else
                {
                    removeString = "," + id;
                }
            }

            newGain = newGain.Replace(removeString, string.Empty);
            PlayerPrefs.SetString("Snaker_NewGain", newGain);
        }

        /// <summary>
        /// A substring test, like the ownership checks.
        /// </summary>
        public static bool CheckIsNewGain(string id)
        {
            string newGain = PlayerPrefs.GetString("Snaker_NewGain");

            return newGain.Contains(id);
        }

        public static SnakerData RandomSnaker()
        {
            return GameManager.Instance.snakerDataList[UnityEngine.Random.Range(0, GameManager.Instance.snakerDataList.Count)];
        }

        /// <summary>
        /// The given quality must have at least one snaker, or the index is out of range.
        /// </summary>
        public static SnakerData RandomSnaker(int quality)
        {
            List<SnakerData> snakerDataList = GameManager.Instance.snakerDataList.FindAll(delegate (SnakerData obj) { return obj.quality == quality; });
            return snakerDataList[UnityEngine.Random.Range(0, snakerDataList.Count)];
        }

        public static Color RandomFoodColor()
        {
            return foodColor[UnityEngine.Random.Range(0, foodColor.Length)] / 255;
        }

        /// <summary>
        /// The resource is read once, then split into lines. Each line is trimmed to drop a
        /// trailing '\r'. The method calls itself again whenever the drawn name is already used or
        /// equals the player's name, so it returns only after drawing a free one.
        /// </summary>
        public static string RandomNickname()
        {
            if (string.IsNullOrEmpty(totalName))
            {
                totalName = (Resources.Load("name") as TextAsset).text;
            }
            string[] nameArray = totalName.Split('\n');
            string nameString = nameArray[UnityEngine.Random.Range(0, nameArray.Length)].Trim();
            if (usedNameList.Contains(nameString) || nameString == PlayerName)
            {
                return RandomNickname();
            }
            return nameString;
        }

        /// <summary>
        /// Cumulative experience needed to reach a level: 1500 per level up to 5, 1000 per level up
        /// to 16, then 500 per level. For example, 3 gives 4500, 5 gives 7500, 8 gives 3000 + 7500
        /// = 10500, 16 gives 18500 and 20 gives 2000 + 18500 = 20500.
        /// </summary>
        public static int GetUpgradeExperience(int level)
        {
            if (level < 6)
            {
                return 1500 * level;
            }
            else if (level >= 6 && level < 17)
            {
                return 1000 * (level - 5) + GetUpgradeExperience(5);
            }
            else
            {
                return 500 * (level - 16) + GetUpgradeExperience(16);
            }
        }

        /// <summary>
        /// Inverse of GetUpgradeExperience, using the same three bands. For example, 9000 is above
        /// 7500 and at most 18500, so the level is floor(1500 / 1000) + 5 = 6. That fits, because
        /// level 6 needs 8500 and level 7 needs 9500.
        /// </summary>
        public static int GetLevelByExperience(int ep)
        {
            if (ep <= GetUpgradeExperience(5))
            {
                return Mathf.FloorToInt(ep / 1500f);
            }
            else if (ep <= GetUpgradeExperience(16))
            {
                return Mathf.FloorToInt((ep - GetUpgradeExperience(5)) / 1000f) + 5;
            }
            else
            {
                return Mathf.FloorToInt((ep - GetUpgradeExperience(16)) / 500f) + 16;
            }
        }

        /// <summary>
        /// First subtracts 50, then maps the result in bands: 5 points per unit below 100, 10 below
        /// 400, 20 below 1000, and 50 after that. For example, a score of 150 gives 30, 100 gives
        /// 10 and 1200 gives 93. Only the last band is clamped to 0–100.
        /// </summary>
        public static int HighBoard(int score)
        {
            score -= 50;
            if (score < 100)
            {
                return Mathf.FloorToInt(score / 5f);
            }
            else if (score < 400)
            {
                return Mathf.FloorToInt((score - 100) / 10f) + 30;
            }
            else if (score < 1000)
            {
                return Mathf.FloorToInt((score - 400) / 20f) + 60;
            }
            else
            {
                return Mathf.Clamp(Mathf.FloorToInt((score - 1000) / 50f) + 90, 0, 100);
            }
        }

        public static float GetStrength()
        {
            return 1000;
        }


        private static void DeleteEndlessTimeLimit()
        {
            if (PlayerPrefs.HasKey(string.Format("{0}_EndlessTimeLimt", gameKey)))
            {
                PlayerPrefs.DeleteKey(string.Format("{0}_EndlessTimeLimt", gameKey));
                Debug.Log("DeleteEndlessTimeLimit");
            }
        }

        public static String FormatTime(float TimeValue)
        {
            return FormatTime(TimeValue, false, 0);
        }

        /// <summary>
        /// Values of zero or below return "00:00:00". Minutes is TimeSpan's 0–59 component, so
        /// whole hours are not shown: 3725 seconds gives "02:05".
        /// </summary>
        public static String FormatTime(float TimeValue, bool ShowFraction, float FractionDecimals)
        {
            String Timer_String = "00:00:00";
            if (TimeValue > 0)
            {
                TimeSpan time_span = TimeSpan.FromSeconds(TimeValue);

                // Pull out fields we need from the timespan standin
                float Timer_Minutes = time_span.Minutes;
                float Timer_Seconds = time_span.Seconds;

                // The hundredths part of the seconds. For example, 65.437 gives 6543.7 % 100 =
                // 43.7, which the two-digit format rounds to 44.
                float Timer_Fraction = ((TimeValue * 100) % 100);
                if (ShowFraction)
                {
                    if (FractionDecimals == 2)
                    {
                        // Format the time to 8 digits
                        Timer_String = String.Format("{0:00}:{1:00}:{2:00}", Timer_Minutes, Timer_Seconds, Timer_Fraction);
                    }
                    else
                    {
                        // Format the time to 7 digits
                        Timer_String = String.Format("{0:00}:{1:00}:{2:0}", Timer_Minutes, Timer_Seconds, Timer_Fraction);
                    }
                }
                else
                {
                    // Format the time to 5 digits
                    Timer_String = String.Format("{0:00}:{1:00}", Timer_Minutes, Timer_Seconds);
                }
            }
            return Timer_String;
        }
    }

    /// <summary>
    /// Serializable so that entries of GameManager.snakerDataList can be edited in the Inspector.
    /// The three offsets below start at the values shown unless they are overridden there.
    /// </summary>
    [System.Serializable]
    public class SnakerData
    {
        public string id;

        public string name;

        public int quality;

        public Sprite headSprite;

        public Sprite faceSprite;

        public Sprite neckSprite;

        public Sprite body1;

        public Sprite body2;

        public bool addColor;

        public Color bodyColor1;

        public Color bodyColor2;

        public Vector2 headOffset = new Vector2(0, 28);

        public Vector2 neckOffset = new Vector2(0, -60);

        public Vector2 bodyOffset = new Vector2(0, -99);
    }

    /// <summary>
    /// One entry of GameManager.headPicDataList, looked up by id through GameData.GetHead.
    /// </summary>
    [System.Serializable]
    public class HeadPictureData
    {
        public string id;

        public string name;

        public Sprite headSprite;

        public Color outCircleColor;

        public Color insideCircleColor;
    }
}
