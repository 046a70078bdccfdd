// Stand-in for the Unity engine's quit messages: not Unity. When the program ends, every active
// script gets OnApplicationPause(true) and then OnApplicationQuit, as on a phone being closed.
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static void ApplicationQuit()
        {
            var live = behaviours.OfType<MonoBehaviour>().Where(b => b.enableCalled && !b.destroyed).ToArray();
            foreach (var mb in live) CallMessage(mb, "OnApplicationPause", true, true);
            foreach (var mb in live) CallMessage(mb, "OnApplicationQuit");
        }
    }
}
