/*
 * Static store for persistent player data kept in PlayerPrefs under CrossyRoad_ keys, plus the
 * reward and level formulas used at game over. Owned roles and owned heads are each kept as one
 * comma-joined id string, with s01 and h001 counted as owned when nothing is saved. Ids added
 * there are also appended to a separate new-gain list that the UI can query and clear. Role and
 * head lookups read the lists held by the GameManager singleton, so that object must exist when
 * they are called.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CrossyRoad
{
    public class GameData
    {
        public static int[] qualityPrice = new int[] { 0, 200, 800, 1000, 3000 };
        public static int[] qualityValue = new int[] { 0, 10, 50, 200, 1000 };
        public const int redPacketRewardScore = 100;

        /// <summary>
        /// Working total for the current session; GameCtrl.GameOver reloads it from Experience and
        /// adds the run's reward.
        /// </summary>
        public static int experience;
        public static string levelExperience;

        public static int Experience
        {
            get
            {
                return PlayerPrefs.GetInt("CrossyRoad_Experience");
            }
            set
            {
                PlayerPrefs.SetInt("CrossyRoad_Experience", value);
            }
        }

        public static string PlayerName
        {
            get
            {
                return PlayerPrefs.GetString("CrossyRoad_PlayerName");
            }
            set
            {
                PlayerPrefs.SetString("CrossyRoad_PlayerName", value);
            }
        }

        public static string CurrentRole
        {
            get
            {
                return string.IsNullOrEmpty(PlayerPrefs.GetString("CrossyRoad_Current")) ? "s01" : PlayerPrefs.GetString("CrossyRoad_Current");
            }
            set { PlayerPrefs.SetString("CrossyRoad_Current", value); }
        }

        public static string CurrentHead
        {
            get
            {
                return string.IsNullOrEmpty(PlayerPrefs.GetString("CrossyRoad_CurrentHead")) ? "h001" : PlayerPrefs.GetString("CrossyRoad_CurrentHead");
            }
            set { PlayerPrefs.SetString("CrossyRoad_CurrentHead", value); }
        }

        public static int GameCoin
        {
            get
            {
                // A missing key yields 200 coins; once any value is saved, that stored value is
                // used, even 0.
                return !PlayerPrefs.HasKey("CrossyRoad_GameCoin") ? 200 : PlayerPrefs.GetInt("CrossyRoad_GameCoin");
            }
            set { PlayerPrefs.SetInt("CrossyRoad_GameCoin", value); }
        }

        public static int BoxCount
        {
            get
            {
                return PlayerPrefs.GetInt("CrossyRoad_BoxCount");
            }
            set
            {
                // The stored value is clamped to 0..100 (redPacketRewardScore), so setting 130
                // saves 100 and setting -5 saves 0.
                PlayerPrefs.SetInt("CrossyRoad_BoxCount", Mathf.Clamp(value, 0, redPacketRewardScore));
            }
        }

        public static RoleData GetRole(string roleId) {
            return Singleton<GameManager>.Instance.roleDataList.Find(obj => obj.id == roleId);
        }

        public static int GetRoleOwnerCount()
        {
            string ownerId = PlayerPrefs.GetString("CrossyRoad_Owner");
            // An empty or missing string still splits into one element, so the count is at least
            // 1.
            string[] ids = ownerId.Split(',');
            return ids.Length;
        }

        public static bool CheckRoleIsOwner(string roleId)
        {
            string ownerId = PlayerPrefs.GetString("CrossyRoad_Owner");
            // With no saved list, only the default s01 is owned; ownership is a substring test on
            // the joined ids.
            if (string.IsNullOrEmpty(ownerId)) {
                ownerId = "s01";
            }
            return ownerId.Contains(roleId);
        }

        public static void AddRole(string roleId)
        {
            string ownerId = PlayerPrefs.GetString("CrossyRoad_Owner");
            if (string.IsNullOrEmpty(ownerId)) {
                ownerId = "s01";
            }
            if (!ownerId.Contains(roleId))
            {
                // The first addition turns the default "s01" into "s01,<id>", so the default id is
                // written into the stored string from then on.
                ownerId += "," + roleId;
                PlayerPrefs.SetString("CrossyRoad_Owner", ownerId);
                AddNewGain(roleId);
            }
        }

        public static HeadPictureData GetHead(string headId) {
            return Singleton<GameManager>.Instance.headPicDataList.Find(obj => obj.id == headId);
        }

        public static int GetHeadOwnerCount()
        {
            string ownerId = PlayerPrefs.GetString("CrossyRoad_HeadOwner");
            string[] ids = ownerId.Split(',');
            return ids.Length;
        }

        public static bool CheckHeadIsOwner(string headId)
        {
            string ownerId = PlayerPrefs.GetString("CrossyRoad_HeadOwner");
            if (string.IsNullOrEmpty(ownerId)) {
                ownerId = "h001";
            }
            return ownerId.Contains(headId);
        }

        public static void AddHead(string headId)
        {
            string ownerId = PlayerPrefs.GetString("CrossyRoad_HeadOwner");
            if (string.IsNullOrEmpty(ownerId)) {
                ownerId = "h001";
            }
            if (!ownerId.Contains(headId))
            {
                ownerId += "," + headId;
                PlayerPrefs.SetString("CrossyRoad_HeadOwner", ownerId);
                AddNewGain(headId);
            }
        }
    
        /// <summary>
        /// Nicknames that RandomNickname skips.
        /// </summary>
        public static List<string> usedNameList = new List<string>();

        public static void AddNewGain(string id)
        {
            string newGain = PlayerPrefs.GetString("CrossyRoad_NewGain");
            if (string.IsNullOrEmpty(newGain)) {
                newGain = id;
            } else if (!newGain.Contains(id)) {
                newGain += "," + id;
            }

            PlayerPrefs.SetString("CrossyRoad_NewGain", newGain);
        }

        public static void RemoveNewGain(string id)
        {
            string newGain = PlayerPrefs.GetString("CrossyRoad_NewGain");

            if (!newGain.Contains(id))
                return;

            string removeId;
            // Chooses which separator goes with the id. From "a,b,c", removing b finds ",b" and
            // leaves "a,c". From "a,b", removing a finds no ",a", so "a," goes and "b" remains. A
            // lone "a" becomes empty.
            if (newGain.Contains(","))
            {
                if (!newGain.Contains("," + id))
                {
                    removeId = id + ",";
                }
                else
                {
                    removeId = "," + id;
                }
            }
            else
            {
                removeId = id;
            }

            newGain = newGain.Replace(removeId, string.Empty);
            PlayerPrefs.SetString("CrossyRoad_NewGain", newGain);
        }

        public static bool CheckIsNewGain(string id)
        {

            string newGain = PlayerPrefs.GetString("CrossyRoad_NewGain");
            return newGain.Contains(id);
        }

        public static int GetGameExperience(int distance, bool isDoubleExp)
        {
            int exp = 0;
            // Distances under 10 earn nothing. Otherwise the progress past 10 is rounded down to a
            // multiple of 5 and the sum is scaled by 10. For example, distance 23 gives 10 +
            // 13/5*5 = 20, doubled to 40 with double experience, returning 400 (200 without).
            if (distance < 10)
                return 0;
            
            exp = 10 + (distance - 10) / 5 * 5;

            if (isDoubleExp)
                exp *= 2;

            return exp * 10;
        }

        /// <summary>
        /// Cumulative experience needed for a level: 1500 per level up to 5 (7500 at level 5), then
        /// 1000 per level up to 16 (18500 at level 16), then 500 per level, so level 20 needs
        /// 20500.
        /// </summary>
        public static int GetUpgradeExperience(int level)
        {
            if (level < 6)
                return 1500 * level;
            else if (level >= 6 && level < 17)
                return 1000 * (level - 5) + GetUpgradeExperience(5);
            else 
                return 500 * (level - 16) + GetUpgradeExperience(16);
        }

        /// <summary>
        /// Inverse of GetUpgradeExperience over the same three bands: 8000 gives 5 +
        /// floor(500/1000) = 5, 18500 gives 16, and 19000 gives 16 + floor(500/500) = 17.
        /// </summary>
        public static int GetLevelByExperience(int ep)
        {
            if (ep <= GetUpgradeExperience(5))
                return Mathf.FloorToInt(ep / 1500f);
            else if (ep <= GetUpgradeExperience(16))
                return Mathf.FloorToInt((ep - GetUpgradeExperience(5)) / 1000f) + 5;
            else
                return Mathf.FloorToInt((ep - GetUpgradeExperience(16)) / 500f) + 16;
        }

        public static RoleData GetLuckyDrawRole()
        {
            // Roles with quality -1 are left out of the draw; the int overload of Random.Range
            // excludes its upper bound, so the pick is always a valid index.
            List<RoleData> list = Singleton<GameManager>.Instance.roleDataList.FindAll(obj => obj.quality != -1);
            return list[Random.Range(0, list.Count)];
        }

        public static HeadPictureData GetLuckyDrawHead()
        {
            return Singleton<GameManager>.Instance.headPicDataList[Random.Range(0, Singleton<GameManager>.Instance.headPicDataList.Count)];
        }

        static string totalName;

        public static string RandomNickname()
        {
            // The text asset is read once and cached in totalName, and each call splits it into
            // lines.
            if (string.IsNullOrEmpty(totalName))
            {
                totalName = (Resources.Load("name") as TextAsset).text;
            }
            string[] names = totalName.Split('\n');
            string nickname = names[Random.Range(0, names.Length)].Trim();
            // Draws again while the pick is in usedNameList or equals the saved player name.
            if (usedNameList.Contains(nickname) || nickname == PlayerName)
            {
                return RandomNickname();
            }
            else
            {
                return nickname;
            }
        }
    }
}
