// Stand-in for the game engine's scene manager: scenes are registered by build index
// (Engine.RegisterScene) and LoadScene takes effect at the end of the frame.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.ActiveScene }; }

        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }

        internal static void RaiseLoaded(int buildIndex) { sceneLoaded?.Invoke(new Scene { buildIndex = buildIndex }, LoadSceneMode.Single); }

        internal static void ClearLoaded() { sceneLoaded = null; }
    }
}
