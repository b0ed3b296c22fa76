public enum RenderingMode
{
    Opaque = 0, //不透明模式
    Cutout =1,  //非透明模式
    /// <summary>
    /// Implicitly 2, and Transparent 3, following Cutout's explicit 1.
    /// </summary>
    Fade,  //渐变模式
    Transparent  //透明模式
}
