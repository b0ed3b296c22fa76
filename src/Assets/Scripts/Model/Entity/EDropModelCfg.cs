namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Launch force range of the item models dropped by a drop model (ModelName).
    /// </summary>
    public class EDropModelCfg : EBase
    {
        /// <summary>
        /// 掉落模型名称
        /// </summary>
        public string ModelName { get; set; }

        public float MinXForce { get; set; }

        public float MaxXForce { get; set; }

        public float MinYForce { get; set; }

        public float MaxYForce { get; set; }
    }
}
