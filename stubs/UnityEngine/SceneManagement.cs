// Part of the Unity stand-in: UnityEngine.SceneManagement (loads happen at the start of the next frame, built by StandIn.SceneBuilder).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        public string name => m_Name ?? "";
        public bool isLoaded => !string.IsNullOrEmpty(m_Name);
        public bool IsValid() => isLoaded;
        public GameObject[] GetRootGameObjects() => System.Linq.Enumerable.ToArray(Engine.SceneRoots());
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName, null);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestScene(sceneName, null);
        /// <summary>isDone once the scene is built; never done for a scene that is not in the build.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);
        public static Scene GetActiveScene() => new Scene { m_Name = Engine.s_ActiveScene };
        public static int sceneCount => 1;
    }
}
