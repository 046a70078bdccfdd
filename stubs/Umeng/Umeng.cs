// Stand-in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA): not the SDK. Each call only
// logs the event; nothing is sent anywhere.
namespace Umeng
{
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            UnityEngine.Debug.Log("Umeng: start (" + channelId + ")");
        }
    }

    public class GA : Analytics
    {
    }
}
