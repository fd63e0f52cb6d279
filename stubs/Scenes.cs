// Stand-in for UnityEngine.SceneManagement and AsyncOperation: the host's build list, scenes loaded
// and unloaded at the end of the frame, and the active scene.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public event Action<AsyncOperation> completed;

        internal void Complete() => completed?.Invoke(this);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Engine.SceneState m_State;

        public string name => m_State?.m_Name;
        public int buildIndex => m_State?.m_BuildIndex ?? -1;
        public bool isLoaded => m_State != null && m_State.m_Loaded;

        public GameObject[] GetRootGameObjects()
        {
            Engine.SceneState state = m_State;
            return Engine.s_Objects.Where(o => o.transform.parent == null && o.m_Scene == state).ToArray();
        }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.s_BuildList.Count;

        public static int sceneCount => Engine.s_Loaded.Count;

        public static Scene GetSceneAt(int index) => new Scene { m_State = Engine.s_Loaded[index] };

        public static Scene GetActiveScene() => new Scene { m_State = Engine.s_Active };

        public static Scene GetSceneByName(string name) => new Scene { m_State = Engine.s_Loaded.FirstOrDefault(s => s.m_Name == name) };

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadScene(Engine.s_BuildList.FindIndex(s => s.name == sceneName), mode);

        /// <summary>
        /// Acts at the end of the frame. Single mode unloads every scene first; the new scene
        /// becomes the active one after its objects' Awake calls, and additive loading keeps the
        /// active scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.s_BuildList.Count)
            {
                Debug.Log($"Scene {sceneBuildIndex} is not in the build list");
                return;
            }
            Engine.s_SceneOperations.Add(() => Engine.Load(sceneBuildIndex, mode == LoadSceneMode.Additive));
        }

        /// <summary>
        /// At the end of the frame: destroys the scene's objects, makes the remaining scene
        /// active, then raises the operation's completed event.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.s_SceneOperations.Add(() =>
            {
                Engine.SceneState scene = Engine.s_Loaded.FirstOrDefault(s => s.m_Name == sceneName);
                if (scene != null)
                {
                    Engine.UnloadNow(scene);
                }
                operation.Complete();
            });
            return operation;
        }
    }
}
