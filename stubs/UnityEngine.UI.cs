// Stand-in for Unity's UI module (UnityEngine.UI): images, texts and buttons, with no layout or drawing.
// A text's preferred width is a plain width per character.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Component
    {
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
        public float preferredWidth => (text ?? string.Empty).Length * fontSize * 0.5f;
    }

    public class Button : Component
    {
        /// <summary>The object that has the focus.</summary>
        public static GameObject selected;
        public void Select() => selected = gameObject;
    }
}
