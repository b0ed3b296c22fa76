/*
 * Builds two lazily filled static lookup tables over every ESkills record from LBase.ListAll: one
 * keyed by the owning role's ID combined with the skill code, one keyed by clip name and character
 * name. Each table is built on the first request, or again when reload is true, and the same
 * dictionary instance is returned to every caller.
 */
using Assets.Scripts.Model.Entity;
using System.Collections.Generic;

namespace Assets.Scripts.Model.Logic
{
    public class LSkills
    {
        /// <summary>
        /// 技能缓存  玩家ID加技能代码
        /// </summary>
        private static Dictionary<int, ESkills> AllSkillCache = new Dictionary<int, ESkills>();

        public static Dictionary<int, ESkills> ListAllSkill(bool reload = false)
        {
            // An empty table counts as not yet loaded, so if no record qualifies the list is
            // walked again on every call.
            if (AllSkillCache.Count == 0 | reload)
            {
                AllSkillCache.Clear();

                foreach (ESkills skill in LBase.ListAll<ESkills>())
                {
                    ERole role = LObjectIndex.GetRoleByRoleName(skill.CharName);


                    if (role == null)
                    {
                        continue;
                    }

                    // Skills whose CharName matches no role were skipped above. Role 3 with skill
                    // code 12 gives key 300012; keys stay distinct only while skill codes stay
                    // below 100000, and on a clash the first record listed wins.
                    int skillID = role.ID * 100000 + skill.GetSkillCode();

                    if (AllSkillCache.ContainsKey(skillID) == false)
                    {
                        AllSkillCache.Add(skillID, skill);
                    }
                }
            }

            return AllSkillCache;
        }
        /// <summary>
        /// 动作缓存  动画片段名加角色名
        /// </summary>
        private static Dictionary<string, ESkills> AllMotionCache = new Dictionary<string, ESkills>();

        public static Dictionary<string, ESkills> AllMotionList(bool reload = false)
        {
            if (AllMotionCache.Count == 0 | reload)
            {
                AllMotionCache.Clear();

                foreach (ESkills skill in LBase.ListAll<ESkills>())
                {

                    // Key is clip name, underscore, character name: clip Run for character Knight
                    // gives Run_Knight; the first record with a given key wins.
                    if (AllMotionCache.ContainsKey(skill.ClipName + "_" + skill.CharName) == false)
                    {
                        AllMotionCache.Add(skill.ClipName + "_" + skill.CharName, skill);
                    }
                }
            }

            return AllMotionCache;
        }
    }
    
}
