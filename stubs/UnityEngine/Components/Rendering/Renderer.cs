// Stand-in for UnityEngine's Renderer family (engine not available): plain state, nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>Base of the renderers: enabled flag, materials and shadow settings.</summary>
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public bool receiveShadows { get; set; } = true;

        public bool useLightProbes { get; set; } = true;

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        /// <summary>The first material; a blank one is made if the renderer has none.</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0 || m_Materials[0] == null)
                {
                    sharedMaterial = new Material((Shader)null);
                }
                return m_Materials[0];
            }
            set { sharedMaterial = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        /// <summary>A copy of the material array; assign it back to change the renderer.</summary>
        public Material[] materials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    /// <summary>Renderer of a mesh.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Renderer of a skinned mesh.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>Renderer of a sprite.</summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>Renderer of a line through points.</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= m_Positions.Length)
            {
                positionCount = index + 1;
            }
            m_Positions[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            m_Positions = (Vector3[])positions.Clone();
        }
    }

    /// <summary>Renderer of a trail behind a moving object.</summary>
    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    /// <summary>Mesh holder of an object (no mesh data in the stand-in).</summary>
    public class MeshFilter : Component
    {
    }
}
