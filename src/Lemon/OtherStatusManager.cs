/*
 * Loads other status data from OtherStatus.prefs as plain UTF-8 JSON, without the HttpBase64 step
 * the achievement and settings files use. The constructor falls back to a new IMOtherStatus and
 * then calls InitMapping. Save first copies the current key choices from KeyCodeList into the
 * mapping dictionary of the active HandlePlan (0, 1 or 2). It then writes the whole object, so the
 * file holds the updated mapping.
 */
using Assets.Scripts;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon.Security;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using UnityEngine;

namespace Lemon
{
    /// <summary>
    /// 其他状态管理器
    /// </summary>
    public class OtherStatusManager : SingletonBase<OtherStatusManager>
    {
        public IMOtherStatus OtherStatus;

        /// <summary>
        /// 构造函数
        /// </summary>
        public OtherStatusManager()
        {
            string json = Read();
            try
            {
                OtherStatus = JsonConvert.DeserializeObject<IMOtherStatus>(json);
            }
            catch (Exception ex)
            {
                Debug.Log("Parse OtherStatus Error:" + ex.Message + " " + ex.StackTrace);
                OtherStatus = null;
            }
            // InitMapping runs on both loaded and freshly created objects.
            if (OtherStatus == null)
            {
                OtherStatus = new IMOtherStatus();
            }
            // Invalid JSON here falls back to a new status object.
            OtherStatus.InitMapping();
        }

        /// <summary>
        /// 保存其他状态
        /// </summary>
        /// <returns></returns>
        public void Save()
        {
            //重新保存按键的数据
            foreach (KeyMapping keyMapping in OtherStatus.KeyCodeList)
            {
                // Plan 0 takes the first settable input that is not a handle input. Plans 1 and 2
                // take the first settable handle input. Only codes already in the plan's mapping
                // are updated; no keys are added. A HandlePlan other than 0–2 updates nothing, but
                // the object is still written.
                if (OtherStatus.HandlePlan == 0)
                {
                    InputItem input = keyMapping.InputList.FirstOrDefault(c => c.CanSet && c.IsHandle == false);
                    if (input != null)
                    {
                        // The mapping is updated through
                        // SingletonBase<OtherStatusManager>.Instance, while the loop and the final
                        // write use this object's OtherStatus. They are the same data only when
                        // this object is that instance.
                        if (SingletonBase<OtherStatusManager>.Instance.OtherStatus.Plan0Mapping.ContainsKey(keyMapping.Code))
                        {
                            SingletonBase<OtherStatusManager>.Instance.OtherStatus.Plan0Mapping[keyMapping.Code] = input.Name;
                        }
                    }                    
                }
                else if (OtherStatus.HandlePlan == 1)
                {
                    InputItem input = keyMapping.InputList.FirstOrDefault(c => c.CanSet && c.IsHandle == true);
                    if (input != null)
                    {
                        if (SingletonBase<OtherStatusManager>.Instance.OtherStatus.Plan1Mapping.ContainsKey(keyMapping.Code))
                        {
                            // An inverted input is stored with a suffix. For example, input "X"
                            // with Invert set is stored as "X-invert", and without Invert as "X".
                            if (input.Invert)
                            {
                                SingletonBase<OtherStatusManager>.Instance.OtherStatus.Plan1Mapping[keyMapping.Code] = input.Name + "-invert";
                            }
                            else
                            {
                                SingletonBase<OtherStatusManager>.Instance.OtherStatus.Plan1Mapping[keyMapping.Code] = input.Name;
                            }
                        }
                    }
                }
                else if (OtherStatus.HandlePlan == 2)
                {
                    // Same rule as plan 1, applied to Plan2Mapping.
                    InputItem input = keyMapping.InputList.FirstOrDefault(c => c.CanSet && c.IsHandle == true);
                    if (input != null)
                    {
                        if (SingletonBase<OtherStatusManager>.Instance.OtherStatus.Plan2Mapping.ContainsKey(keyMapping.Code))
                        {
                            if (input.Invert)
                            {
                                SingletonBase<OtherStatusManager>.Instance.OtherStatus.Plan2Mapping[keyMapping.Code] = input.Name + "-invert";
                            }
                            else
                            {
                                SingletonBase<OtherStatusManager>.Instance.OtherStatus.Plan2Mapping[keyMapping.Code] = input.Name;
                            }
                        }
                    }
                }
            }

            // Serialized after the loop, so the saved file includes the mappings just updated.
            Write(JsonConvert.SerializeObject(OtherStatus));
        }
        /// <summary>
        /// Returns the raw file text; a missing file or a read error gives an empty string, which
        /// the constructor turns into a new status object.
        /// </summary>
        private string Read()
            {
            try
            {
                string pathName = Utility.GeWriteAblePath() + @"PlayerPrefs/" + "OtherStatus.prefs";
                if (!File.Exists(pathName))
                {
                    return "";
                }
                return File.ReadAllText(pathName, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Debug.Log("Read OtherStatus Error:" + ex.Message + " " + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Writes the JSON as plain UTF-8 bytes, creating the folder first and overwriting an
        /// existing file in full.
        /// </summary>
        private void Write(string value)
        {
            string path =Utility.GeWriteAblePath() + @"PlayerPrefs/";
            string file = path + "OtherStatus.prefs";
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            if (!File.Exists(file))
            {
                FileStream fileStream = File.Create(file);
                fileStream.Write(bytes, 0, bytes.Length);
                fileStream.Close();
                return;
            }
            File.WriteAllBytes(file, bytes);
        }
    }

}
