// Stand-in for UnityEngine's Light (engine not available): plain state, nothing is lit.
namespace UnityEngine
{
    /// <summary>A light: colour, intensity and shadows.</summary>
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public LightShadows shadows { get; set; }
    }
}
