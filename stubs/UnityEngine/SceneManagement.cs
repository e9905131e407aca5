// Stands in for Unity's engine: UnityEngine.SceneManagement. The game imports it and uses none of it; there is one scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
