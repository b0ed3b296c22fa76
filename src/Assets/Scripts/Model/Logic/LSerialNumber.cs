/*
 * Reports a visit and checks an activation code against a web server, identifying the machine by
 * host name, user name and a network MAC address. Both coroutines build a signed GET request from
 * LConfig's WebServerUrl and yield the Unity WWW request until it finishes. BeginCheckCode moves
 * the given view model from Checking to NetError, Succeed or CheckError, and on success sets a
 * global flag in ConfigManager. Two MAC lookups are offered: a managed adapter scan, which both
 * requests use, and a Windows ARP call.
 */
using Assets.Scripts.InstanceModel;
using Lemon.Security;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public class XYResult
    {
        public XYResult()
        {
            // Code starts at -1, so a reply whose JSON has no Code field is treated as a failed
            // check, since only 0 counts as success.
            Code = -1;
        }

        public int Code { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// 逻辑类 - 激活码
    /// </summary>
    public class LSerialNumber
    {
        /// <summary>
        /// 访问记录
        /// </summary>
        /// <returns></returns>
        public static IEnumerator VisitLog()
        {
            var machineInfo = Environment.MachineName + "-" + Environment.UserName;
            var macaddress = GetMacByNetworkInterface();
            // The sign is computed over the values in the same order they appear in the query
            // string.
            var clientSign = Utility.MakeSign(new string[] { machineInfo, macaddress });
            var url = string.Format(LConfig.GetValue("WebServerUrl") + "Visit/VisitLog?machineInfo={0}&macaddress={1}&clientSign={2}",
                machineInfo, macaddress, clientSign);

            WWW www = new WWW(url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("visit log error:" + www.error);
            }

            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                Debug.Log("visit log ok");
            }
        }

        /// <summary>
        /// 开始验证激活码
        /// </summary>
        /// <param name="viewMode"></param>
        /// <param name="yqcode"></param>
        /// <returns></returns>
        public static IEnumerator BeginCheckCode(SerialNumberInstanceModel viewMode, string yqcode)
        {
            viewMode.CheckState = SerialNumberCheckState.Checking;
            // The code is encoded before use, and this encoded form, not the raw code, goes into
            // both the sign and the URL.
            var code = CryptoHelper.HttpBase64Encode(yqcode);
            //签名生成规则，依次加入code,randomNum,isDebug,machineInfo,macaddress.其中machineInfo是主机名与用户名连接的字符串。
            //macaddress记录用户物理网卡地址
            var randomNum = Guid.NewGuid().ToString();
            var isDebug = "False";
            var machineInfo = Environment.MachineName + "-" + Environment.UserName;
            var macaddress = GetMacByNetworkInterface();
            var clientSign = Utility.MakeSign(new string[] { code, randomNum, isDebug, machineInfo, macaddress });

            var url = string.Format(LConfig.GetValue("WebServerUrl") + "SerialNumber/Check?code={0}&randomNum={1}&isDebug={2}&machineInfo={3}&macaddress={4}&clientSign={5}"
                , code, randomNum, isDebug, machineInfo, macaddress, clientSign);
            // Only the part before '?' is logged, keeping the code and machine details out of the
            // log.
            Debug.Log(url.Split('?')[0]);
            WWW www = new WWW(url);
            yield return www;

            // A transport error leaves the state at NetError; the success branch below is skipped
            // because it requires an empty error.
            if (!string.IsNullOrEmpty(www.error))
            {
                viewMode.CheckState = SerialNumberCheckState.NetError;
            }

            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                var xyret = JsonConvert.DeserializeObject<XYResult>(www.text);
                // Any Code other than 0, including the default -1, yields CheckError and leaves
                // the global flag unchanged.
                if (xyret.Code == 0)
                {
                    Assets.Scripts.Model.InstanceModel.ConfigManager.IsCheckSerialNumber = true;
                    viewMode.CheckState = SerialNumberCheckState.Succeed;
                }
                else
                {
                    viewMode.CheckState = SerialNumberCheckState.CheckError;
                }
            }
        }

        /// <summary>
        /// Iphlpapi.dll中的SendARP函数可获取
        /// </summary>
        /// <param name="destIP"></param>
        /// <param name="srcIP"></param>
        /// <param name="macAddr"></param>
        /// <param name="phyAddrLen"></param>
        /// <returns></returns>
        [DllImport("Iphlpapi.dll")]
        private static extern int SendARP(Int32 destIP, Int32 srcIP, ref Int64 macAddr, ref Int32 phyAddrLen);

        #region 网络适配器


        /// <summary>
        /// 直接从NetworkInterface的PhysicalAddress属性中获取，返回结果类似0800278B5AA2
        /// </summary>
        /// <returns></returns>
        public static string GetMacByNetworkInterface()
        {
            List<string> macAddressList = new List<string>();
            // Only adapters that are up and of Ethernet or Wi-Fi type count; the first such one in
            // enumeration order wins, and null is returned when none matches.
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus == OperationalStatus.Up)
                {
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet || adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    {
                        macAddressList.Add(adapter.GetPhysicalAddress().ToString());
                    }
                }
            }
            return macAddressList.FirstOrDefault();
        }

        #endregion

        #region 方式2:发送ARP协议来获取

        public static string GetMacAddressBySendARP()
        {
            StringBuilder macAddress = new StringBuilder();
            try
            {
                //远程目标的ip地址
                Int32 remote = (int)System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName()).AddressList[0].Address;
                Int64 macInfo = 0;
                Int32 length = 6;
                // If the call leaves macInfo at 0, the loop below formats it as 00:00:00:00:00:00.
                SendARP(remote, 0, ref macInfo, ref length);
                // macInfo is written as hex and padded to 12 digits; the loop reads byte pairs
                // from the end backward, so the low-order byte comes first, e.g. AABBCCDDEEFF
                // becomes FF:EE:DD:CC:BB:AA.
                string temp = System.Convert.ToString(macInfo, 16).PadLeft(12, '0').ToUpper();
                int x = 12;
                for (int i = 0; i < 6; i++)
                {
                    if (i == 5)
                    {
                        macAddress.Append(temp.Substring(x - 2, 2));
                    }
                    else
                    {
                        macAddress.Append(temp.Substring(x - 2, 2) + ":");
                    }
                    x -= 2;
                }
                return macAddress.ToString();
            }
            catch
            {
                // Any exception, such as a failed host lookup or an empty address list, yields an
                // empty string.
                return "";
            }
        }
        #endregion
    }
}
