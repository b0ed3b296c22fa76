/*
 * Holds a functional item's entity ID, level and current-use count as settable properties, with no
 * logic of its own.
 */
using System;
using Lemon;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 角色功能性物品信息
    /// </summary>
    public class IMRoleFunctional
    {
        /// <summary>
        /// 功能物品信息
        /// </summary>
        public Int32 EntityID { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public Int32 Level { get; set; }

        public int CurrentUse { get; set; }
    }
}
