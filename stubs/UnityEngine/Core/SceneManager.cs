// Stand-in for UnityEngine.SceneManagement: scene loading handed over to the host (Engine.sceneLoader).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Always returns an operation, where Unity returns null for a scene it cannot load.
            var operation = new AsyncOperation();
            Engine.QueueSceneLoad(sceneName, mode, operation);
            return operation;
        }
    }
}
