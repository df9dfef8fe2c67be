// Stand-in for the engine's UI (UnityEngine.UI, CanvasGroup, TMPro text) and the camera's motion
// blur effect: components that keep what the game sets; nothing is drawn.
using UnityEngine;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center
    }

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public TextAlignmentOptions alignment;
        public bool raycastTarget = true;
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class CameraMotionBlur : MonoBehaviour
    {
    }
}
