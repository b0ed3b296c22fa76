/*
 * Turns text-defined parameter schemas into typed values. ParametType holds the type-name strings,
 * and EParametModel stores up to twenty definitions, each written as comma-separated text in
 * Paramet1..Paramet20. GetParamet parses one definition into a OneParamet whose FieldName names
 * the matching field on another entity. GetParametValue reads that field from a given EBase and
 * passes the raw value to OneParamet.GetParametValue, which switches on the type string. List
 * types split items on '|' and the fields of an item on '*'. Most failed conversions fall back to
 * the caller's default. FightActionStep and twoParamet are plain data holders, and FightActionStep
 * is filled by the list<fightactionstep> case.
 */
using Lemon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 参数类型
    /// </summary>
    public class ParametType 
    {
        /// <summary>
        /// 整数
        /// </summary>
        public const string Int = "int";
        /// <summary>
        /// 单精度浮点
        /// </summary>
        public const string Float = "float";
        /// <summary>
        /// 双精度
        /// </summary>
        public const string Double = "double";
        /// <summary>
        /// 布尔值
        /// </summary>
        public const string Bool = "bool";
        /// <summary>
        /// 枚举
        /// </summary>
        public const string Enum = "enum";
        /// <summary>
        /// 字符串
        /// </summary>
        public const string String = "string";
        /// <summary>
        /// 三维向量
        /// </summary>
        public const string Vector3 = "vector3";

        /// <summary>
        /// 列表整数
        /// </summary>
        public const string List_Int = "list<int>";
        /// <summary>
        /// 列表字符串
        /// </summary>
        public const string List_String = "list<string>";
        /// <summary>
        /// 列表三维向量
        /// </summary>
        public const string List_Vector3 = "list<vector3>";
        /// <summary>
        /// 列表技能
        /// </summary>
        public const string List_Skill = "list<skill>";
        /// <summary>
        /// 列表键值对
        /// </summary>
        public const string List_KeyValue = "list<keyvalue>";
        /// <summary>
        /// 列表自动打开门
        /// </summary>
        public const string List_AutoOpenDoor = "list<autoopendoor>";
        /// <summary>
        /// 列表技能步骤
        /// </summary>
        public const string List_FightStep = "list<fightactionstep>";
        /// <summary>
        /// 列表怪物对象
        /// </summary>
        public const string List_MonsterObj = "list<monsterobj>";
        /// <summary>
        /// 列表纠缠的敌人
        /// </summary>
        public const string List_VectorField = "list<vectorfield>";
    }

    /// <summary>
    /// 参数模型
    /// </summary>
    public class EParametModel : EBase
    {
        /// <summary>
        /// 模型所属分组
        /// </summary>
        public string Group { set; get; }

        /// <summary>
        /// 模型名称
        /// </summary>
        public string ModelName { set; get; }

        /// <summary>
        /// 字段1
        /// </summary>
        public string Paramet1 { set; get; }

        /// <summary>
        /// 字段二
        /// </summary>
        public string Paramet2 { set; get; }

        /// <summary>
        /// 字段三
        /// </summary>
        public string Paramet3 { set; get; }

        /// <summary>
        /// 字段四
        /// </summary>
        public string Paramet4 { set; get; }

        /// <summary>
        /// 字段五
        /// </summary>
        public string Paramet5 { set; get; }

        /// <summary>
        /// 字段六
        /// </summary>
        public string Paramet6 { set; get; }

        /// <summary>
        /// 字段七
        /// </summary>
        public string Paramet7 { set; get; }

        /// <summary>
        /// 字段八
        /// </summary>
        public string Paramet8 { set; get; }

        /// <summary>
        /// 字段九
        /// </summary>
        public string Paramet9 { set; get; }

        /// <summary>
        /// 字段十
        /// </summary>
        public string Paramet10 { set; get; }


        /// <summary>
        /// 字段十一
        /// </summary>
        public string Paramet11 { set; get; }

        /// <summary>
        /// 字段十二
        /// </summary>
        public string Paramet12 { set; get; }

        /// <summary>
        /// 字段十三
        /// </summary>
        public string Paramet13 { set; get; }

        /// <summary>
        /// 字段十四
        /// </summary>
        public string Paramet14 { set; get; }

        /// <summary>
        /// 字段十五
        /// </summary>
        public string Paramet15 { set; get; }

        /// <summary>
        /// 字段16
        /// </summary>
        public string Paramet16 { set; get; }

        /// <summary>
        /// 字段十七
        /// </summary>
        public string Paramet17 { set; get; }

        /// <summary>
        /// 字段十八
        /// </summary>
        public string Paramet18 { set; get; }

        /// <summary>
        /// 字段十九
        /// </summary>
        public string Paramet19 { set; get; }

        /// <summary>
        /// 字段二十
        /// </summary>
        public string Paramet20 { set; get; }

        /// <summary>
        /// 获取参数数量
        /// </summary>
        [NotDataField]
        public int ParametCount
        {
            // Fixed at 20, one for each property from Paramet1 to Paramet20. GetParamet uses it as
            // the exclusive upper bound for a valid index.
            get { return 20; }
        }

        /// <summary>
        /// 获取参数模型
        /// </summary>
        /// <param name="index"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public OneParamet GetParamet(int index, string fieldName = "Paramet")
        {
            // Indexes are zero-based, so index 0 reads Paramet1 and index 19 reads Paramet20. Any
            // index outside 0..19 returns null instead of throwing.
            if (index < 0 || index >= ParametCount)
            {
                return null;
            }
            // The list is rebuilt on every call so it always shows the current property values.
            // Its order is what maps an index to a field.
            var definitions = new List<string>();
            definitions.Add(Paramet1);
            definitions.Add(Paramet2);
            definitions.Add(Paramet3);
            definitions.Add(Paramet4);
            definitions.Add(Paramet5);
            definitions.Add(Paramet6);
            definitions.Add(Paramet7);
            definitions.Add(Paramet8);
            definitions.Add(Paramet9);
            definitions.Add(Paramet10);
            definitions.Add(Paramet11);
            definitions.Add(Paramet12);
            definitions.Add(Paramet13);
            definitions.Add(Paramet14);
            definitions.Add(Paramet15);
            definitions.Add(Paramet16);
            definitions.Add(Paramet17);
            definitions.Add(Paramet18);
            definitions.Add(Paramet19);
            definitions.Add(Paramet20);
            // A null or empty definition means no parameter is defined in that slot.
            if (string.IsNullOrEmpty(definitions[index]))
            {
                return null;
            }
            // A definition has the form "name,type,default,description". For example, Paramet3 =
            // "Speed,float,1.5,move speed" at index 2 gives Name "Speed", Type "float",
            // DefaultValue "1.5" and Description "move speed". Anything after a fourth comma is
            // dropped, so a description that contains a comma is cut short at that comma.
            var results = definitions[index].Split(',');
            // With fewer than four parts the definition is treated as absent, the same as an empty
            // one.
            if (results.Length < 4)
            {
                return null;
            }
            // FieldName joins the prefix and the one-based slot number, so with the default prefix
            // index 0 becomes "Paramet1". SubType is not set here.
            return new OneParamet()
            {
                FieldName = fieldName + (index + 1),
                Name = results[0],
                Type = results[1],
                DefaultValue = results[2],
                Description = results[3]
            };
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="index"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public object GetParametValue(EBase obj, int index, object def)
        {
            // Calls GetParamet with the default "Paramet" prefix, so the field name passed to
            // obj.GetValue is always one of Paramet1..Paramet20.
            var paramet = GetParamet(index);
            if (paramet == null)
            {
                // An out-of-range index, an empty definition and a malformed definition all return
                // the caller's def unchanged.
                return def;
            }
            // The raw field value is converted using the type written in the definition. Only def
            // serves as the fallback; the definition's DefaultValue string is not used on this
            // path.
            return OneParamet.GetParametValue(obj.GetValue(paramet.FieldName), paramet.Type, def);
        }

        /// <summary>
        /// 获取真实参数数量
        /// </summary>
        /// <returns></returns>
        public int GetRealParametCount()
        {
            // Counts the slots that are not null or empty, whatever their position.
            var definitions = new List<string>();
            definitions.Add(Paramet1);
            definitions.Add(Paramet2);
            definitions.Add(Paramet3);
            definitions.Add(Paramet4);
            definitions.Add(Paramet5);
            definitions.Add(Paramet6);
            definitions.Add(Paramet7);
            definitions.Add(Paramet8);
            definitions.Add(Paramet9);
            definitions.Add(Paramet10);
            definitions.Add(Paramet11);
            definitions.Add(Paramet12);
            definitions.Add(Paramet13);
            definitions.Add(Paramet14);
            definitions.Add(Paramet15);
            definitions.Add(Paramet16);
            definitions.Add(Paramet17);
            definitions.Add(Paramet18);
            definitions.Add(Paramet19);
            definitions.Add(Paramet20);
            // Gaps are not closed up: if only Paramet1 and Paramet5 are set, the count is 2, while
            // the highest usable index is 4.
            return definitions.Count(definition => !string.IsNullOrEmpty(definition));
        }
    }

    /// <summary>
    /// 一个参数模型
    /// </summary>
    public class OneParamet
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 列表的子类型，如果是Enum,获取Enum的类型
        /// </summary>
        public Type SubType { get; set; }

        /// <summary>
        /// 缺省值
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="attValue"></param>
        /// <param name="type"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static object GetParametValue(object attValue, string type, object def)
        {
            // A missing raw value returns def before any conversion is tried.
            if (attValue == null)
            {
                return def;
            }

            // Types with no case below, such as enum, list<int>, list<monsterobj>,
            // list<vectorfield> or an unknown string, leave result as null, so null is returned.
            object result = null;

            try 
            {
                var value = attValue.ToString();
                // Matching is exact and case-sensitive against the ParametType constants, so "Int"
                // would not match "int".
                switch (type)
                {
                    case ParametType.Int:
                        var vInt = 0;
                        // If Utility.TryToInt rejects the text, def is converted through its
                        // string form instead. A null def makes def.ToString() throw, and the
                        // catch below then returns def.
                        if (!Utility.TryToInt(value, out vInt))
                        {
                            vInt = Utility.ToInt(def.ToString());
                        }
                        result = vInt;
                        break;
                    case ParametType.Float:
                        var vFloat = 0f;
                        // Same fallback rule as the int case, using the float helpers.
                        if (!Utility.TryToFloat(value, out vFloat))
                        {
                            vFloat = Utility.ToFloat(def.ToString());
                        }
                        result = vFloat;
                        break;
                    case ParametType.Double:
                        result = Utility.ToDouble(value);
                        break;
                    case ParametType.String:
                        // An empty string field returns def, so a blank value never replaces the
                        // default.
                        if (string.IsNullOrEmpty(value))
                        {
                            result = def;
                        }
                        else
                        {
                            result = value;
                        }
                        break;
                    case ParametType.Bool:
                        var vBool = false;
                        // Same fallback rule as the int case, using the bool helpers.
                        if (!Utility.TryToBool(value, out vBool))
                        {
                            vBool = Utility.ToBool(def.ToString());
                        }
                        result = vBool;
                        break;
                    case ParametType.Vector3:
                        // For example, "1*2.5*0" gives Vector3(1, 2.5, 0). Any other number of
                        // parts, including a blank value, gives Vector3.zero rather than def.
                        var vectorParts = value.Split('*');
                        if (vectorParts.Length == 3)
                        {
                            result = new Vector3(Utility.ToFloat(vectorParts[0]), Utility.ToFloat(vectorParts[1]), Utility.ToFloat(vectorParts[2]));
                        }
                        else
                        {
                            result = Vector3.zero;
                        }
                        break;
                    case ParametType.List_String:
                        // Split keeps empty pieces: "a||b" gives three items with an empty one in
                        // the middle, and a blank value gives a list holding one empty string.
                        result = value.Split('|').ToList();
                        break;
                    case ParametType.List_Skill:
                        var skillCommands = new List<NPCSkillCommands>();
                        // Each non-empty entry needs at least seven '*' fields. With fewer, the
                        // index access throws, and the catch returns def for the whole list.
                        var skillEntries = value.Split('|').ToList();
                        for (int i = 0; i < skillEntries.Count; i++)
                        {
                            String item = skillEntries[i];
                            if (!String.IsNullOrEmpty(item))
                            {
                                string[] fields = item.Split('*');
                                // For example, "Slash*0.5*1*3*0*2*true" gives the command "Slash"
                                // with a delay of 0.5, an X range of 1..3 and a Y range of 0..2.
                                // AttackHeight is drawn afresh with UnityEngine.Random.Range
                                // between fields 4 and 5, so converting the same text twice can
                                // give different heights.
                                NPCSkillCommands skillCommand = new NPCSkillCommands()
                                {
                                    SkillCommand = fields[0],
                                    NextSkillDelayTime = Utility.ToFloat(fields[1]),
                                    MinAttackX = Utility.ToFloat(fields[2]),
                                    MaxAttackX = Utility.ToFloat(fields[3]),
                                    MinAttackY = Utility.ToFloat(fields[4]),
                                    MaxAttackY = Utility.ToFloat(fields[5]),
                                    AttackHeight = UnityEngine.Random.Range(Utility.ToFloat(fields[4]), Utility.ToFloat(fields[5])),
                                    IsNormal = Utility.ToBool(fields[6]),
                                };
                                // The eighth field (IsPrior) and ninth field (TimeOutTime) are
                                // optional and are checked separately, so an entry with eight
                                // fields sets only IsPrior.
                                if (fields.Length > 8)
                                {
                                    skillCommand.TimeOutTime = Utility.ToFloat(fields[8]);
                                }
                                if (fields.Length > 7)
                                {
                                    skillCommand.IsPrior = Utility.ToBool(fields[7]);
                                }
                                skillCommands.Add(skillCommand);
                            }
                        }
                        result = skillCommands;
                        break;
                    case ParametType.List_Vector3:
                        var vectors = new List<Vector3>();
                        // A blank value returns an empty list straight away, without going through
                        // result.
                        if (String.IsNullOrEmpty(value))
                        {
                            return vectors;
                        }
                        var vectorEntries = value.Split('|').ToList();
                        for (int i = 0; i < vectorEntries.Count; i++)
                        {
                            string item = vectorEntries[i];
                            if (!String.IsNullOrEmpty(item))
                            {
                                // Each entry needs three coordinates; for example, "0*1*0|2*0*0"
                                // gives two vectors.
                                string[] coordinates = item.Split('*');
                                vectors.Add(new Vector3(Utility.ToFloat(coordinates[0]), Utility.ToFloat(coordinates[1]), Utility.ToFloat(coordinates[2])));
                            }
                        }
                        result = vectors;
                        break;
                    case ParametType.List_KeyValue:
                        var keyValues = new List<KeyValue>();
                        var keyValueEntries = value.Split('|').ToList();
                        for (int i = 0; i < keyValueEntries.Count; i++)
                        {
                            string item = keyValueEntries[i];
                            if (!String.IsNullOrEmpty(item))
                            {
                                string[] fields = item.Split('*');
                                // For example, "hp*10|mp*5" gives two pairs. Fields after the
                                // second are ignored, and a missing Value throws, so the whole
                                // list falls back to def.
                                keyValues.Add(new KeyValue { Key = fields[0], Value = fields[1] });
                            }
                        }
                        result = keyValues;
                        break;
                    case ParametType.List_AutoOpenDoor:
                        var autoOpenDoors = new List<AutoOpenDoor>();
                        var doorEntries = value.Split('|').ToList();
                        for (int i = 0; i < doorEntries.Count; i++)
                        {
                            string item = doorEntries[i];
                            if (!String.IsNullOrEmpty(item))
                            {
                                string[] fields = item.Split('*');
                                // Fields are the switch name, switch step and door step; for
                                // example, "Lever*1*2" gives SwitchStep 1 and DoorStep 2.
                                autoOpenDoors.Add(new AutoOpenDoor
                                              {
                                                  SwitchName = fields[0],
                                                  SwitchStep = Utility.ToInt(fields[1]),
                                                  DoorStep = Utility.ToInt(fields[2])
                                              });
                            }
                        }
                        result = autoOpenDoors;
                        break;
                    case ParametType.List_FightStep:
                        var fightSteps = new List<FightActionStep>();
                        var stepEntries = value.Split('|').ToList();
                        for (int i = 0; i < stepEntries.Count; i++)
                        {
                            string item = stepEntries[i];
                            if (!String.IsNullOrEmpty(item))
                            {
                                string[] fields = item.Split('*');
                                // Fields are MinHP, MaxHP, the motion before the fight and the
                                // fight action model; for example, "0*0.5*Roar*Rage" gives HP
                                // bounds of 0 and 0.5.
                                var fightStep = new FightActionStep()
                                {
                                    MinHP = Utility.ToFloat(fields[0]),
                                    MaxHP = Utility.ToFloat(fields[1]),
                                    BeforeFightMotion = fields[2],
                                    FightActionModel = fields[3],
                                };
                                fightSteps.Add(fightStep);
                            }
                        }
                        result = fightSteps;
                        break;
                }
            }
            catch (System.Exception err)
            {
                // An exception from any case, including one malformed entry deep inside a list, is
                // logged with the raw value and target type. The call then returns def, and any
                // list built so far is thrown away.
                Debug.Log(attValue + " GetParametValue 转换到" + type + "失败"+err.Message);
                return def;
            }


            // This holds the converted value of a matched case, or null when no case matched.
            return result;
        }
    }

    /// <summary>
    /// 一个参数模型
    /// </summary>
    public class twoParamet
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }


        /// <summary>
        /// 缺省值
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// 技能步骤
    /// </summary>
    public class FightActionStep
    {
        /// <summary>
        /// 最小血量
        /// </summary>
        public float MinHP { set; get; }

        /// <summary>
        /// 最大血量
        /// </summary>
        public float MaxHP { set; get; }

        /// <summary>
        /// 战斗开始前的动作
        /// </summary>
        public string BeforeFightMotion { set; get; }

        /// <summary>
        /// 战斗中的动作
        /// </summary>
        public string FightActionModel { set; get; }
    }
}
