// Stand-in for Unity's UI (UnityEngine.UI): a Text holds its text and a Button whether it can be
// clicked; the host prints them as its text screen.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
