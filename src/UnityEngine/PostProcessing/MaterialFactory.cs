/*
 * Caches one Material per shader name for post-processing, creating it on the first Get and
 * destroying all of them on Dispose.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
   using UnityObject = UnityEngine.Object;

    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            // A missing shader throws ArgumentException and nothing is cached, so a later call
            // tries Shader.Find again.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name keeps the text after the last '/': "Hidden/Post FX/Bloom" gives "PostFX
                // - Bloom". A name with no '/' is used whole because LastIndexOf returns -1.
                // DontSave keeps the material out of saved scenes.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            var enumerator = m_Materials.GetEnumerator();
            while (enumerator.MoveNext())
                GraphicsUtils.Destroy(enumerator.Current.Value);

            // After Dispose the cache is empty, so Get builds new materials again.
            m_Materials.Clear();
        }
    }
}
