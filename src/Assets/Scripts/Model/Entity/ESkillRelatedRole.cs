/*
 * Table row that pairs a role name with a related name. Both are plain strings; this class does no
 * parsing or lookup on them.
 */
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    public class ESkillRelatedRole : EBase  //技能相关联角色表
    {
        /// <summary>
        /// 
        /// 角色编码
        /// 
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// 
        /// 角色关系
        /// 
        /// </summary>
        public string RelatedName { get; set; }


    }
}
