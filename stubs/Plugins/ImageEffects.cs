// Stand-in for third-party camera image-effect scripts (plug-ins not available): settings as plain state, no rendering.
using UnityEngine;

public class GlobalFog : MonoBehaviour
{
    public float startDistance;
}

public class ImageEffect_RadialBlur : MonoBehaviour
{
    public float SampleDist;
    public float SampleStrength;
    public float CenterOffsetX;
    public float CenterOffsetY;
}

public class AmplifyOcclusionEffect : MonoBehaviour
{
}

namespace Colorful
{
    /// <summary>Base of the colour effects: a material made from the effect's shader, applied to nothing.</summary>
    public abstract class BaseEffect : MonoBehaviour
    {
        private Material m_Material;

        protected Material Material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader.Find(GetShaderName()));
                }
                return m_Material;
            }
        }

        protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
        }

        protected abstract string GetShaderName();
    }
}

namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(UnityEngine.Object obj)
        {
            if (obj != null)
            {
                UnityEngine.Object.Destroy(obj);
            }
        }
    }
}
