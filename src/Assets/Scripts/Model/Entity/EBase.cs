/*
 * Reflection-based base for data entities: SetValue and GetValue read and write any public
 * property by name. IsChange becomes true whenever SetValue actually changes a property. Marking
 * IsChange with NotDataField keeps this flag apart from the entity's data columns.
 */
using Lemon;
using Lemon.CacheDB;
using System;
using System.Reflection;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 实体基类
    /// </summary>
    public class EBase : IData
    {
        /// <summary>
        /// 数据是否改变
        /// </summary>
        [NotDataField]
        public bool IsChange { get; set; }

        /// <summary>
        /// 给单个属性赋值
        /// </summary>
        public void SetValue(string attr, object val)
        {
            // A name that matches no public property is silently ignored, so a misspelled
            // attribute changes nothing and leaves IsChange as it was.
            PropertyInfo info = this.GetType().GetProperty(attr);
            if (info == null)
            {
                return;
            }
            object oldValue = info.GetValue(this, null);
            string strOldValue = null;
            string strNewValue = null;
            if (oldValue != null)
            {
                strOldValue = oldValue.ToString();
            }
            if (val != null)
            {
                strNewValue = val.ToString();
            }
            // Change detection compares string forms, not the values themselves: setting int 5 to
            // "5" gives "5" == "5", so nothing is assigned and IsChange stays untouched.
            if (strOldValue != strNewValue)
            {
                IsChange = true;
                if (val == null)
                {
                    info.SetValue(this, null, null);
                }
                else
                {
                    // Enums are parsed from the string form with Enum.Parse; other types go
                    // through Convert.ChangeType. For example, "12" on an int property becomes 12.
                    info.SetValue(this, info.PropertyType.IsEnum ? Enum.Parse(info.PropertyType, val.ToString()) : Convert.ChangeType(val, info.PropertyType), null);
                }

            }
        }

        /// <summary>
        /// 根据字符串获得单个属性值
        /// </summary>
        public Object GetValue(string attr)
        {
            // Unknown names log a message and return null. A real property that holds null also
            // returns null, so callers cannot tell the two cases apart from the result.
            PropertyInfo info = this.GetType().GetProperty(attr);
            if (info == null)
            {
                UnityEngine.Debug.Log(attr + "未找到对象属性！");
                return null;
            }
            return info.GetValue(this, null);
        }
    }
}
