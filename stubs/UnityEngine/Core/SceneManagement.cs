// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: scene loads go through Engine.SceneTable.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Like Unity, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            Engine.QueueScene(sceneName, null);
        }

        // The operation is done once the scene is built and its Awake/OnEnable have run.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.QueueScene(sceneName, op);
            return op;
        }
    }
}
