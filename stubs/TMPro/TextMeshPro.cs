// Stand-in for the text plug-in types (namespace TMPro) that src/TMPro lacks (not available): text and colour as plain state.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
    }

    /// <summary>World-space text component.</summary>
    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }
}
