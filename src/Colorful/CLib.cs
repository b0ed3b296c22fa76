using UnityEngine;
 
namespace Colorful
{
    /// <summary>
    /// Minimum value attribute for Colorful FX.
    /// </summary>
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float Min;

        public MinAttribute(float min)
        {
            Min = min;
        }
    }

    /// <summary>
    /// Collection of various math functions, shared by most FX.
    /// </summary>
    public static class CLib
    {
        /// <summary>
        /// PI_2 is π/2 and PI2 is 2π, as float constants.
        /// </summary>
        public const float PI_2 = 1.57079637f;
        public const float PI2 = 6.28318548f;

        /// <summary>
        /// Keeps the floating-point value as fractional.
        /// </summary>
        /// <returns>The fractional value.</returns>
        /// <param name="f">The source floating-point value.</param>
        public static float Frac(float f)
        {
            // The result is always in [0, 1), also for negative input: Frac(-1.25) = -1.25 - (-2)
            // = 0.75.
            return f - Mathf.Floor(f);
        }

        /// <summary>
        /// Returns <c>true</c> if the current rendering color space is linear.
        /// </summary>
        public static bool IsLinearColorSpace()
        {
            return QualitySettings.activeColorSpace == ColorSpace.Linear;
        }

        /// <summary>
        /// Like <c>Mathf.Approximately</c>, but allows the consumer to feed in a custom range.
        /// </summary>
        /// <returns><c>true</c> if <c>source</c> and <c>about</c> are close enough.</returns>
        /// <param name="source">The source floating-point value.</param>
        /// <param name="about">The floating-point value we aim for.</param>
        /// <param name="range">The allowed range before returning <c>false</c>.</param>
        public static bool Approximately(float source, float about, float range = 0.0001f)
        {
            // The comparison is strict, so a difference equal to range returns false. With the
            // default range, 1 and 1.00005 count as equal.
            return Mathf.Abs(source - about) < range;
        }
    }
}
