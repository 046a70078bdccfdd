// Stand-in for Unity's Android Java bridge (AndroidJavaClass): not Unity. There is no Java behind
// it: a static call only logs and returns the default value of its type, and Dispose has no handle
// to release.
namespace UnityEngine
{
    public class AndroidJavaClass : System.IDisposable
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaClass: " + className + "." + methodName + " (no Java)");
            return default(T);
        }

        public void Dispose() { }
    }
}
