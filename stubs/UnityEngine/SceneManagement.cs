// Stand-in for UnityEngine.SceneManagement: scenes that the host registers by name and build index
// with the code that builds them; a load switches at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene.name, buildIndex = Engine.activeScene.buildIndex };
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            if (Engine.scenes.TryGetValue(sceneName, out SceneData scene))
            {
                Engine.pendingScene = scene;
                Engine.pendingOperation = operation;
            }
            else
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
            return operation;
        }
    }
}
