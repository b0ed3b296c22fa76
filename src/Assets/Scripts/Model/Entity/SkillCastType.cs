/*
 * Two skill cast kinds, ranged and melee, numbered 1 and 2, so the default value 0 matches
 * neither.
 */
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    public enum SkillCastType
    {
        Far = 1, // 远程
        Near = 2, // 近战
    }
}
