/*
 * Holds one model animation event row: a function type, twenty string parameters, thirteen typed
 * trigger-area settings and an editor timing position, plus an editor-only facing value marked
 * NotDataField. GetEventParamData and GetRangeParamData flatten the parameters and trigger
 * settings into string lists. Each list is also kept in ParamList or RangeList so the last result
 * can be read again without rebuilding it. Copy builds a new instance from the current values, and
 * the constructor gives the trigger settings their starting values.
 */
using System.Collections.Generic;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 模型动画事件
    /// </summary>
    public class EModelEvents : EBase 
    {
        /// <summary>
        /// 序列q
        /// </summary>
        public int IndexID { set; get; }

        /// <summary>
        /// 方法名称
        /// </summary>
        public EventFunctionType FunctionName { set; get; }

        /// <summary>
        /// 可用参数
        /// </summary>
        [NotDataField]
        public static ParmaEventType Paramets { set; get; }

        /// <summary>
        /// 朝向
        /// </summary>
        [NotDataField]
        public forwadType ToWard { set; get; }

        /// <summary>
        /// 参数1
        /// </summary>
        public string Paramet1 { set; get; }

        /// <summary>
        /// 参数2
        /// </summary>
        public string Paramet2 { set; get; }

        /// <summary>
        /// 参数3
        /// </summary>
        public string Paramet3 { set; get; }

        /// <summary>
        /// 参数4
        /// </summary>
        public string Paramet4 { set; get; }

        /// <summary>
        /// 参数5
        /// </summary>
        public string Paramet5 { set; get; }

        /// <summary>
        /// 参数6
        /// </summary>
        public string Paramet6 { set; get; }

        /// <summary>
        /// 参数7
        /// </summary>
        public string Paramet7 { set; get; }

        /// <summary>
        /// 参数8
        /// </summary>
        public string Paramet8 { set; get; }

        /// <summary>
        /// 参数9
        /// </summary>
        public string Paramet9 { set; get; }

        /// <summary>
        /// 参数10
        /// </summary>
        public string Paramet10 { set; get; }

        /// <summary>
        /// 参数11
        /// </summary>
        public string Paramet11 { set; get; }

        /// <summary>
        /// 参数12
        /// </summary>
        public string Paramet12 { set; get; }

        /// <summary>
        /// 参数13
        /// </summary>
        public string Paramet13 { set; get; }

        /// <summary>
        /// 参数14
        /// </summary>
        public string Paramet14 { set; get; }

        /// <summary>
        /// 参数15
        /// </summary>
        public string Paramet15 { set; get; }

        /// <summary>
        /// 参数16
        /// </summary>
        public string Paramet16 { set; get; }

        /// <summary>
        /// 参数17
        /// </summary>
        public string Paramet17 { set; get; }

        /// <summary>
        /// 参数18
        /// </summary>
        public string Paramet18 { set; get; }

        /// <summary>
        /// 参数19
        /// </summary>
        public string Paramet19 { set; get; }

        /// <summary>
        /// 参数20
        /// </summary>
        public string Paramet20 { set; get; }

        #region 触发器参数
        /// <summary>
        /// 区域对象名字
        /// </summary>
        public string RangeParam1 { set; get; }

        /// <summary>
        /// 区域对象的生命周期
        /// </summary>
        public float RangeParam2 { set; get; }

        /// <summary>
        /// 区域对象的可触发次数
        /// </summary>
        public int RangeParam3 { set; get; }

        /// <summary>
        /// (当区域对象的可触发次数==1时的情况适用),间隔时间
        /// </summary>
        public float RangeParam4 { set; get; }

        /// <summary>
        /// 区域对象：场景销毁时动画播放到指定帧
        /// </summary>
        public int RangeParam5 { set; get; }

        /// <summary>
        /// 区域对象的总触发次数,上面是单次
        /// </summary>
        public int RangeParam6 { set; get; }

        /// <summary>
        /// 如果是友方角色，是否包含自己
        /// </summary>
        public bool RangeParam7 { set; get; }

        /// <summary>
        /// 如果触发器有判断阵营的话，将阵营反转区分是敌方对象还是友方对象
        /// </summary>
        public bool RangeParam8 { set; get; }

        /// <summary>
        /// 如果是射线判断，则不再进行判断阵营
        /// </summary>
        public bool RangeParam9 { set; get; }

        /// <summary>
        /// 挂载父节点
        /// </summary>
        public string RangeParam10 { set; get; }

        /// <summary>
        /// 如果是击飞状态的话，将不触发该事件
        /// </summary>
        public bool RangeParam11 { set; get; }

        /// <summary>
        /// 是否销毁自己
        /// </summary>
        public bool RangeParam12 { set; get; }

        /// <summary>
        /// 一个物体对应一个球形触发器只能碰撞一次
        /// </summary>
        public bool RangeParam13 { set; get; }
        #endregion

        /// <summary>
        /// 关键帧，预编辑器显示位置
        /// </summary>
        public int EventTimingLine { set; get; }

        /// <summary>
        /// 获取参数列表
        /// </summary>
        /// <returns></returns>
        [NotDataField]
        public List<string> ParamList { get; set; }

        /// <summary>
        /// 获取参数列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetEventParamData() 
        {
            // Each call assigns a brand-new list to ParamList, so a list handed out by an earlier
            // call is left as it was and is no longer the one ParamList points to.
            ParamList = new List<string>();
            // Null parameters are added as null rather than skipped, so every entry stays at its
            // fixed position.
            ParamList.Add(Paramet1);
            ParamList.Add(Paramet2);
            ParamList.Add(Paramet3);
            ParamList.Add(Paramet4);
            ParamList.Add(Paramet5);
            ParamList.Add(Paramet6);
            ParamList.Add(Paramet7);
            ParamList.Add(Paramet8);
            ParamList.Add(Paramet9);
            ParamList.Add(Paramet10);
            ParamList.Add(Paramet11);
            ParamList.Add(Paramet12);
            ParamList.Add(Paramet13);
            ParamList.Add(Paramet14);
            ParamList.Add(Paramet15);
            ParamList.Add(Paramet16);
            ParamList.Add(Paramet17);
            ParamList.Add(Paramet18);
            ParamList.Add(Paramet19);
            // Paramet20 closes the list, and the order of these adds is the only thing that ties a
            // list position to a property.
            ParamList.Add(Paramet20);
            // The result always has exactly 20 entries, and index i holds Paramet(i+1); for
            // example, index 0 is Paramet1.
            return ParamList;
        }

        /// <summary>
        ///  获取触发器的参数列表
        /// </summary>
        /// <returns></returns>
        [NotDataField]
        public List<string> RangeList { get; set; }
        /// <summary>
        /// 获取触发器的参数列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetRangeParamData() 
        {
            // RangeList is replaced on every call in the same way as ParamList, and it always ends
            // up with 13 entries in which index i holds RangeParam(i+1).
            RangeList = new List<string>();
            // RangeParam1 and RangeParam10 are strings and go in as they are, null included. Every
            // other setting is turned into text first.
            RangeList.Add(RangeParam1);
            // RangeParam2 and RangeParam4 are floats, and float.ToString() formats them with the
            // current thread culture.
            RangeList.Add(RangeParam2.ToString());
            RangeList.Add(RangeParam3.ToString());
            RangeList.Add(RangeParam4.ToString());
            RangeList.Add(RangeParam5.ToString());
            RangeList.Add(RangeParam6.ToString());
            // Bool settings become "True" or "False" through bool.ToString(), so text comparisons
            // on these entries must use that capitalisation.
            RangeList.Add(RangeParam7.ToString());
            RangeList.Add(RangeParam8.ToString());
            RangeList.Add(RangeParam9.ToString());
            RangeList.Add(RangeParam10);
            RangeList.Add(RangeParam11.ToString());
            RangeList.Add(RangeParam12.ToString());
            RangeList.Add(RangeParam13.ToString());
            // For example, a new instance that sets nothing else gives "2147483647" at index 5
            // (RangeParam6) and "True" at index 8 (RangeParam9).
            return RangeList;
        }

        /// <summary>
        /// 复制一个EModelEvents对象
        /// </summary>
        /// <returns></returns>
        public EModelEvents Copy()
        {
            // ID comes from the base class. String properties are shared with the source, and
            // ParamList and RangeList are not set here. Call GetEventParamData or
            // GetRangeParamData on the copy before reading those lists.
            return new EModelEvents()
            {
                ID = base.ID,
                FunctionName = FunctionName,
                ToWard = ToWard,
                Paramet1 = Paramet1,
                Paramet2 = Paramet2,
                Paramet3 = Paramet3,
                Paramet4 = Paramet4,
                Paramet5 = Paramet5,
                Paramet6 = Paramet6,
                Paramet7 = Paramet7,
                Paramet8 = Paramet8,
                Paramet9 = Paramet9,
                Paramet10 = Paramet10,
                Paramet11 = Paramet11,
                Paramet12 = Paramet12,
                Paramet13 = Paramet13,
                Paramet14 = Paramet14,
                Paramet15 = Paramet15,
                Paramet16 = Paramet16,
                Paramet17 = Paramet17,
                Paramet18 = Paramet18,
                Paramet19 = Paramet19,
                Paramet20 = Paramet20,
                RangeParam1 = RangeParam1,   
                RangeParam2 = RangeParam2,
                RangeParam3 = RangeParam3,
                RangeParam4 = RangeParam4,
                RangeParam5 = RangeParam5,
                RangeParam6 = RangeParam6,
                RangeParam7 = RangeParam7,
                RangeParam8 = RangeParam8,
                RangeParam9 = RangeParam9,
                RangeParam10 = RangeParam10,   
                RangeParam11 = RangeParam11,   
                RangeParam12 = RangeParam12,   
                RangeParam13 = RangeParam13,
                EventTimingLine = EventTimingLine,
            };
        }

        /// <summary>
        /// The new object created inside Copy also runs this constructor, but the initializer then
        /// overwrites these defaults with the source's values.
        /// </summary>
        public EModelEvents()
        {
            // RangeParam6, the total trigger count, starts at int.MaxValue, the largest value the
            // field can hold. A row that never sets it keeps that ceiling.
            RangeParam6 = int.MaxValue;
            // False is already the default for a bool, so this line and the next only restate the
            // starting value explicitly.
            RangeParam7 = false;
            RangeParam8 = false;
            // RangeParam9 is the one boolean setting that starts as true.
            RangeParam9 = true;
        }

    }
}
