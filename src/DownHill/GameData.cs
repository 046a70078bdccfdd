/*
 * Keeps the user data as one static instance, saved as JSON under the "DownHill" preference key.
 * Init loads it and creates a fresh one when nothing was stored.
 */
using UnityEngine;

namespace DownHill {
	/// <summary>
	/// Game data.
	/// </summary>
	public class GameData {

		public static UserInfo UserInfo;

		public static void Init() {
			LoadUserInfo();
			if (UserInfo == null) {
				UserInfo = new UserInfo();
			}
		}

		public static void SaveUserInfo() {
			string str = JsonUtility.ToJson(UserInfo);
			SGTool.saveStringDataToPrefs( "DownHill", str );
		}

		public static void LoadUserInfo() {
			string str = SGTool.getStringDataFromPrefs( "DownHill" );
			if( !string.IsNullOrEmpty( str ) ) {
				UserInfo = new UserInfo();
				UserInfo = JsonUtility.FromJson<UserInfo>(str);
			}
		}
	}
}
