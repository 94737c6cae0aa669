// Stand-in of the Unity engine: scene loading, through the builders the host registered.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the frame's end every object not kept by DontDestroyOnLoad goes and the named scene is built.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
