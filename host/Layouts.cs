// The engine's part: what the prefabs' layouts hold beyond the blank placeholders (children the code finds by name,
// values set in the editor). One static method per page or window, named after its GameObject, in partial files.
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>Calls Layouts.&lt;object name&gt;(GameObject) for each page and window under the app UI that has one.</summary>
        public static void ApplyAll(GameObject ui)
        {
            foreach (Transform t in ui.GetComponentsInChildren<Transform>(true))
            {
                MethodInfo m = typeof(Layouts).GetMethod(t.name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(GameObject) }, null);
                if (m != null)
                    m.Invoke(null, new object[] { t.gameObject });
            }
        }
    }
}
