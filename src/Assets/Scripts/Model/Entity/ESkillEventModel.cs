/*
 * Holds one skill event row: effect, function and event names plus ten raw parameter strings, each
 * a comma-separated list. GetParam returns one parameter's items by its 1-based position. GetType
 * instead takes a 0-based item position and collects that item from every non-empty parameter,
 * after a leading "string" entry.
 */
using Assets.Scripts.Model.InstanceModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Assets.Scripts.Model.Entity
{
    public class ESkillEventModel  //技能触发事件表
    {
        /// <summary>
        /// 事件效果
        /// </summary>
        public string EventEffect { get; set; }
        /// <summary>
        /// 方法名称
        /// </summary>
        public string EventFuctionName { get; set; }
        /// <summary>
        /// 事件名称
        /// </summary>
        public string EventName { get; set; }
        /// <summary>
        /// 参数1
        /// </summary>
        public string Param1 { get; set; }
        /// <summary>
        /// 参数2
        /// </summary>
        public string Param2 { get; set; }
        /// <summary>
        /// 参数3
        /// </summary>
        public string Param3 { get; set; }
        /// <summary>
        /// 参数4
        /// </summary>
        public string Param4 { get; set; }
        /// <summary>
        /// 参数5
        /// </summary>
        public string Param5 { get; set; }
        /// <summary>
        /// 参数6
        /// </summary>
        public string Param6 { get; set; }
        /// <summary>
        /// 参数7
        /// </summary>
        public string Param7 { get; set; }
        /// <summary>
        /// 参数8
        /// </summary>
        public string Param8 { get; set; }
        /// <summary>
        /// 参数9
        /// </summary>
        public string Param9 { get; set; }
        /// <summary>
        /// 参数10
        /// </summary>
        public string Param10 { get; set; }

        /// <summary>
        /// 获得参数
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public List<string> GetParam(int index)
        {
            // index is 1-based: 1 selects Param1 and 10 selects Param10. Values outside 1 to 10
            // throw ArgumentOutOfRangeException, and a null parameter throws
            // NullReferenceException on Split.
            var pList = new List<string>();
            pList.Add(this.Param1);
            pList.Add(this.Param2);
            pList.Add(this.Param3);
            pList.Add(this.Param4);
            pList.Add(this.Param5);
            pList.Add(this.Param6);
            pList.Add(this.Param7);
            pList.Add(this.Param8);
            pList.Add(this.Param9);
            pList.Add(this.Param10);
            // Example: Param2 = "a,b" with index 2 returns [a, b]. An empty parameter returns a
            // single empty string.
            return pList[index - 1].Split(new char[] { ',' }).ToList();
        }
        /// <summary>
        /// 获得参数类型
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public List<string> GetType(int index)
        {
            // This int overload sits beside object.GetType(), which stays callable with no
            // arguments.
            var tList = new List<string>();
            // The list always starts with "string", so later entries are offset by one from the
            // parameters that contributed them.
            tList.Add("string");          
            // Empty parameters are skipped, so positions in the result don't map directly to Param
            // numbers. Example: Param1 = "int,x", Param2 = "", Param3 = "float,y" with index 0
            // gives [string, int, float]. A parameter with too few items for index throws
            // ArgumentOutOfRangeException, and a null one throws when split.
            if (Param1!="")
            {
                tList.Add(Param1.Split(new char[] { ',' }).ToList()[index]);
            }      
            if (Param2 != "")
            {
                tList.Add(Param2.Split(new char[] { ',' }).ToList()[index]);
            }
          
            if (Param3 != "")
            {
                tList.Add(Param3.Split(new char[] { ',' }).ToList()[index]);
            }
          
            if (Param4 != "")
            {
                tList.Add(Param4.Split(new char[] { ',' }).ToList()[index]);
            }
           
            if (Param5 != "")
            {
                tList.Add(Param5.Split(new char[] { ',' }).ToList()[index]);
            }
           
            if (Param6 != "")
            {
                tList.Add(Param6.Split(new char[] { ',' }).ToList()[index]);
            }
           
            if (Param7 != "")
            {
                tList.Add(Param7.Split(new char[] { ',' }).ToList()[index]);
            }
           
            if (Param8 != "")
            {
                tList.Add(Param8.Split(new char[] { ',' }).ToList()[index]);
            }
            
            if (Param9 != "")
            {
                tList.Add(Param9.Split(new char[] { ',' }).ToList()[index]);
            }
           
            if (Param10 != "")
            {
                tList.Add(Param10.Split(new char[] { ',' }).ToList()[index]);
            }
         
            return tList;
        }

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
