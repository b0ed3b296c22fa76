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
            // Fixed at the number of Paramet columns. GetParamet uses it as its upper bound, so
            // valid indices run 0..19.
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
            // An index outside 0..19 gives null rather than an exception. Callers must handle
            // null.
            if (index < 0 || index >= ParametCount)
            {
                return null;
            }
            var temp = new List<string>();
            temp.Add(Paramet1);
            temp.Add(Paramet2);
            temp.Add(Paramet3);
            temp.Add(Paramet4);
            temp.Add(Paramet5);
            temp.Add(Paramet6);
            temp.Add(Paramet7);
            temp.Add(Paramet8);
            temp.Add(Paramet9);
            temp.Add(Paramet10);
            temp.Add(Paramet11);
            temp.Add(Paramet12);
            temp.Add(Paramet13);
            temp.Add(Paramet14);
            temp.Add(Paramet15);
            temp.Add(Paramet16);
            temp.Add(Paramet17);
            temp.Add(Paramet18);
            temp.Add(Paramet19);
            temp.Add(Paramet20);
            // An unset slot means the model defines no parameter at this position, and the result
            // is null.
            if (string.IsNullOrEmpty(temp[index]))
            {
                return null;
            }
            // The definition is comma-separated as "name,type,default,description". For example,
            // "Speed,float,1.5,move speed" gives Name "Speed", Type "float", DefaultValue "1.5"
            // and Description "move speed". Extra commas produce more parts, and anything past the
            // fourth part is dropped, so a description cannot contain commas.
            var results = temp[index].Split(',');
            if (results.Length < 4)
            {
                // Fewer than four parts counts as malformed and gives null rather than a partial
                // parameter.
                return null;
            }
            // FieldName is 1-based, so index 0 maps to "Paramet1". This name is used to read the
            // matching column on a data record.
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
            // The index selects the definition from this model. The value itself is read from obj
            // under the same field name, so obj must carry Paramet1..Paramet20 columns.
            var paramet = GetParamet(index);
            if (paramet == null)
            {
                return def;
            }
            return OneParamet.GetParametValue(obj.GetValue(paramet.FieldName), paramet.Type, def);
        }

        /// <summary>
        /// 获取真实参数数量
        /// </summary>
        /// <returns></returns>
        public int GetRealParametCount()
        {
            // Counts the non-empty definition slots wherever they are. For example, if Paramet1,
            // Paramet2 and Paramet5 are set, the result is 3. This is not the highest used index,
            // so gaps make the count smaller than the last valid index plus one.
            var temp = new List<string>();
            temp.Add(Paramet1);
            temp.Add(Paramet2);
            temp.Add(Paramet3);
            temp.Add(Paramet4);
            temp.Add(Paramet5);
            temp.Add(Paramet6);
            temp.Add(Paramet7);
            temp.Add(Paramet8);
            temp.Add(Paramet9);
            temp.Add(Paramet10);
            temp.Add(Paramet11);
            temp.Add(Paramet12);
            temp.Add(Paramet13);
            temp.Add(Paramet14);
            temp.Add(Paramet15);
            temp.Add(Paramet16);
            temp.Add(Paramet17);
            temp.Add(Paramet18);
            temp.Add(Paramet19);
            temp.Add(Paramet20);
            return temp.Count(c => !string.IsNullOrEmpty(c));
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
            // Only a missing value falls back to def here. An empty string still goes through the
            // type switch below.
            if (attValue == null)
            {
                return def;
            }

            // It stays null for any type string not handled below, including "enum", "list<int>",
            // "list<monsterobj>" and "list<vectorfield>". Those types return null, not def.
            object result = null;

            try 
            {
                // Every input is handled as text, so values that are already typed are turned back
                // into strings before parsing.
                var value = attValue.ToString();
                switch (type)
                {
                    case ParametType.Int:
                        // On a failed parse the default is parsed instead. def must then be
                        // non-null and parseable, or the exception path below returns def
                        // unconverted.
                        var vInt = 0;
                        if (!Utility.TryToInt(value, out vInt))
                        {
                            vInt = Utility.ToInt(def.ToString());
                        }
                        result = vInt;
                        break;
                    case ParametType.Float:
                        var vFloat = 0f;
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
                        // An empty string counts as unset and gives def, which may be null or a
                        // non-string.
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
                        if (!Utility.TryToBool(value, out vBool))
                        {
                            vBool = Utility.ToBool(def.ToString());
                        }
                        result = vBool;
                        break;
                    case ParametType.Vector3:
                        // Vector components are separated by '*'. For example, "1*2.5*0" becomes
                        // (1, 2.5, 0). Any count other than three parts gives Vector3.zero, not
                        // def.
                        var v3 = value.Split('*');
                        if (v3.Length == 3)
                        {
                            result = new Vector3(Utility.ToFloat(v3[0]), Utility.ToFloat(v3[1]), Utility.ToFloat(v3[2]));
                        }
                        else
                        {
                            result = Vector3.zero;
                        }
                        break;
                    case ParametType.List_String:
                        // An empty value gives a one-element list holding "". Empty entries are
                        // kept here, unlike the other list types.
                        result = value.Split('|').ToList();
                        break;
                    case ParametType.List_Skill:
                        var list = new List<NPCSkillCommands>();
                        // Entries are separated by '|' and their fields by '*'. Empty entries,
                        // such as one from a trailing '|', are skipped.
                        var ds = value.Split('|').ToList();
                        for (int i = 0; i < ds.Count; i++)
                        {
                            String item = ds[i];
                            if (!String.IsNullOrEmpty(item))
                            {
                                string[] r = item.Split('*');
                                NPCSkillCommands demon = new NPCSkillCommands()
                                {
                                    SkillCommand = r[0],
                                    NextSkillDelayTime = Utility.ToFloat(r[1]),
                                    MinAttackX = Utility.ToFloat(r[2]),
                                    MaxAttackX = Utility.ToFloat(r[3]),
                                    MinAttackY = Utility.ToFloat(r[4]),
                                    MaxAttackY = Utility.ToFloat(r[5]),
                                    AttackHeight = UnityEngine.Random.Range(Utility.ToFloat(r[4]), Utility.ToFloat(r[5])),
                                    IsNormal = Utility.ToBool(r[6]),
                                };
                                if (r.Length > 8)
                                {
                                    demon.TimeOutTime = Utility.ToFloat(r[8]);
                                }
                                // Field 7 is optional. It is read only when the entry has more
                                // than seven fields.
                                if (r.Length > 7)
                                {
                                    demon.IsPrior = Utility.ToBool(r[7]);
                                }
                                list.Add(demon);
                            }
                        }
                        result = list;
                        break;
                    case ParametType.List_Vector3:
                        var listV3 = new List<Vector3>();
                        // An empty value returns an empty list straight away, bypassing the shared
                        // return at the end.
                        if (String.IsNullOrEmpty(value))
                        {
                            return listV3;
                        }
                        var ls = value.Split('|').ToList();
                        for (int i = 0; i < ls.Count; i++)
                        {
                            string item = ls[i];
                            if (!String.IsNullOrEmpty(item))
                            {
                                string[] r = item.Split('*');
                                // Each entry needs at least three '*' parts. Fewer raise an
                                // exception, and the whole value then falls back to def.
                                listV3.Add(new Vector3(Utility.ToFloat(r[0]), Utility.ToFloat(r[1]), Utility.ToFloat(r[2])));
                            }
                        }
                        result = listV3;
                        break;
                    case ParametType.List_KeyValue:
                        var list1 = new List<KeyValue>();
                        var dss = value.Split('|').ToList();
                        for (int i = 0; i < dss.Count; i++)
                        {
                            string item = dss[i];
                            if (!String.IsNullOrEmpty(item))
                            {
                                string[] r = item.Split('*');
                                // Each entry is "key*value". Parts after the second are ignored,
                                // and a missing value raises an exception, which gives def.
                                list1.Add(new KeyValue { Key = r[0], Value = r[1] });
                            }
                        }
                        result = list1;
                        break;
                    case ParametType.List_AutoOpenDoor:
                        var list2 = new List<AutoOpenDoor>();
                        var ls2 = value.Split('|').ToList();
                        for (int i = 0; i < ls2.Count; i++)
                        {
                            string item = ls2[i];
                            if (!String.IsNullOrEmpty(item))
                            {
                                string[] r = item.Split('*');
                                // Each entry is "switchName*switchStep*doorStep". For example,
                                // "S1*2*3" gives switch S1, switch step 2, door step 3.
                                list2.Add(new AutoOpenDoor
                                              {
                                                  SwitchName = r[0],
                                                  SwitchStep = Utility.ToInt(r[1]),
                                                  DoorStep = Utility.ToInt(r[2])
                                              });
                            }
                        }
                        result = list2;
                        break;
                    case ParametType.List_FightStep:
                        var list3 = new List<FightActionStep>();
                        var ls3 = value.Split('|').ToList();
                        for (int i = 0; i < ls3.Count; i++)
                        {
                            string item = ls3[i];
                            if (!String.IsNullOrEmpty(item))
                            {
                                string[] r = item.Split('*');
                                // Each entry is "minHP*maxHP*beforeMotion*actionModel", and all
                                // four parts are required.
                                var demon = new FightActionStep()
                                {
                                    MinHP = Utility.ToFloat(r[0]),
                                    MaxHP = Utility.ToFloat(r[1]),
                                    BeforeFightMotion = r[2],
                                    FightActionModel = r[3],
                                };
                                list3.Add(demon);
                            }
                        }
                        result = list3;
                        break;
                }
            }
            catch (System.Exception err)
            {
                // Any parse error in any branch is logged and the caller gets def, so one bad list
                // entry discards the whole list.
                Debug.Log(attValue + " GetParametValue 转换到" + type + "失败"+err.Message);
                return def;
            }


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
