/*
 * Three render modes numbered 0 to 2, with Grab as the default value.
 */
namespace BlendModes
{
    public enum RenderMode
    {
        Grab,
        UnifiedGrab,

        Framebuffer
    }
}
