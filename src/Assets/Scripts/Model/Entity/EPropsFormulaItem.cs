using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// One ingredient of a recipe; a recipe needs one such row for each distinct item it uses.
    /// </summary>
    public class EPropsFormulaItem : EBase //道具合成表
    {
        /// <summary>
        ///  道具合成描配方编号
        /// </summary>
        public int FormulaID { get; set; }
        /// <summary>
        /// 道具编号
        /// </summary>
        public int PropsID { get; set; }
        /// <summary>
        /// 合成需要道具数量
        /// </summary>
        public int NeedNum { get; set; }
    }
}
