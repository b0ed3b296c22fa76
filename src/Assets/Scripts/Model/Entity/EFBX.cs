namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// A mesh part of a character (Name = role name) that body-part effects are emitted from,
    /// with the particle scaling for it.
    /// </summary>
    public class EFBX : EBase
    {
        /// <summary>
        /// 角色名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 部位物体路径
        /// </summary>
        public string PartName { get; set; }

        /// <summary>
        /// 粒子大小缩放
        /// </summary>
        public float ParticleSizeScale { get; set; }

        /// <summary>
        /// 特效粒子缩放
        /// </summary>
        public float ParticleScale { get; set; }
    }
}
