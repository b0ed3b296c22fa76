using System;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.Entity;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 角色的快捷键
    /// </summary>
    [Serializable()]
    public class IMRoleShortcutKey
    {
        /// <summary>
        /// 按键
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 是否被选择
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// 摆放位置，道具中数组下标代表摆放位置
        /// </summary>
        public Int32 Position { get; set; }

        /// <summary>
        /// 道具ID
        /// </summary>
        public Int32 PropsID { get; set; }

        /// <summary>
        /// 道具数量
        /// </summary>
        public Int32 Num { get; set; }
    }
}
