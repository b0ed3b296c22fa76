/*
 * Kinds of blend-mode target objects numbered from 0, with Unknown as the default.
 */
namespace BlendModes
{
    public enum ObjectType
    {
        Unknown,

        UIDefault,
        UIDefaultFont,
        SpriteDefault,
        MeshDefault,

        ParticleDefault,
    }
}
