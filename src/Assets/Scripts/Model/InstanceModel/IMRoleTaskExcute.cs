using System;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// This class records progress for one step of a task: the step ID, the target and the count
    /// reached so far.
    /// </summary>
    [Serializable()]
    public class IMRoleTaskExcute
    {
        public string PlayerTaskID { get; set; }
        /// <summary>
        /// 步骤ID
        /// </summary>
        public int TaskTemplateStepID { get; set; }
        /// <summary>
        /// 目标值 任务脚本
        /// </summary>
        public string TargetValue { get; set; }
        /// <summary>
        /// 已经更新的次数
        /// </summary>
        public int TargetNum { get; set; }
        /// <summary>
        /// 执行开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 任务执行结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
    }
}
