using System;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 所有的武器，包括但不限制于左右手的所有的武器，以及其他部位的武器
    /// 这里目前先用来记录UZI的凶腾炮台技能冷却信息而设计的
    /// </summary>
    [Serializable()]
    public class IMRoleOtherWeapon
    {
        /// <summary>
        /// 技能道具ID
        /// </summary>
        public Int32 PropsID { get; set; }

        /// <summary>
        /// 快捷键ID
        /// </summary>
        public Int32 SkillCode { get; set; }

        /// <summary>
        /// 快捷键
        /// </summary>
        public InputCode KeyCode { get; set; }

        /// <summary>
        /// 能使用的次数
        /// </summary>
        public Int32 CastCount { get; set; }

        /// <summary>
        /// 冷却时间
        /// </summary>
        public float CurrentCastTime { get; set; }
    }
}
