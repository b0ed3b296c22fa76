using System;
using Assets.Scripts.Model.Logic;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 关卡对象
    /// </summary>
    public class EGateObject : EBase
    {
        /// <summary>
        /// 关卡ID
        /// </summary>
        public int GateID { set; get; }

        /// <summary>
        /// 地图对象-名称
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// 地图对象-类型
        /// </summary>
        public GateObjectType Type { set; get; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { set; get; }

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
    }
}
