/*
 * Computes the damage one character deals to another. Damage runs a fixed pipeline in which each
 * stage multiplies the result of the last: base attack plus a secondary-weapon bonus, defense
 * reduction, critical bonus, attack-type correction and a random swing. Before that it may rewrite
 * the attacker's FightAttribute for a skill or an energy transform, and it lets Status adjust the
 * flat and scaled attack inputs. Limits come from LConfig constants and lookup rows are loaded
 * through LBase.
 */
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public class LFight
    {
        /// <summary>
        /// hp is a flat addition and hpScale a multiplier on the attacker's Attack. Example: a base
        /// attack of 100 and defense 0.2 give 80, a crit bonus of 0.5 gives 120, a type correction
        /// of 0.1 gives 132, and a swing of 0.05 gives 138.6, returned as 138.
        /// </summary>
        public static int Damage(GameObject attackerObj, GameObject defenderObj, IMRole attackerIMRole, IMRole defenderIMRole,
            int hp, float hpScale, AttackType attackType, out bool isCritical, int skillID = 0, int otherWeaponID = 0)
        {
            // A missing or destroyed object on either side yields 0 damage with no critical.
            if (!attackerObj || !defenderObj)
            {
                isCritical = false;
                return 0;
            }

            CharInstanceModel attackCtr = attackerObj.GetComponent<CharInstanceModel>();
            CharInstanceModel defenderCtr = defenderObj.GetComponent<CharInstanceModel>();

            // The skill's attributes are written into the shared IMRole here and recomputed with
            // skill 0 near the end, so they hold only for the duration of this call.
            if (skillID > 0)
            {// 通过技能计算角色攻击力属性
                attackerIMRole.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(attackerIMRole, attackCtr, skillID);
            }

            CharStatusEventTransformRes eventRes = attackCtr.GetEnergyTransformAddInfo(skillID);
            // A completed energy transform applies its attributes and scales both hp and hpScale
            // by m_HpChangePer; for example, hp 40 with a factor of 1.5 becomes 60.
            if (eventRes != null)
            {// 能量体状态变身完成
                attackerIMRole.FightAttribute = attackCtr.SetRoleTransformAttribute(attackerIMRole.FightAttribute, eventRes);
                hp = (int)(hp * eventRes.m_HpChangePer);
                hpScale *= eventRes.m_HpChangePer;
            }

            // Both calls may change hp and hpScale by reference before the base attack reads them.
            Status.GetSkillExtraDamage(attackCtr.gameObject, skillID, ref hp, ref hpScale);
            Status.InherentSkillExtraDamage(attackCtr.gameObject, skillID, ref hp, ref hpScale);

            // 角色基础伤害
            float roleAttack = GetRoleAttack(attackerIMRole, defenderIMRole, hp, hpScale, attackType, skillID) + GetOtherWeaponAttack(otherWeaponID);
            // Defense is a fraction removed from roleAttack, which already includes the weapon
            // bonus; Fear on the defender sets that fraction to 0.
            float finalRoleDefense = GetRoleDefense(attackerIMRole, defenderIMRole, hp, hpScale, attackType);
            if (defenderCtr.IsHaveCurrentStatus(StatusFuncType.Fear))
            {
                finalRoleDefense = 0f;
            }
            float fightingPower = roleAttack * (1 - finalRoleDefense);

            // 角色爆伤  计算爆击
            float crit = GetCritical(attackerIMRole, defenderIMRole);
            // This marker applies the attacker's full Critical value without the random roll.
            if (defenderCtr.IsHaveCurrentStatus(StatusFuncType.BeRevengeMarker))
            {// 四号庄园希维儿受击加权
                crit = (float)attackerIMRole.FightAttribute.Critical;
            }

            // For the current player only, each stored extra crit is spent one at a time and sets
            // the bonus to 1, which doubles damage at this stage.
            if (attackerIMRole == LPlayerStatus.GetCurrentPlayerStatus())
            {// 主角计算另加的爆击次数  目前是四号庄园武器技能破盾
                PlayerController pc = attackCtr.GetComponent<PlayerController>();
                if (pc.OtherCritNumber > 0)
                {
                    pc.OtherCritNumber--;
                    crit = 1;
                }
            }

            // isCritical follows the bonus value, so a hit with a Critical of 0 still reports
            // false.
            if (crit > 0f)
            {
                isCritical = true;
            }
            else
            {
                isCritical = false;
            }
            crit = fightingPower * (1 + crit);

            // 属性伤害修正
            float attackTypeCorrection = GetAttackTypeCorrection(attackerIMRole, defenderIMRole, attackType);
            attackTypeCorrection = crit * (1 + attackTypeCorrection);
            // The floor of 1 is applied before the random swing, so a negative swing can still
            // give a value under 1, which the int cast truncates to 0.
            attackTypeCorrection = Mathf.Max(attackTypeCorrection, 1);

            // 计算伤害浮动
            float finalDamageFloat = GetDamageFloat();
            finalDamageFloat = attackTypeCorrection * (1 + finalDamageFloat);

            if (skillID > 0)
            {// 恢复角色攻击力属性
                attackerIMRole.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(attackerIMRole, attackCtr, 0);
            }

            return (int)finalDamageFloat;
        }


        // 武器攻击力属性
        public static int GetOtherWeaponAttack(int otherWeaponID)
        {
            // Returns 0 when the ID is 0, when no EProps row exists, when the current player's
            // OtherWeaponList lacks the weapon, or when no Props-type attribute row is owned by
            // it. The holder is always the current player, not the attacker passed to Damage.
            if (otherWeaponID == 0)
            {
                return 0;
            }

            EProps props = LBase.Get<EProps>(otherWeaponID);
            if (props == null)
            {
                return 0;
            }

            IMRole attacker = LPlayerStatus.GetCurrentPlayerStatus();

            var propsFightAttributemMdels = LBase.ListAll<EPropsFightAttribute>();
            {
                foreach (var otherWeapon1 in attacker.OtherWeaponList)
                {
                    if (props.ID == otherWeapon1.PropsID)
                    {
                        EFightRoleAttribute otherWeaponModel = null;
                        foreach (EPropsFightAttribute item in propsFightAttributemMdels)
                        {
                            // The first Props-type row owned by this prop supplies the weapon's
                            // base Attack.
                            if (item.OwnerID == props.ID && item.Type == ModelType.Props)
                            {
                                otherWeaponModel = item;
                                break;
                            }
                        }
                        if (otherWeaponModel != null)
                        {
                            int attackValue = otherWeaponModel.Attack;

                            IMRoleEquipmentUpgrade usedEquipmnetUpgrade = null;   // 记录该副武器升级信息
                            // Upgrades are matched on SignName rather than on ID, and the first
                            // match is used.
                            for (int i = 0; i < attacker.EquipmentUpgradeList.Count; i++)
                            {
                                if (attacker.EquipmentUpgradeList[i].PropsSignal == props.SignName)
                                {
                                    usedEquipmnetUpgrade = attacker.EquipmentUpgradeList[i];
                                    break;
                                }
                            }

                            // Example: an attack of 50 with an AttackAddition of 0.2 becomes 60,
                            // and an SATK of 10 then gives 66; each step truncates to int.
                            if (usedEquipmnetUpgrade != null)
                            {
                                attackValue = (int)(attackValue
                                    * (1 + usedEquipmnetUpgrade.AttackAddition));
                            }

                            int SATK = attacker.FightAttribute.SATK;   // 副武器属性加成	SATK	玩家当前总的【副攻】属性成长 / 最大不超过100%
                            attackValue = (int)(attackValue * (1 + SATK / 100f));
                            return attackValue;
                        }
                    }
                }
            }
            return 0;
        }
        // 基础伤害计算：
        private static float GetRoleAttack(IMRole attackerIMRole, IMRole defenderIMRole, int hp, float hpScale, AttackType attackType, int skillID)
        {
            // 基础伤害值
            var attackerObj = GameObject.Find(attackerIMRole.Name);   // 目前除了玩家  其他没有Clone 的重名角色基本上也不会调用该dll  gameObject.find会出问题
            // With no object of that name in the scene, the base attack is 0.
            if (!attackerObj)
            {
                return 0f;
            }
            CharInstanceModel attackerCharInstanceModel = attackerObj.GetComponent<CharInstanceModel>();

            var attackValue = attackerIMRole.FightAttribute.Attack;
            // 替身咲太大招的攻击力倍率
            if (attackerObj.name.Contains("_Goust") && attackerObj.GetComponent<ReplisomeObj>() != null)
            {
                // Only objects whose name contains "_Goust" and that carry a ReplisomeObj scale
                // Attack by its GetAttackPer.
                attackValue = (int)(attackValue * (attackerObj.GetComponent<ReplisomeObj>()).GetAttackPer());
            }

            // Example: an Attack of 200, an hpScale of 1.5 and an hp of 30 give 330.
            var roleAttack = attackValue * hpScale + hp;

            float attackTypeCoefficient = 1f;
            // 属性类别对应攻击系数
            var attackTypeBonus = LBase.ListAll<EAttackTypeBonus>().FirstOrDefault(c =>
            {
                // The first row matching the defender's ArmorType and this attackType sets the
                // coefficient, otherwise it stays 1; a value of 1.2 turns 330 into 396 before
                // Damage_AttackCorrection is applied.
                return c.ArmorType == defenderIMRole.FightAttribute.ArmorType &&
                       c.AttackType == attackType;
            });
            if (attackTypeBonus != null)
            {
                attackTypeCoefficient = attackTypeBonus.Value;
            }

            roleAttack = roleAttack * attackTypeCoefficient;

            return roleAttack * LConfig.Damage_AttackCorrection;
        }

        // 角色对应属性防御
        private static float GetRoleDefense(IMRole attackerIMRole, IMRole defenderIMRole, int hp, float hpScale, AttackType attackType)
        {
            ECharacter baseRole = LPlayerStatus.GetBaseInfo(attackerIMRole.RoleID);

            // Negative Defend counts as 0. Then d / (d + Damage_LevelDefendCoefficient) minus
            // PenetrateScale is raised to at least 0 and to at least Damage_MinDerateScale, and
            // capped at Damage_MaxDerateScale. With d 100, a coefficient of 100 and a penetration
            // of 0.1, the raw value is 0.4.
            float defenderDefenseFloat = Mathf.Max(defenderIMRole.FightAttribute.Defend, 0);
            float defenseValue = Mathf.Min(Mathf.Max(Mathf.Max(defenderDefenseFloat / (defenderDefenseFloat + LConfig.Damage_LevelDefendCoefficient) - (float)attackerIMRole.FightAttribute.PenetrateScale, 0), LConfig.Damage_MinDerateScale), LConfig.Damage_MaxDerateScale);  // -穿透伤害
            return defenseValue;
        }

        // 角色对应属性暴击
        private static float GetCritical(IMRole attackerIMRole, IMRole defenderIMRole)
        {
            ERoleLevel baseLevel = LPlayerStatus.GetBaseInfo(attackerIMRole.RoleID).LevelModelList.FirstOrDefault(c =>
            {
                return c.Level == attackerIMRole.Level;
            });

            // The chance is clamped to the configured range. The int overload of Random.Range
            // returns 0 to 99, and any value up to chance times 100 hits, so a chance of 0.25 hits
            // on 26 of the 100 values. A hit returns Critical as the bonus and a miss returns 0.
            float criticalStrikeOddsFloat = Mathf.Min(Mathf.Max((float)attackerIMRole.FightAttribute.CriticalStrikeOdds, LConfig.Damage_MinCriticalScale), LConfig.Damage_MaxCriticalScale);

            int strikeValue = UnityEngine.Random.Range(0, 100);
            if (strikeValue <= criticalStrikeOddsFloat * 100f)
            {
                return (float)attackerIMRole.FightAttribute.Critical;
            }
            else { return 0f; }
        }

        // 四种攻击类型的加伤/减伤的修正值--成长属性部分
        private static float GetAttackTypeCorrection(IMRole attackerIMRole, IMRole defenderIMRole, AttackType attackType)
        {
            // Subtracts the defender's derate from the attacker's damage-add for the same type;
            // Special reads the Blow fields, and any other type gives 0. An add of 0.3 and a
            // derate of 0.1 give 0.2, a factor of 1.2; a negative result lowers the damage.
            var attackerAddAttackTypeValue = 0.0;
            var defenderReduceAttackTypeValue = 0.0;

            switch (attackType)
            {
                case AttackType.Blade:  // 剑攻击
                    attackerAddAttackTypeValue = attackerIMRole.FightAttribute.SwordDamageAdd;
                    defenderReduceAttackTypeValue = defenderIMRole.FightAttribute.SwordDamageDerate;
                    break;
                case AttackType.Energy:  // 念力攻击
                    attackerAddAttackTypeValue = attackerIMRole.FightAttribute.EnergyDamageAdd;
                    defenderReduceAttackTypeValue = defenderIMRole.FightAttribute.EnergyDamageDerate;
                    break;
                case AttackType.Special: // 枪械攻击
                    attackerAddAttackTypeValue = attackerIMRole.FightAttribute.BlowDamageAdd;
                    defenderReduceAttackTypeValue = defenderIMRole.FightAttribute.BlowDamageDerate;
                    break;
                case AttackType.Chaos:  // 异常攻击
                    attackerAddAttackTypeValue = attackerIMRole.FightAttribute.ChaosDamageAdd;
                    defenderReduceAttackTypeValue = defenderIMRole.FightAttribute.ChaosDamageDerate;
                    break;
                default:
                    break;
            }
            return (float)(attackerAddAttackTypeValue - defenderReduceAttackTypeValue);
        }

        // 伤害浮动
        private static float GetDamageFloat()
        {
            // The float overload of Random.Range includes both ends, so the swing is symmetric
            // around 0.
            return UnityEngine.Random.Range(-LConfig.Damage_RandomRange, LConfig.Damage_RandomRange);
        }
    }
}
