// Stands in for the Unity engine's scene loading (UnityEngine.SceneManagement). Engine scenes are not part of
// this program: every load or unload completes on the next frame with nothing in it.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string _sceneName, LoadSceneMode _mode)
        {
            Debug.Log("SceneManager: load " + _sceneName);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string _sceneName)
        {
            return new AsyncOperation();
        }
    }
}
