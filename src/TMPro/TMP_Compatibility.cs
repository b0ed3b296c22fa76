/*
 * Plain value types and one interface for text handling. They cover tag spans given by start
 * index, length and hash, an element that can rebuild and that exposes a shared material, a
 * regular and italic font pair, and a page's character range with its vertical metrics. All of
 * these structs are value types, so a copy read from an array or list does not write changes back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using System.Runtime.CompilerServices;

namespace TMPro
{
    public struct TagAttribute
    {
        public int startIndex;
        public int length;
        public int hashCode;
    }

    public interface ITextElement
    {
        Material sharedMaterial { get; }
        void Rebuild(CanvasUpdate update);
        int GetInstanceID();
    }

    [Serializable]
    public struct TMP_FontWeights
    {
        public TMP_FontAsset regularTypeface;
        public TMP_FontAsset italicTypeface;
    }

    /// <summary>
    /// The character indices bound the page, and ascender, baseLine and descender give its vertical
    /// metrics.
    /// </summary>
    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }

    /// <summary>
    /// Structure used to store XML tag attributes;
    /// </summary>
    public struct XML_TagAttribute
    {
        public int nameHashCode;
        public TagType valueType;
        public int valueStartIndex;
        public int valueDecimalIndex;
        public int valueLength;
        public int valueHashCode;
    }
}
