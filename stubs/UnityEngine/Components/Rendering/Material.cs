// Stand-in for UnityEngine's Material and Shader (engine not available): named property bags, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader, known by name only.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

        public Shader()
        {
        }

        /// <summary>The shader of that name (every name exists in the stand-in).</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                s_Shaders[name] = shader;
            }
            return shader;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            s_Globals[name] = value;
        }
    }

    /// <summary>A material: a shader and its property values (every property exists; unset colours read white).</summary>
    public class Material : Object
    {
        private Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        /// <summary>A blank material with the standard shader.</summary>
        public Material()
        {
            shader = Shader.Find("Standard");
        }

        public Material(Shader shader)
        {
            this.shader = shader ?? Shader.Find("Standard");
        }

        public Material(Material source)
        {
            if (source == null)
            {
                shader = Shader.Find("Standard");
                return;
            }
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = -1;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public bool HasProperty(string name)
        {
            // Unity returns true only when the material's shader has a property of that name; this
            // stub returns true for any name.
            return true;
        }

        public void SetColor(string name, Color value)
        {
            m_Properties[name] = value;
        }

        public Color GetColor(string name)
        {
            object value;
            return m_Properties.TryGetValue(name, out value) && value is Color ? (Color)value : Color.white;
        }

        public void SetFloat(string name, float value)
        {
            m_Properties[name] = value;
        }

        public float GetFloat(string name)
        {
            object value;
            return m_Properties.TryGetValue(name, out value) && value is float ? (float)value : 0f;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Properties[name] = value;
        }

        public Texture GetTexture(string name)
        {
            object value;
            return m_Properties.TryGetValue(name, out value) ? value as Texture : null;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_Properties[name + "_Offset"] = value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            m_Properties[name + "_Scale"] = value;
        }
    }
}
