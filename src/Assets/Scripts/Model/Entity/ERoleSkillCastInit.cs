/*
 * Holds one skill-cast setup row for a role: range, combo type, order index, command, skill, cast
 * type, jump state, weapon name and flags. Unlike ERoleSkillCast, it stores a single SkillID as an
 * int rather than a string of IDs. New instances start enabled, and Copy makes a
 * property-by-property duplicate.
 */
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    public class ERoleSkillCastInit : EBase //技能共鸣表
    {
        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; set; }
        /// <summary>
        /// 攻击范围
        /// </summary>
        public SpaceRange CastRange { get; set; }
        /// <summary>
        /// 执行类型
        /// </summary>
        public string ComboType { get; set; }
        /// <summary>
        /// 顺序编号
        /// </summary>
        public int IndexID { get; set; }
        /// <summary>
        /// 指令编号
        /// </summary>
        public int CommandID { get; set; }
        /// <summary>
        /// 技能共鸣 
        /// </summary>
        public int SkillID { get; set; }
        public SkillCastType CastType { get; set; }
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnable { get; set; }
        /// <summary>
        /// 是否连招
        /// </summary>
        public bool IsLianZhao { get; set; }
        /// <summary>
        /// 跳跃类型
        /// </summary>
        public CheckJumpState JumpType { get; set; }
        /// <summary>
        /// 武器名称
        /// </summary>
        public string WeaponName { get; set; }
        /// <summary>
        /// 是否归属于身体
        /// </summary>
        public bool IsInherentSkills { get; set; }

        /// <summary>
        /// IsEnable defaults to true, so a row is enabled unless it is set to false.
        /// </summary>
        public ERoleSkillCastInit()
        {
            IsEnable = true;
        }

        /// <summary>
        /// Copies all twelve properties declared in this class into a new instance. ID is not
        /// assigned, so the copy keeps whatever ID a new instance starts with.
        /// </summary>
        public ERoleSkillCastInit Copy()
        {
            return new ERoleSkillCastInit()
            {
                ComboType = ComboType,
                RoleName = RoleName,
                IndexID = IndexID,
                CastRange = CastRange,
                CastType = CastType,
                CommandID = CommandID,
                IsEnable = IsEnable,
                IsInherentSkills = IsInherentSkills,
                IsLianZhao = IsLianZhao,
                JumpType = JumpType,
                SkillID = SkillID,
                WeaponName = WeaponName,
            };
        }
    }
}
