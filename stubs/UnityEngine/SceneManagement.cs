// Stand-in for the engine's scene management: keeps the set of loaded build indexes; loading is
// done by the time the operation is returned.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public bool isLoaded;
    }

    public static class SceneManager
    {
        private static readonly HashSet<int> _loadedBuildIndexes = new HashSet<int>();

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                _loadedBuildIndexes.Clear();
            }
            _loadedBuildIndexes.Add(sceneBuildIndex);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            _loadedBuildIndexes.Remove(sceneBuildIndex);
            return new AsyncOperation();
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            Scene scene = new Scene();
            scene.isLoaded = _loadedBuildIndexes.Contains(buildIndex);
            return scene;
        }
    }
}
