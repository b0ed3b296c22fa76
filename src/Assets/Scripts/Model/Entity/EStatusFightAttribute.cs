/*
 * Describes the flat and scaled combat stat changes of a status, with two ways to combine them.
 * ConvertToEntity scales one set by a count into a role attribute object, and the + operator
 * merges two sets into a new one. Neither changes its operands, and a null operand throws.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    public class EStatusFightAttribute : EBase
    {
        /// <summary>
        /// Neither ConvertToEntity nor the + operator passes this on; their results do not reflect
        /// it.
        /// </summary>
        public ModelType Type { get; set; }

        public int OwnerID { get; set; }

        public StatusFuncType PreStatus { get; set; }

        public int LifeLimit { get; set; }

        /// <summary>
        /// The scale fields are treated like the flat ones: they are multiplied by the count in
        /// ConvertToEntity and summed in the + operator. They are never applied to their flat
        /// counterparts here.
        /// </summary>
        public float LifeLimitScale { get; set; }

        public float LifeRevertSpeed { get; set; }

        public float LifeRevertSpeedScale { get; set; }

        public int EnergyLimit { get; set; }

        public float EnergyRevertSpeed { get; set; }

        public float EnergyRevertSpeedScale { get; set; }

        public int Attack { get; set; }

        public float AttackScale { get; set; }

        public int Defend { get; set; }

        public float DefendScale { get; set; }

        public int Tolerance { get; set; }

        public int Sunder { get; set; }

        public float Critical { get; set; }

        public float CriticalStrikeOdds { get; set; }

        public int Penetrate { get; set; }

        public float PenetrateScale { get; set; }

        public float MoveSpeed { get; set; }

        public int Jump1Height { get; set; }

        public bool CanJump2 { get; set; }
        public int Jump2Height { get; set; }

        public float SwordDamageAdd { get; set; }

        public float BlowDamageAdd { get; set; }

        public float EnergyDamageAdd { get; set; }

        public float SwordDamageDerate { get; set; }

        public float BlowDamageDerate { get; set; }

        public float EnergyDamageDerate { get; set; }

        public float ChaosDamageAdd { get; set; }

        public float ChaosDamageDerate { get; set; }

        public ArmorType ArmorType { get; set; }
        /// <summary>
        /// Neither method below reads this value, so it exists only on the instance where it is
        /// set.
        /// </summary>
        public int POW { get; set; }
        public int SATK { get; set; }

        /// <summary>
        /// Builds a new role attribute in which each numeric stat is multiplied by addCount. Attack
        /// 20 with addCount 3 gives 60, and a count of 0 zeroes them. Type, OwnerID and PreStatus
        /// are not carried. Integer products wrap on overflow unless checked arithmetic is enabled.
        /// </summary>
        public EFightRoleAttribute ConvertToEntity(int addCount)
        {
            // CanJump2, ArmorType and SATK are copied, not multiplied, because a flag or a kind
            // cannot be stacked. POW has no field in the role attribute, so it is not carried.
            EFightRoleAttribute entity = new EFightRoleAttribute
            {
                Attack = Attack * addCount,
                CanJump2 = CanJump2,
                CriticalStrikeOdds = CriticalStrikeOdds * addCount,
                Critical = Critical * addCount,
                Defend = Defend * addCount,
                BlowDamageAdd = BlowDamageAdd * addCount,
                BlowDamageDerate = BlowDamageDerate * addCount,
                EnergyDamageAdd = EnergyDamageAdd * addCount,
                SwordDamageAdd = SwordDamageAdd * addCount,
                SwordDamageDerate = SwordDamageDerate * addCount,
                EnergyLimit = EnergyLimit * addCount,
                EnergyRevertSpeed = EnergyRevertSpeed * addCount,
                Jump1Height = Jump1Height * addCount,
                Jump2Height = Jump2Height * addCount,
                LifeLimit = LifeLimit * addCount,
                LifeRevertSpeed = LifeRevertSpeed * addCount,
                MoveSpeed = MoveSpeed * addCount,
                Penetrate = Penetrate * addCount,
                Sunder = Sunder * addCount,
                Tolerance = Tolerance * addCount,
                ChaosDamageAdd = ChaosDamageAdd * addCount,
                ChaosDamageDerate = ChaosDamageDerate * addCount,
                ArmorType = ArmorType,
                SATK = SATK,
                LifeLimitScale = LifeLimitScale * addCount,
                AttackScale = AttackScale * addCount,
                DefendScale = DefendScale * addCount,
                LifeRevertSpeedScale = LifeRevertSpeedScale * addCount,
                PenetrateScale = PenetrateScale * addCount,
                EnergyRevertSpeedScale = EnergyRevertSpeedScale * addCount,
                EnergyDamageDerate = EnergyDamageDerate * addCount
            };

            return entity;
        }

        /// <summary>
        /// Sums most stats, but the movement stats are not added. MoveSpeed and both jump heights
        /// take the larger side, and CanJump2 is true if either side allows it. MoveSpeed 5 with 3
        /// gives 5, not 8, while Attack 10 with 15 gives 25. ArmorType, POW, SATK, Type, OwnerID
        /// and PreStatus are not carried, so the result holds their defaults, and any ArmorType or
        /// SATK set on the operands is lost.
        /// </summary>
        public static EStatusFightAttribute operator +(EStatusFightAttribute o1, EStatusFightAttribute o2)
        {
            return new EStatusFightAttribute
            {
                LifeLimit = o1.LifeLimit + o2.LifeLimit,
                LifeLimitScale = o1.LifeLimitScale + o2.LifeLimitScale,
                LifeRevertSpeed = o1.LifeRevertSpeed + o2.LifeRevertSpeed,
                LifeRevertSpeedScale = o1.LifeRevertSpeedScale + o2.LifeRevertSpeedScale,
                EnergyLimit = o1.EnergyLimit + o2.EnergyLimit,
                EnergyRevertSpeed = o1.EnergyRevertSpeed + o2.EnergyRevertSpeed,
                EnergyRevertSpeedScale = o1.EnergyRevertSpeedScale + o2.EnergyRevertSpeedScale,
                Attack = o1.Attack + o2.Attack,
                AttackScale = o1.AttackScale + o2.AttackScale,
                Defend = o1.Defend + o2.Defend,
                DefendScale = o1.DefendScale + o2.DefendScale,
                Tolerance = o1.Tolerance + o2.Tolerance,
                Sunder = o1.Sunder + o2.Sunder,
                CriticalStrikeOdds = o1.CriticalStrikeOdds + o2.CriticalStrikeOdds,
                Critical = o1.Critical + o2.Critical,
                Penetrate = o1.Penetrate + o2.Penetrate,
                PenetrateScale = o1.PenetrateScale + o2.PenetrateScale,
                MoveSpeed = Mathf.Max(o1.MoveSpeed, o2.MoveSpeed),
                Jump1Height = Mathf.Max(o1.Jump1Height, o2.Jump1Height),
                CanJump2 = o1.CanJump2 || o2.CanJump2,
                Jump2Height = Mathf.Max(o1.Jump2Height, o2.Jump2Height),
                SwordDamageAdd = o1.SwordDamageAdd + o2.SwordDamageAdd,
                BlowDamageAdd = o1.BlowDamageAdd + o2.BlowDamageAdd,
                EnergyDamageAdd = o1.EnergyDamageAdd + o2.EnergyDamageAdd,
                SwordDamageDerate = o1.SwordDamageDerate + o2.SwordDamageDerate,
                BlowDamageDerate = o1.BlowDamageDerate + o2.BlowDamageDerate,
                EnergyDamageDerate = o1.EnergyDamageDerate + o2.EnergyDamageDerate,
                ChaosDamageAdd = o1.ChaosDamageAdd + o2.ChaosDamageAdd,
                ChaosDamageDerate = o1.ChaosDamageDerate + o2.ChaosDamageDerate
            };
        }
    }
}
