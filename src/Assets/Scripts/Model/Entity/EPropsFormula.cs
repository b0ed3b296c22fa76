using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// A recipe row; its ingredient rows in the item formula table refer to it by FormulaID.
    /// </summary>
    public class EPropsFormula : EBase//道具配方 合成
    {
        /// <summary>
        /// 道具商店编号
        /// </summary>
        public int ShopID { get; set; }
        /// <summary>
        ///     配方名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        ///     配方描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        ///     所需金额
        /// </summary>
        public int NeedGlod { get; set; }
        /// <summary>
        ///     通过该配方合成的道具编号
        /// </summary>        
        public int CompoundPropID { get;  set; }
    }
}
