using System;
using System.Collections.Generic;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 获取任务
    /// </summary>
    [Serializable()]
    public class IMRoleTask
    {
        public string ID { get; set; }
        /// <summary>
        /// 任务的模板ID
        /// </summary>
        public int TaskTemplateID { get; set; }
        /// <summary>
        /// 任务状态
        /// </summary>
        public IMRoleTaskState State { get; set; }
        /// <summary>
        /// 接受任务的时间
        /// </summary>
        public DateTime ReceiveTime { get; set; }
        /// <summary>
        /// 完成任务的时间
        /// </summary>
        public DateTime ComplateTime { get; set; }
        /// <summary>
        /// 任务执行信息
        /// </summary>
        public List<IMRoleTaskExcute> ExcuteList { get; set; }

        /// <summary>
        /// 任务的持续时间
        /// </summary>
        public double LastTime { get; set; }

        /// <summary>
        /// Keeps ExcuteList non-null for new tasks.
        /// </summary>
        public IMRoleTask()
        {
            ExcuteList = new List<IMRoleTaskExcute>();
        }
    }
}
