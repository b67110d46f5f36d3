// Stand-in for Unity's UI package (UnityEngine.UI), not the package itself: the fields that the
// game's scripts set and that the host prints.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public float fillAmount = 1;
    }

    /// <summary>The host presses only an interactable button.</summary>
    public class Button : Component
    {
        public bool interactable = true;
    }
}
