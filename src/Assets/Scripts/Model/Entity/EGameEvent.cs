using System.Collections.Generic;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 游戏事件
    /// </summary>
    public class EGameEvent : EBase
    {
        /// <summary>
        /// ID列
        /// </summary>
        public int IndexID { set; get; }

        /// <summary>
        /// 对象类型
        /// </summary>
        public string Type { set; get; }

        /// <summary>
        /// 拥有者ID
        /// </summary>
        public int OwnerID { set; get; }

        /// <summary>
        /// 事件名
        /// </summary>
        public GameEventType EventName { set; get; }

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
        /// 获取参数列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllParamet()
        {
            // Builds a new list on every call, so callers may change it without touching this
            // record. It always holds 20 entries in order Paramet1..Paramet20, and the list index
            // is the parameter number minus one. Empty or null parameters keep their slot, so
            // positions never shift.
            var paramets = new List<string>();
            paramets.Add(Paramet1);
            paramets.Add(Paramet2);
            paramets.Add(Paramet3);
            paramets.Add(Paramet4);
            paramets.Add(Paramet5);
            paramets.Add(Paramet6);
            paramets.Add(Paramet7);
            paramets.Add(Paramet8);
            paramets.Add(Paramet9);
            paramets.Add(Paramet10);
            paramets.Add(Paramet11);
            paramets.Add(Paramet12);
            paramets.Add(Paramet13);
            paramets.Add(Paramet14);
            paramets.Add(Paramet15);
            paramets.Add(Paramet16);
            paramets.Add(Paramet17);
            paramets.Add(Paramet18);
            paramets.Add(Paramet19);
            // Paramet20 is the last slot. A Paramet21 column would also need adding here, or it
            // would never reach callers.
            paramets.Add(Paramet20);
            return paramets;
        }
    }
}
