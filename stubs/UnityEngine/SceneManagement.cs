// Part of the Unity stand-in: UnityEngine.SceneManagement (loads happen at the start of the next frame, built by StandIn.SceneBuilder).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName, null);
        /// <summary>isDone once the scene is built; never done for a scene that is not in the build.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }
    }
}
