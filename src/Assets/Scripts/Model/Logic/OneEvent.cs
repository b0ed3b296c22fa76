using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// One game event to run: its type, its text parameters (Paramet1.. of the event row, index
    /// 0 = Paramet1), the object that raised it and any extra runtime arguments.
    /// </summary>
    public class OneEvent
    {
        /// <summary>
        /// Separator of the parameters in their text form (as typed on the debug command line).
        /// </summary>
        private const char ParamsSeparator = ' ';

        /// <summary>
        /// 事件类型
        /// </summary>
        public GameEventType Name { get; set; }

        /// <summary>
        /// 事件参数
        /// </summary>
        public List<string> Params { get; set; }

        /// <summary>
        /// 事件发起者
        /// </summary>
        public GameObject Sender { get; set; }

        /// <summary>
        /// 拥有者ID(状态事件为状态ID，道具事件为道具ID)
        /// </summary>
        public int MasterID { get; set; }

        /// <summary>
        /// 其他参数(运行时传入)
        /// </summary>
        public List<object> OtherPars { get; private set; }

        /// <summary>
        /// 是否道具使用事件
        /// </summary>
        public bool isPropEvent { get; set; }

        /// <summary>
        /// 是否状态循环事件
        /// </summary>
        public bool IsLoopEvent { get; set; }

        /// <summary>
        /// Unique ID of this event instance, used to report back to the event (e.g. story lines).
        /// </summary>
        public string ID { get; private set; }

        public OneEvent()
        {
            ID = Guid.NewGuid().ToString("N");
            Params = new List<string>();
            OtherPars = new List<object>();
        }

        /// <summary>
        /// An event with one parameter (e.g. the name of the door to open), kept whole.
        /// </summary>
        public OneEvent(string par) : this()
        {
            Params.Add(par);
        }

        /// <summary>
        /// Parameter at index converted to T. A missing or empty parameter gives defaultValue
        /// ("" for string). Booleans follow Utility.ToBool ("true"/"false", any case).
        /// </summary>
        public T GetParamsValue<T>(int index, T defaultValue = default(T))
        {
            string value = null;
            if (Params != null && index >= 0 && index < Params.Count)
            {
                value = Params[index];
            }
            if (string.IsNullOrEmpty(value))
            {
                if (typeof(T) == typeof(string) && defaultValue == null)
                {
                    return (T)(object)string.Empty;
                }
                return defaultValue;
            }
            if (typeof(T) == typeof(bool))
            {
                return (T)(object)Utility.ToBool(value);
            }
            return (T)Utility.ConvertType(value, typeof(T));
        }

        /// <summary>
        /// Extra argument at index as T; default(T) when missing, null, or an object of another
        /// type.
        /// </summary>
        public T GetOtherParamsValue<T>(int index)
        {
            if (OtherPars == null || index < 0 || index >= OtherPars.Count)
            {
                return default(T);
            }
            object value = OtherPars[index];
            if (value is T)
            {
                return (T)value;
            }
            if (value == null || !(typeof(T).IsValueType || typeof(T) == typeof(string)))
            {
                return default(T);
            }
            return (T)Utility.ConvertType(value, typeof(T));
        }

        /// <summary>
        /// The parameters in their text form (space separated), e.g. for logs.
        /// </summary>
        public string GetParamsToString()
        {
            if (Params == null)
            {
                return string.Empty;
            }
            return string.Join(ParamsSeparator.ToString(), Params);
        }
    }
}
