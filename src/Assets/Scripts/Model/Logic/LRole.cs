/*
 * Removes a role together with the data keyed to it, and answers combo-type queries over its
 * skill-cast rows. DeleteRole looks the role up once, then uses its name and ID to find dependent
 * rows in several tables. Along the way it collects event IDs from skill emphasis and skill rows,
 * so all linked events are removed in one final batch delete. The list methods read the same
 * skill-cast init and skill-cast data that deletion clears.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 逻辑类 - 角色
    /// </summary>
    public class LRole
    {
        /// <summary>
        /// 删除角色
        /// </summary>
        public static void DeleteRole(int roleID)
        {
            // The role row is read before it is deleted because its RoleName and ID are the keys
            // for every later lookup of dependent data.
            ERole oldObj = LBase.Get<ERole>(roleID);
            LBase.Delete<ERole>(roleID);
            //删除角色关联的数据
            //删除基础属性列表
            ERoleBaseAttributeList roleBaseAttribute = LObjectIndex.GetRoleBaseAttributeByRoleName(oldObj.RoleName);
            if (roleBaseAttribute != null) { LBase.Delete<ERoleBaseAttributeList>(roleBaseAttribute.ID); }
            //删除战斗属性
            EFightRoleAttribute fightRole = LObjectIndex.GetFightRoleAttributeByTypeAndOwnerID(ModelType.Role, oldObj.ID);
            if (fightRole != null) { LBase.Delete<EFightRoleAttribute>(fightRole.ID); }
            //删除技能释放相关
            LBase.DeleteAll<ERoleSkillCastInit>(LObjectIndex.ListRoleSkillCastInitByCharName(oldObj.RoleName).Select(c => c.ID).ToList());
            LBase.DeleteAll<ERoleSkillCast>(LBase.Query<ERoleSkillCast>(c => c.RoleName == oldObj.RoleName).ToList().Select(c => c.ID).ToList());
            // Event IDs are gathered from both emphasis and skill rows and deleted together at the
            // end; duplicates across the two sources are not filtered out here.
            List<int> eventIds = new List<int>();
            List<int> skillEmphasisIds = new List<int>();
            //删除关联信物
            foreach (var se in LBase.ListAll<ESkillEmphasis>().Where(c => c.Role == oldObj.RoleName))
            {
                skillEmphasisIds.Add(se.ID);
                // AddEventIDs is a comma list; empty pieces are skipped, so a value like "12,15,"
                // yields events 12 and 15.
                foreach (string s in se.AddEventIDs.Split(','))
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        eventIds.Add(Utility.ToInt(s));
                    }
                }
            }
            LBase.DeleteAll<ESkillEmphasis>(skillEmphasisIds);
            //删除关联技能
            List<int> skillIds = new List<int>();
            foreach (var s in LBase.ListAll<ESkills>().Where(c => c.CharName == oldObj.RoleName))
            {
                skillIds.Add(s.ID);
                foreach (string i in s.EventID.Split(','))
                {
                    if (!string.IsNullOrEmpty(i))
                    {
                        eventIds.Add(Utility.ToInt(i));
                    }
                }
            }
            LBase.DeleteAll<ESkills>(skillIds);
            //删除事件
            LBase.DeleteAll(typeof(EModelEvents), eventIds);
        }

        /// <summary>
        /// 获取角色技能类型
        /// </summary>
        public static List<string> ListRoleSkillType(string roleName)
        {
            // Returns each distinct ComboType once, in order of first appearance: rows A, B, A
            // give [A, B].
            return LObjectIndex.ListRoleSkillCastInitByCharName(roleName)
                .GroupBy(c => c.ComboType).Select(c => c.Key).ToList();
        }

        /// <summary>
        /// 获取角色技能释放
        /// </summary>
        public static List<string> ListRoleSkillCastType(string roleName)
        {
            return LBase.Query<ERoleSkillCast>(c => c.RoleName == roleName)
                .GroupBy(c => c.ComboType).Select(c => c.Key).ToList();
        }


        /// <summary>
        /// 获取角色技能释放
        /// </summary>
        public static List<ERoleSkillCast> ListRoleSkillCastType(string roleName,string comboType)
        {
            // Unlike the overload above, this returns the full cast rows for one role and combo
            // type rather than the distinct combo names.
            return LBase.Query<ERoleSkillCast>(c => c.RoleName == roleName && c.ComboType == comboType).ToList();
        }

    }
}
