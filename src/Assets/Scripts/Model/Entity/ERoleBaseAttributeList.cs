using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Movement tuning for one character, matched by RoleName.
    /// </summary>
    public class ERoleBaseAttributeList : EBase //人物属性表
    {
        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; set; }
        /// <summary>
        /// 额外反弹速度
        /// </summary>
        public float m_ExtraJumpingLimit { get; set; }
        /// <summary>
        /// 移动中间值
        /// </summary>
        public float m_MovePower { get; set; }
        /// <summary>
        /// 行动速度
        /// </summary>
        public float m_WalkPower { get; set; }
        /// <summary>
        /// 奔跑速度
        /// </summary>
        public float m_StandardRunVelocity { get; set; }
        /// <summary>
        /// 可移动速度
        /// </summary>
        public float m_MinStepVelocity { get; set; }
        /// <summary>
        /// 登顶速度
        /// </summary>
        public float m_StandardClimbVelocity { get; set; }
        /// <summary>
        /// 登顶最小速度
        /// </summary>
        public float m_MinClimbVelocity { get; set; }
        /// <summary>
        /// 跳跃高度
        /// </summary>
        public float m_FloatMovePow { get; set; }
        /// <summary>
        /// 跳跃力度
        /// </summary>
        public float m_JumpPower { get; set; }
        /// <summary>
        /// 跳跃准备时间
        /// </summary>
        public float m_JumpPrepareTime { get; set; }
        /// <summary>
        /// 登顶力度
        /// </summary>
        public float m_ClimbForce { get; set; }
        /// <summary>
        /// 绳索移动力度
        /// </summary>
        public float m_RopeMoveForce { get; set; }
        /// <summary>
        /// 脱离抓握延迟
        /// </summary>
        public float m_LeaveHoldingDelay { get; set; }
        /// <summary>
        /// 是否前进后退忽略
        /// </summary>
        public bool m_IsIngoreBackAndDown { get; set; }
        /// <summary>
        /// 死亡状态编号
        /// </summary>
        public int m_DeadStatusID { get; set; }
    }
}
