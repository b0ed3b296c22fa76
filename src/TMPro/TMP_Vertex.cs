/*
 * Small enums used by text layout, masking and rendering, plus TMP_SpriteInfo, which has
 * sequential field layout so its three indices stay in declared order in memory. Most of the enums
 * begin at 0, so their first member is also the default value.
 */
using System.Runtime.InteropServices;
using UnityEngine;


namespace TMPro
{
    public enum CaretPosition { None = 0, Left = 1, Right = 2 }
    public enum Compute_DistanceTransform_EventTypes { Processing, Completed }
    public enum MaskingOffsetMode { Percentage, Pixel }
    public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2, }
    /// <summary>
    /// The values are 0, 1, 2 and 4, so NumericalValue, StringValue and ColorValue each occupy a
    /// separate bit.
    /// </summary>
    public enum TagType { None = 0, NumericalValue = 1, StringValue = 2, ColorValue = 4 }
    public enum TagUnits { Pixels = 0, FontUnits = 1, Percentage = 2 }
    /// <summary>
    /// The members after Overflow count upward from 1, so Ellipsis is 1 and Page is 5.
    /// </summary>
    public enum TextOverflowModes { Overflow = 0, Ellipsis, Masking, Truncate, ScrollRect, Page }
    /// <summary>
    /// Render is 0xFF, with all eight low bits set, while DontRender is zero.
    /// </summary>
    public enum TextRenderFlags { DontRender = 0x0, Render = 0xFF }
    public enum TextureMappingOptions { Character = 0, Line = 1, Paragraph = 2, MatchAspect = 3 }
    public enum VertexSortingOrder { Normal = 0, Reverse = 1, Depth = 2 }
    public enum TMP_TextElementType { Character, Sprite }


    /// <summary>
    /// Structure which contains information about the individual vertices of a textInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TMP_SpriteInfo
    {
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }
}
