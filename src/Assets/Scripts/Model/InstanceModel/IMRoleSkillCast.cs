using System;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 角色的技能释放信息
    /// </summary>
    [Serializable()]
    public class IMRoleSkillCast
    {
        /// <summary>
        /// 技能切换的条件类型（是角色状态信息：比如角色跳状态）
        /// </summary>
        public SkillCastType CastType { get; set; }

        /// <summary>
        /// This is the cache behind GetSpaceRange. None means it has not been computed yet.
        /// CastRange is a separate property and is not set from it.
        /// </summary>
        private SpaceRange _SpaceRange = SpaceRange.None;

        /// <summary>
        /// 技能释放范围
        /// </summary>
        public SpaceRange CastRange { get; set; }

        /// <summary>
        /// 技能的最终类型
        /// </summary>
        public string ComboType { get; set; }

        /// <summary>
        /// 技能的顺序
        /// </summary>
        public Int32 Index { get; set; }

        /// <summary>
        /// 技能的Command ID
        /// J固定为-1
        /// L固定为4097
        /// </summary>
        public Int32 CommandID { get; set; }

        /// <summary>
        /// 技能ID
        /// </summary>
        public Int32 SkillID { get; set; }

        /// <summary>
        /// 技能的快捷键ID
        /// </summary>
        public Int32 SkillCode { get; set; }

        /// <summary>
        /// 技能的强调效果ID，也就是技能表配置的静态数值ID
        /// </summary>
        public Int32 EmphasisID { get; set; }

        /// <summary>
        /// This is derived, not stored. It returns 0 when EmphasisID has no matching emphasis
        /// entry.
        /// </summary>
        public Int32 Level
        {
            get
            {
                var emph = LBase.Get<ESkillEmphasis>(EmphasisID);
                if (emph == null)
                    return 0;
                return emph.Level;
            }
        }

        /// <summary>
        /// 上一次使用的技能强调状态ID
        /// </summary>
        public Int32 LastEmphasisStatusID { get; set; }

        /// <summary>
        /// 当前技能CD时间
        /// </summary>
        public double CurrentCoolingTime { get; set; }


        /// <summary>
        /// 能使用的次数
        /// </summary>
        public Int32 CurrentUse { get; set; }

        /// <summary>
        /// 能使用的次数
        /// </summary>
        public Int32 CastCount { get; set; }

        /// <summary>
        /// 是否可以使用
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 是否需要连招
        /// </summary>
        public bool IsLianZhao { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        public Int32 DisplayGroup { get; set; }

        /// <summary>
        /// 是否能配置
        /// </summary>
        public bool CanConfigure { get; set; }

        /// <summary>
        /// 必须依赖的条件，如果不满足技能是不能释放的
        /// </summary>
        public CheckJumpState IsCheckJumpState { get; set; }

        /// <summary>
        /// 2.4.0店铺强化功能
        /// </summary>
        public int InherentSkillsOrder { get; set; }

        /// <summary>
        /// 判断是否是角色新解锁的技能
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// 武器名称：比如阿寒的兔首武器
        /// </summary>
        public string WeaponName { get; set; }

        /// <summary>
        /// 是否是灵动技能
        /// </summary>
        public bool IsInherentSkills { get; set; }

        /// <summary>
        /// 灵动技能使用 使用过的技能区分技能是否进入cd
        /// </summary>
        public int Tag { get; set; }

        public IMRoleSkillCast()
        {
            // New casts start enabled and do not require a combo.
            IsEnable = true;
            IsLianZhao = false;
        }

        /// <summary>
        /// 获取技能释放类型
        /// </summary>
        /// <returns></returns>
        public SpaceRange GetSpaceRange()
        {
            // The range is computed from ComboType once and then kept, so a later ComboType change
            // is not reflected. ComboType must be non-null on first call.
            if (_SpaceRange == SpaceRange.None)
            {
                //根据技能类型决定释放类型
                if (ComboType.StartsWith("Air:"))
                    _SpaceRange = SpaceRange.Air;
                else
                    _SpaceRange = SpaceRange.Ground;
            }
            return _SpaceRange;
        }

        /// <summary>
        /// 获取技能实体类
        /// </summary>
        /// <returns></returns>
        public ESkills GetSkillInfo()
        {
            return LBase.Get<ESkills>(SkillID);
        }
    }
}
