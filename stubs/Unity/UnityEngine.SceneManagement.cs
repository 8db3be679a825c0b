// Stand-in for Unity's scene loading (namespace UnityEngine.SceneManagement). A scene is the host's builder of
// that name (Engine.scenes); the load finishes at the end of the frame in which allowSceneActivation is true.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation load = new AsyncOperation { sceneName = sceneName };
            Engine.loads.Add(load);
            return load;
        }
    }
}
