/*
 * Returns a role's skill emphasis rows by reading every ESkillEmphasis and keeping those whose
 * Role equals the given name, so an unknown name gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 逻辑类 - 专精
    /// </summary>
    public class LSkillEmphasis
    {
        /// <summary>
        /// 获取角色的信物
        /// </summary>
        /// <param name="roleName"></param>
        /// <returns></returns>
        public static List<ESkillEmphasis> ListByRoleName(string roleName)
        {
            return LBase.ListAll<ESkillEmphasis>().Where(c => c.Role == roleName).ToList();
        }
    }
}
