/*
 * Applies a bleach-bypass colour look to the camera image through the "Hidden/Colorful/Bleach
 * Bypass" shader. Amount, from 0 to 1, sets how strongly the effect is blended in.
 * ExecuteInEditMode makes the effect run in the editor as well.
 */
using System;
using UnityEngine;
 
namespace Colorful
{
    [ExecuteInEditMode]
    [AddComponentMenu("Colorful FX/Color Correction/Bleach Bypass")]
    [HelpURL("http://docs.colorful-fx.example/colorful/doc/color-correction/bleach-bypass.html")]
    public class BleachBypass : BaseEffect
    {
        // Inspector fields
        [Range(0f, 1f), Tooltip("Blending factor.")]
        public float Amount = 1f;

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // When Amount is 0 or less, the image is copied straight through and the shader is
            // skipped.
            if (Amount <= 0f)
            {
                Graphics.Blit(source, destination);
                return;
            }

            // Amount is sent to the shader property _Amount on every frame before the blit.
            Material.SetFloat("_Amount", Amount);

            Graphics.Blit(source, destination, Material);
        }

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Bleach Bypass";
        }
    }
}
