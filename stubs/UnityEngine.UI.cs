// Stand-in for the Unity engine's scene loading, UI components and events (UnityEngine.SceneManagement,
// UnityEngine.UI, UnityEngine.Events). Scenes are not written: loading one destroys every object that
// DontDestroyOnLoad does not keep, at the end of the frame, and sceneLoaded lets the host build the new one.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// <summary>A scene by build index is named by its index.</summary>
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex.ToString()); }

        public static void LoadScene(string sceneName) { Engine.sceneToLoad = sceneName; }

        public static void LoadSceneAsync(int sceneBuildIndex) { LoadScene(sceneBuildIndex); }

        internal static void Loaded(string sceneName)
        {
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene();
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public Color color;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Image : MonoBehaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
