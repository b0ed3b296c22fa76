/*
 * Turns a prop's fight-attribute row into a plain EFightRoleAttribute. ConvertToEntity builds a
 * fresh base-class instance and copies the listed attack, defence, damage add and derate, energy,
 * life, jump, movement, armour and scale values across one by one.
 */
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    public class EPropsFightAttribute : EFightRoleAttribute//战斗属性
    {
        public EFightRoleAttribute ConvertToEntity()
        {
            // The result's runtime type is EFightRoleAttribute, not EPropsFightAttribute. Only
            // properties named in this initializer carry over; any other property keeps whatever a
            // new instance starts with.
            return new EFightRoleAttribute()
            {
                Attack = this.Attack,
                CanJump2 = this.CanJump2,
                CriticalStrikeOdds = this.CriticalStrikeOdds,
                Critical = this.Critical,
                Defend = this.Defend,
                BlowDamageAdd = this.BlowDamageAdd,
                BlowDamageDerate = this.BlowDamageDerate,
                EnergyDamageAdd = this.EnergyDamageAdd,
                SwordDamageAdd = this.SwordDamageAdd,
                SwordDamageDerate = this.SwordDamageDerate,
                EnergyLimit = this.EnergyLimit,
                EnergyRevertSpeed = this.EnergyRevertSpeed,
                Jump1Height = this.Jump1Height,
                Jump2Height = this.Jump2Height,
                LifeLimit = this.LifeLimit,
                LifeRevertSpeed = this.LifeRevertSpeed,
                MoveSpeed = this.MoveSpeed,
                Penetrate = this.Penetrate,
                Sunder = this.Sunder,
                Tolerance = this.Tolerance,
                ArmorType=ArmorType,
                SATK = this.SATK,
                LifeLimitScale=LifeLimitScale,
                AttackScale=AttackScale,
                DefendScale=DefendScale,
                LifeRevertSpeedScale=LifeRevertSpeedScale,
                PenetrateScale=PenetrateScale,
                EnergyRevertSpeedScale=EnergyRevertSpeedScale,
                EnergyDamageDerate=EnergyDamageDerate,
                ChaosDamageAdd=ChaosDamageAdd,
                ChaosDamageDerate=ChaosDamageDerate,
            };
        }
    }
}
