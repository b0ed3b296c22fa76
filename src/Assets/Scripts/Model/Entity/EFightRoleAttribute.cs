/*
 * Combat stats are kept as plain settable fields, with three behaviours over them: adding two rows
 * field by field, copying into the runtime IMRoleAttribute, and looking up single stats by name.
 * GetAttrValue links the name-based side to the fields. ListAttrValue runs it across every
 * RandomAttributeType member, drops stats that are null, unparseable or zero, and labels the rest
 * through LPlayerStatus and LLanguageInfo. GetAttrValue formats and ListAttrValue parses with the
 * current culture, so a value written by one is read back by the other.
 */
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using System.Collections.Generic;
using System.Globalization;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Combat stats of a role, item or level row (table FightRoleAttribute), owned by Type and
    /// OwnerID. Sums with +, and converts to the runtime attribute IMRoleAttribute.
    /// </summary>
    public class EFightRoleAttribute : EBase
    {
        /// <summary>
        /// Together with OwnerID this names the owning row; the + operator sets neither, so a sum
        /// keeps their default values.
        /// </summary>
        public ModelType Type { get; set; }

        public int OwnerID { get; set; }

        public int LifeLimit { get; set; }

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

        public int SATK { get; set; }

        /// <summary>
        /// Random attribute descriptions ("name_value") of an equipment instance; not a column.
        /// </summary>
        [NotDataField]
        public List<string> attrList { get; set; }

        /// <summary>
        /// Adds every stat of both sides; CanJump2 is true if either side has it and ArmorType
        /// keeps the left side's unless that is unset. Type, OwnerID, ID and attrList are not
        /// carried over.
        /// </summary>
        public static EFightRoleAttribute operator +(EFightRoleAttribute o1, EFightRoleAttribute o2)
        {
            // Each numeric field is added on its own with no clamping or weighting, e.g. Attack 10
            // + 5 gives 15 and AttackScale 0.1 + 0.05 gives about 0.15 in float arithmetic. Both
            // operands are dereferenced, so neither may be null. The ArmorType test compares
            // GetHashCode with 0; for an int-based enum that hash is its numeric value, so a left
            // value of 0 falls through to the right one.
            return new EFightRoleAttribute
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
                Critical = o1.Critical + o2.Critical,
                CriticalStrikeOdds = o1.CriticalStrikeOdds + o2.CriticalStrikeOdds,
                Penetrate = o1.Penetrate + o2.Penetrate,
                PenetrateScale = o1.PenetrateScale + o2.PenetrateScale,
                MoveSpeed = o1.MoveSpeed + o2.MoveSpeed,
                Jump1Height = o1.Jump1Height + o2.Jump1Height,
                CanJump2 = o1.CanJump2 || o2.CanJump2,
                Jump2Height = o1.Jump2Height + o2.Jump2Height,
                SwordDamageAdd = o1.SwordDamageAdd + o2.SwordDamageAdd,
                BlowDamageAdd = o1.BlowDamageAdd + o2.BlowDamageAdd,
                EnergyDamageAdd = o1.EnergyDamageAdd + o2.EnergyDamageAdd,
                SwordDamageDerate = o1.SwordDamageDerate + o2.SwordDamageDerate,
                BlowDamageDerate = o1.BlowDamageDerate + o2.BlowDamageDerate,
                EnergyDamageDerate = o1.EnergyDamageDerate + o2.EnergyDamageDerate,
                ChaosDamageAdd = o1.ChaosDamageAdd + o2.ChaosDamageAdd,
                ChaosDamageDerate = o1.ChaosDamageDerate + o2.ChaosDamageDerate,
                ArmorType = o1.ArmorType.GetHashCode() != 0 ? o1.ArmorType : o2.ArmorType,
                SATK = o1.SATK + o2.SATK
            };
        }

        /// <summary>
        /// Copies the stats into a new runtime attribute object; attrList is shared, not copied.
        /// </summary>
        public IMRoleAttribute ConvertToStatus()
        {
            // The stat fields are value types, so the new object gets its own copies, and editing
            // them later leaves this row unchanged.
            return new IMRoleAttribute
            {
                LifeLimit = LifeLimit,
                LifeRevertSpeed = LifeRevertSpeed,
                EnergyLimit = EnergyLimit,
                EnergyRevertSpeed = EnergyRevertSpeed,
                Attack = Attack,
                Defend = Defend,
                Tolerance = Tolerance,
                Sunder = Sunder,
                CriticalStrikeOdds = CriticalStrikeOdds,
                Critical = Critical,
                Penetrate = Penetrate,
                PenetrateScale = PenetrateScale,
                MoveSpeed = MoveSpeed,
                Jump1Height = Jump1Height,
                CanJump2 = CanJump2,
                Jump2Height = Jump2Height,
                SwordDamageAdd = SwordDamageAdd,
                BlowDamageAdd = BlowDamageAdd,
                EnergyDamageAdd = EnergyDamageAdd,
                SwordDamageDerate = SwordDamageDerate,
                BlowDamageDerate = BlowDamageDerate,
                EnergyDamageDerate = EnergyDamageDerate,
                ChaosDamageAdd = ChaosDamageAdd,
                ChaosDamageDerate = ChaosDamageDerate,
                AttackScale = AttackScale,
                DefendScale = DefendScale,
                LifeLimitScale = LifeLimitScale,
                ArmorType = ArmorType,
                SATK = SATK,
                attrList = attrList
            };
        }

        /// <summary>
        /// Value of a random attribute (RandomAttributeType name) as text, or null for other
        /// names. "Penetrate" reports PenetrateScale, where random rolls store it.
        /// </summary>
        public string GetAttrValue(string type)
        {
            // A C# string switch matches exactly and by case, so "attack" finds nothing. ToString
            // without a format provider uses the current culture, e.g. an AttackScale of 0.5 may
            // print as "0.5" or "0,5".
            switch (type)
            {
                case "LifeLimitScale":
                    return LifeLimitScale.ToString();
                case "AttackScale":
                    return AttackScale.ToString();
                case "DefendScale":
                    return DefendScale.ToString();
                case "Tolerance":
                    return Tolerance.ToString();
                case "Sunder":
                    return Sunder.ToString();
                case "Critical":
                    return Critical.ToString();
                case "CriticalStrikeOdds":
                    return CriticalStrikeOdds.ToString();
                case "Penetrate":
                    return PenetrateScale.ToString();
                case "Attack":
                    return Attack.ToString();
                case "Defend":
                    return Defend.ToString();
                case "SwordDamageAdd":
                    return SwordDamageAdd.ToString();
                case "BlowDamageAdd":
                    return BlowDamageAdd.ToString();
                case "EnergyDamageAdd":
                    return EnergyDamageAdd.ToString();
                case "SwordDamageDerate":
                    return SwordDamageDerate.ToString();
                case "BlowDamageDerate":
                    return BlowDamageDerate.ToString();
                case "EnergyDamageDerate":
                    return EnergyDamageDerate.ToString();
                case "MoveSpeed":
                    return MoveSpeed.ToString();
                case "EnergyRevertSpeed":
                    return EnergyRevertSpeed.ToString();
                case "LifeLimit":
                    return LifeLimit.ToString();
                case "ChaosDamageAdd":
                    return ChaosDamageAdd.ToString();
                case "ChaosDamageDerate":
                    return ChaosDamageDerate.ToString();
                case "LifeRevertSpeed":
                    return LifeRevertSpeed.ToString();
                // A defined ArmorType prints as its member name, which is not a number, so
                // ListAttrValue skips such a value.
                case "ArmorType":
                    return ArmorType.ToString();
            }
            // Reached by any name with no case above; ListAttrValue treats this null as nothing to
            // show.
            return null;
        }

        /// <summary>
        /// One display line per non-zero random attribute, in RandomAttributeType order: the
        /// translated attribute definition (the name when none is defined), "+", the value.
        /// </summary>
        public List<string> ListAttrValue()
        {
            List<string> result = new List<string>();
            // Enum.GetValues returns members sorted by numeric value rather than by declaration
            // order, and that sets the order of the result.
            foreach (RandomAttributeType type in System.Enum.GetValues(typeof(RandomAttributeType)))
            {
                // The member name is the key GetAttrValue switches on, so a member without a
                // matching case yields null and is skipped.
                string name = type.ToString();
                string value = GetAttrValue(name);
                double number;
                // NumberStyles.Float accepts a sign, a decimal point and an exponent, so a tiny
                // float printed as "1E-05" still parses and counts as non-zero, while a value of 0
                // is dropped.
                if (string.IsNullOrEmpty(value) || !double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number) || number == 0)
                {
                    continue;
                }
                // The definition key is looked up per member name; an empty key skips the
                // translation call on the next line.
                string defind = LPlayerStatus.GetAttributeDefind(name);
                string label = string.IsNullOrEmpty(defind) ? name : LLanguageInfo.GetValue(defind);
                // With a label of "Attack" and Attack = 12 the line is "Attack+12"; the value text
                // is appended as GetAttrValue produced it, so culture-specific decimals such as
                // "0,5" appear unchanged.
                result.Add(label + "+" + value);
            }
            // When every stat is zero or unmatched, the list is empty, never null.
            return result;
        }
    }
}
