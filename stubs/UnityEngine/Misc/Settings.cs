// Stand-in for UnityEngine's QualitySettings, RenderSettings, SystemInfo and Cursor (engine not available): plain state.
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>Graphics quality settings as plain state.</summary>
    public static class QualitySettings
    {
        private static int s_Level = (int)QualityLevel.Fantastic;

        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static ColorSpace activeColorSpace { get; set; } = ColorSpace.Linear;
        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

        public static void SetQualityLevel(int index)
        {
            SetQualityLevel(index, true);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_Level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }

    /// <summary>Scene lighting and fog settings as plain state.</summary>
    public static class RenderSettings
    {
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; } = 0f;
        public static float fogEndDistance { get; set; } = 300f;
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float ambientIntensity { get; set; } = 1f;

        /// <summary>The skybox material (a blank placeholder; the scenes' art is absent).</summary>
        public static Material skybox { get; set; }
    }

    /// <summary>Facts about the machine (fixed placeholder values).</summary>
    public static class SystemInfo
    {
        public static string graphicsDeviceName { get { return "Stand-in Graphics Device"; } }
        public static int graphicsMemorySize { get { return 4096; } }
    }

    /// <summary>Mouse cursor state.</summary>
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }
}
