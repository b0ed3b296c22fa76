// Stand-in for UnityEngine's PhysicMaterial (engine not available): plain friction and bounce values.
namespace UnityEngine
{
    /// <summary>How two materials' friction or bounce values are combined.</summary>
    public enum PhysicMaterialCombine
    {
        Average = 0,
        Multiply = 1,
        Minimum = 2,
        Maximum = 3
    }

    /// <summary>Friction and bounce of a collider's surface (the stand-in's physics ignores them).</summary>
    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }

        internal PhysicMaterial(PhysicMaterial source)
        {
            name = source.name + " (Instance)";
            dynamicFriction = source.dynamicFriction;
            staticFriction = source.staticFriction;
            bounciness = source.bounciness;
            frictionCombine = source.frictionCombine;
            bounceCombine = source.bounceCombine;
        }

        public float dynamicFriction { get; set; } = 0.6f;

        public float staticFriction { get; set; } = 0.6f;

        public float bounciness { get; set; }

        public PhysicMaterialCombine frictionCombine { get; set; }

        public PhysicMaterialCombine bounceCombine { get; set; }
    }
}
