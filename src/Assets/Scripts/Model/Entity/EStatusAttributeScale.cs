/*
 * Holds percentage modifiers for combat stats tied to an owner and a skill. It offers three ways
 * to combine them into fresh objects: a field-wise sum, a field-wise maximum, and scaling one set
 * by an integer count. All three read and write the same thirteen percentage fields. OwnerID,
 * SkillID, SkillCastCount, NextSkillID and EnergyConsumeDeratePerent are never carried, so every
 * result has them at their defaults (0 or null). None of the methods changes its operands, and a
 * null operand throws a NullReferenceException.
 */
namespace Assets.Scripts.Model.Entity
{
    public class EStatusAttributeScale : EBase
    {
        public int OwnerID { get; set; }

        public int SkillID { get; set; }

        public int SkillCastCount { get; set; }

        public string NextSkillID { get; set; }

        public float AttackPerent { get; set; }

        public float DefendPerent { get; set; }

        public float TolerancePerent { get; set; }

        public float SunderPerent { get; set; }

        public float CriticalPerent { get; set; }

        public float CriticalStrikePerent { get; set; }

        public float PenetratePerent { get; set; }

        /// <summary>  
        /// 剑氢伤害加成倍率       
        /// </summary>   
        public float SwordDamageAddPerent { get; set; }
        /// <summary>
        /// 棒氢伤害加成倍率
        /// </summary>   
        public float BlowDamageAddPerent { get; set; }
        /// <summary>   
        /// 能氢伤害加成倍率    
        /// </summary>   
        public float EnergyDamageAddPerent { get; set; }
        /// <summary>   
        ///     棒氢伤害减成倍率       
        /// </summary>     
        public float BlowDamageDeratePerent { get; set; }
        /// <summary>     
        ///     剑氢伤害减成倍率      
        /// </summary>    
        public float SwordDamageDeratePerent { get; set; }
        /// <summary>       
        ///     能氢伤害减成倍率     
        /// </summary>   
        public float EnergyDamageDeratePerent { get; set; }

        /// <summary>
        /// The sum, maximum and scaling below do not touch this field, so it resets to 0 whenever a
        /// value passes through them.
        /// </summary>
        public float EnergyConsumeDeratePerent { get; set; }

        /// <summary>
        /// Adds the two sets field by field into a new object. For AttackPerent 0.1 and 0.25 the
        /// result holds 0.35. Operand order does not matter, and repeated use folds any number of
        /// sets into one total.
        /// </summary>
        public static EStatusAttributeScale operator +(EStatusAttributeScale o1, EStatusAttributeScale o2)
        {
            return new EStatusAttributeScale
            {
                AttackPerent = o1.AttackPerent + o2.AttackPerent,
                DefendPerent = o1.DefendPerent + o2.DefendPerent,
                TolerancePerent = o1.TolerancePerent + o2.TolerancePerent,
                SunderPerent = o1.SunderPerent + o2.SunderPerent,
                CriticalPerent = o1.CriticalPerent + o2.CriticalPerent,
                CriticalStrikePerent = o1.CriticalStrikePerent + o2.CriticalStrikePerent,
                PenetratePerent = o1.PenetratePerent + o2.PenetratePerent,
                BlowDamageAddPerent = o1.BlowDamageAddPerent + o2.BlowDamageAddPerent,
                SwordDamageAddPerent = o1.SwordDamageAddPerent + o2.SwordDamageAddPerent,
                EnergyDamageAddPerent = o1.EnergyDamageAddPerent + o2.EnergyDamageAddPerent,
                BlowDamageDeratePerent = o1.BlowDamageDeratePerent + o2.BlowDamageDeratePerent,
                SwordDamageDeratePerent = o1.SwordDamageDeratePerent + o2.SwordDamageDeratePerent,
                EnergyDamageDeratePerent = o1.EnergyDamageDeratePerent + o2.EnergyDamageDeratePerent
            };
        }
        /// <summary>
        /// Picks the larger value of each field independently, so the result can mix fields from
        /// both inputs. AttackPerent 0.3 with DefendPerent 0.1, combined with AttackPerent 0.2 with
        /// DefendPerent 0.4, gives 0.3 and 0.4. On a tie, or when either side is NaN, the
        /// comparison is false and the value from o2 is taken.
        /// </summary>
        public static EStatusAttributeScale Max(EStatusAttributeScale o1, EStatusAttributeScale o2)
        {
            return new EStatusAttributeScale
            {
                AttackPerent = o1.AttackPerent > o2.AttackPerent ? o1.AttackPerent : o2.AttackPerent,
                DefendPerent = o1.DefendPerent > o2.DefendPerent ? o1.DefendPerent : o2.DefendPerent,
                TolerancePerent = o1.TolerancePerent > o2.TolerancePerent ? o1.TolerancePerent : o2.TolerancePerent,
                SunderPerent = o1.SunderPerent > o2.SunderPerent ? o1.SunderPerent : o2.SunderPerent,
                CriticalPerent = o1.CriticalPerent > o2.CriticalPerent ? o1.CriticalPerent : o2.CriticalPerent,
                CriticalStrikePerent = o1.CriticalStrikePerent > o2.CriticalStrikePerent ? o1.CriticalStrikePerent : o2.CriticalStrikePerent,
                PenetratePerent = o1.PenetratePerent > o2.PenetratePerent ? o1.PenetratePerent : o2.PenetratePerent,
                BlowDamageAddPerent = o1.BlowDamageAddPerent > o2.BlowDamageAddPerent ? o1.BlowDamageAddPerent : o2.BlowDamageAddPerent,
                SwordDamageAddPerent = o1.SwordDamageAddPerent > o2.SwordDamageAddPerent ? o1.SwordDamageAddPerent : o2.SwordDamageAddPerent,
                EnergyDamageAddPerent = o1.EnergyDamageAddPerent > o2.EnergyDamageAddPerent ? o1.EnergyDamageAddPerent : o2.EnergyDamageAddPerent,
                BlowDamageDeratePerent = o1.BlowDamageDeratePerent > o2.BlowDamageDeratePerent ? o1.BlowDamageDeratePerent : o2.BlowDamageDeratePerent,
                SwordDamageDeratePerent = o1.SwordDamageDeratePerent > o2.SwordDamageDeratePerent ? o1.SwordDamageDeratePerent : o2.SwordDamageDeratePerent,
                EnergyDamageDeratePerent = o1.EnergyDamageDeratePerent > o2.EnergyDamageDeratePerent ? o1.EnergyDamageDeratePerent : o2.EnergyDamageDeratePerent
            };
        }

        /// <summary>
        /// Multiplies every percentage by addCount and returns a new set; the receiver stays
        /// unchanged. AttackPerent 0.1 with addCount 3 yields 0.3. A count of 0 gives all zeros,
        /// and a negative count flips each sign.
        /// </summary>
        public EStatusAttributeScale Add(int addCount)
        {
            return new EStatusAttributeScale
            {
                AttackPerent = AttackPerent * addCount,
                DefendPerent = DefendPerent * addCount,
                TolerancePerent = TolerancePerent * addCount,
                SunderPerent = SunderPerent * addCount,
                CriticalPerent = CriticalPerent * addCount,
                CriticalStrikePerent = CriticalStrikePerent * addCount,
                PenetratePerent = PenetratePerent * addCount,
                BlowDamageAddPerent = BlowDamageAddPerent * addCount,
                SwordDamageAddPerent = SwordDamageAddPerent * addCount,
                EnergyDamageAddPerent = EnergyDamageAddPerent * addCount,
                BlowDamageDeratePerent = BlowDamageDeratePerent * addCount,
                SwordDamageDeratePerent = SwordDamageDeratePerent * addCount,
                EnergyDamageDeratePerent = EnergyDamageDeratePerent * addCount
            };
        }
    }
}
