// Stand-in for Unity's scene management (UnityEngine.SceneManagement), not Unity itself: MenuButton
// names the namespace and calls nothing in it; the host builds the one scene (example/).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
