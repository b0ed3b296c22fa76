using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// SkillID, ChoosablePassivity and AttachPassivity hold ID lists as text; PrepositionID and
    /// MissionID hold single IDs.
    /// </summary>
    public class ESkillMastery : EBase  //技能表
    {
        /// <summary>
        ///	名称
        /// </summary>		
        public string Name { get; set; }
        /// <summary>
        /// 图标显示
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// 顶角图标显示
        /// </summary>
        public string AttachIcon { get; set; }
        /// <summary>
        /// 归类
        /// </summary>
        public string SkillKinds { get; set; }
        /// <summary>
        /// 说明
        /// </summary>
        public string SkillInstruct { get; set; }
        /// <summary>
        /// 能量消耗
        /// </summary>
        public string SkillEnergyNum { get; set; }
        /// <summary>
        /// 冷却时间
        /// </summary>
        public string SkillCoolTime { get; set; }
        /// <summary>
        /// 损毁情况
        /// </summary>
        public string SkillDestoryNum { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 操作视频
        /// </summary>
        public string Video { get; set; }
        /// <summary>
        /// 角色
        /// </summary>
        public string RoleName { get; set; }
        /// <summary>
        /// 掌握度
        /// </summary>
        public int MasteryNum { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public int Location { get; set; }
        /// <summary>
        /// 配置ID
        /// </summary>
        public int PrepositionID { get; set; }
        /// <summary>
        /// 消耗值
        /// </summary>
        public int ConsumeValue { get; set; }
        /// <summary>
        /// 如果是首次获得，触发游戏事件处理器
        /// </summary>
        public int MissionID { get; set; }
        /// <summary>
        /// 对应所有技能
        /// </summary>
        public string SkillID { get; set; }
        /// <summary>
        /// 对应指令编号
        /// </summary>
        public int CommandID { get; set; }
        /// <summary>
        /// 可选择被动
        /// </summary>
        public string ChoosablePassivity { get; set; }
        /// <summary>
        /// 必需被动
        /// </summary>
        public string AttachPassivity { get; set; }
        /// <summary>
        /// 二段跳
        /// </summary>
        public bool DoubleJump { get; set; }
        /// <summary>
        /// 技能附加角色属性
        /// </summary>
        public bool AddRoleAttribute { get; set; }
        /// <summary>
        /// 其他名称
        /// </summary>
        public string OtherName { get; set; }
        /// <summary>
        /// 其他类型
        /// </summary>
        public string OtherType { get; set; }
        /// <summary>
        /// 其他备注
        /// </summary>
        public string OtherDescription { get; set; }
    }
}
