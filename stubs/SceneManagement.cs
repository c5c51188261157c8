// Stand-in for the Unity engine's scene management: build scenes loaded at the end of the frame by
// Engine, scene handles that are valid while the scene is still loading. Plain own code.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;

        public int buildIndex => data?.buildIndex ?? -1;

        public bool isLoaded => data != null && data.loaded;

        public GameObject[] GetRootGameObjects() => Engine.Roots(data);
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void ClearSceneLoaded()
        {
            sceneLoaded = null;
        }

        /// <summary>Each handler is called on its own; an exception is logged and the others still run.</summary>
        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    handler(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        public static void LoadScene(string sceneName) => Engine.QueueLoad(sceneName, LoadSceneMode.Single);

        public static void LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode);

        public static void LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) =>
            Engine.QueueLoad(Engine.SceneName(sceneBuildIndex), mode);

        public static void UnloadSceneAsync(Scene scene)
        {
            if (scene.data != null) Engine.Unload(scene.data);
        }

        /// <summary>The latest scene of that name that is loading, else a loaded one.</summary>
        public static Scene GetSceneByName(string name)
        {
            for (int i = Engine.loading.Count - 1; i >= 0; i--)
            {
                if (Engine.loading[i].scene.name == name) return new Scene(Engine.loading[i].scene);
            }
            return new Scene(Engine.scenes.Find(s => s.name == name));
        }

        public static Scene GetSceneByBuildIndex(int buildIndex) => GetSceneByName(Engine.SceneName(buildIndex));
    }
}
