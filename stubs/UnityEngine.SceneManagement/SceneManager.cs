// Stand-in for Unity's scene loading (UnityEngine.SceneManagement, Application.LoadLevel): not
// Unity. A load destroys the scene's objects (not DontDestroyOnLoad ones) at the end of the frame
// and runs the scene builder the host registered under that name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestScene(sceneName); }
    }
}

namespace UnityEngine
{
    public static partial class Application
    {
        public static string loadedLevelName { get { return Engine.ActiveScene; } }
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
    }
}
