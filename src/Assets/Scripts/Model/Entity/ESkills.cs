/*
 * Holds one skill's configuration row as plain settable properties. It covers presentation assets,
 * costs and cooldown, combo and interruption rules, pre-cast area checks, and weapon and range
 * kinds. The one computed member reads a numeric code out of the animation clip name.
 */
using Lemon;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    public class ESkills : EBase
    {
        public string Name { get; set; }

        public string Icon { get; set; }

        public string SkillKinds { get; set; }

        public string SkillInstruct { get; set; }

        public string SkillEnergyNum { get; set; }

        public string SkillDestoryNum { get; set; }

        public string Description { get; set; }

        public string VideoPath { get; set; }

        public string ClipName { get; set; }

        public string CharName { get; set; }

        public string ComboBefore { get; set; }

        public string ComboBeforeConditions { get; set; }

        public string EventID { get; set; }

        public int EnergyValue { get; set; }

        public double SkillCoolingTime { get; set; }

        public AttackDistanceType AttackDistance { get; set; }

        public SpaceRange CastingRange { get; set; }

        public bool IsCombo { get; set; }

        public bool IsBreakOther { get; set; }

        public string CanNotBreakSkills { get; set; }

        public bool IsConnectCommonEnd { get; set; }

        public WeaponType WeaponType { get; set; }

        public bool IsPreCheckArea { get; set; }

        public bool IsPreCheckKnockDownObj { get; set; }

        public bool IsPreCheckFriendlyObj { get; set; }

        public float PreCheckAreaX { get; set; }

        public float PreCheckAreaY { get; set; }

        public bool IsIgnoreMirror { get; set; }

        public bool IsCheckSilence { get; set; }

        public bool IsCanBreakUkmei { get; set; }

        public bool IsBodySkill { get; set; }
        public string BodySkillKeyDesc { get; set; }

        /// <summary>
        /// 是否背后技能(o型按钮)
        /// </summary>
        public bool IsBackSkill { get; set; }

        public bool IsQEReplisome { get; set; }

        public string CanBreakSkills { get; set; }

        public bool IsReplaceSkill { get; set; }

        public float DamageStrength { get; set; }

        public int InherentSkillOrder { get; set; }

        public int InherentSkillInitLevel { get; set; }

        public bool GroundNotInterrupted { get; set; }

        public bool IsStopLast { get; set; }

        public bool IsPowerStorage { get; set; }
        /// <summary>
        /// 是否一段撞地特效
        /// </summary>
        public bool IsTouchGroundToEnd { get; set; }

        public bool IsTouchWallToEnd { get; set; }

        /// <summary>
        /// Derives a numeric code from the part of ClipName after its last underscore. For
        /// "Attack_12" the segment passed on is "12". A name with no underscore passes the whole
        /// name, because Split always returns at least one element.
        /// </summary>
        public int GetSkillCode()
        {
            int value = 0;
            // A null ClipName throws here from Split. The starting 0 is not a guaranteed fallback:
            // as an out argument, value holds whatever Utility.TryToInt assigns, and the method's
            // return value is ignored.
            Utility.TryToInt(ClipName.Split('_').LastOrDefault(), out value);
            return value;
        }
    }
}
