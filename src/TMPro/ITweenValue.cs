/*
 * Internal contract for a tweenable value, giving its duration, a time-scale flag, a target
 * validity check and a step update that takes a float progress value.
 */
using UnityEngine;

#pragma warning disable 0618 // Disabled warning due to SetVertices being deprecated until new release with SetVertices replacement is available.



namespace TMPro
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);
        bool ignoreTimeScale { get; }
        float duration { get; }
        bool ValidTarget();
    }
}
