// Stand-in for UnityEngine's TextMesh (engine not available): plain state, no text is drawn.
namespace UnityEngine
{
    /// <summary>3D text: the string, its colour and size.</summary>
    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        public Color color { get; set; } = Color.white;

        public int fontSize { get; set; }
    }
}
