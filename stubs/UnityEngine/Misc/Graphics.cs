// Stand-in for UnityEngine's Graphics (engine not available): no rendering, calls do nothing.
namespace UnityEngine
{
    /// <summary>Low-level drawing; nothing is drawn here.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }
}
