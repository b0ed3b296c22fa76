/*
 * Sends usage statistics to the configured web server as GET requests tagged with a per-install
 * id. The static constructor reads the id from PlayerPrefs, and the first time it creates and
 * saves a new GUID, so later runs reuse the same id. Each Set method formats uid, type, value and
 * extra info into a query string after the WebServerUrl config value. If building the request
 * throws, the method only logs the stack trace.
 */
using UnityEngine;
using System.Text;
using System;

namespace Assets.Scripts.Model
{
    public class StatManager
    {
        private static string guid;

        static StatManager()
        {
            guid = PlayerPrefs.GetString("RENNETIXUserID");
            if (string.IsNullOrEmpty(guid))
            {
                //创建唯一标识
                guid = System.Guid.NewGuid().ToString();
                PlayerPrefs.SetString("RENNETIXUserID", guid);
            }
        }

        /// <summary>
        /// 设置整数统计信息
        /// </summary>
        public static void SetIntStat(string type, int intValue, string otherInfo = "")
        {

            try
            {
                // The request object is not kept or awaited, so server replies and network errors
                // are never seen here.
                new WWW(string.Format(Assets.Scripts.Model.Logic.LConfig.GetValue("WebServerUrl") + "Stat/SetIntStat?uid={0}&type={1}&intValue={2}&otherInfo={3}", guid, type, intValue, otherInfo));
            }
            catch (Exception e)
            {
                Debug.Log("set stat error:" + e.StackTrace);
            }
        }

        /// <summary>
        /// 设置浮点统计信息
        /// </summary>
        public static void SetFloatStat(string type, float floatValue, string otherInfo = "")
        {

            try
            {
                // The float goes through string.Format with its default formatting.
                new WWW(string.Format(Assets.Scripts.Model.Logic.LConfig.GetValue("WebServerUrl") + "Stat/SetFloatStat?uid={0}&type={1}&floatValue={2}&otherInfo={3}", guid, type, floatValue, otherInfo));
            }
            catch (Exception e)
            {
                Debug.Log("set stat error:" + e.StackTrace);
            }
        }

        /// <summary>
        /// 设置字符串统计信息
        /// </summary>
        public static void SetStringStat(string type, string stringValue, string otherInfo = "")
        {

            try
            {
                new WWW(string.Format(Assets.Scripts.Model.Logic.LConfig.GetValue("WebServerUrl") + "Stat/SetStringStat?uid={0}&type={1}&stringValue={2}&otherInfo={3}", guid, type, stringValue, otherInfo));
            }
            catch (Exception e) {
                Debug.Log("set stat error:" + e.StackTrace);
            }
        }
    }
}
