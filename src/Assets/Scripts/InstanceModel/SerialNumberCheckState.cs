using UnityEngine;
namespace Assets.Scripts.InstanceModel
{
    /// <summary>
    /// Implicit values, Loading 1 through CheckError 5; inserting a member shifts the rest.
    /// </summary>
    public enum SerialNumberCheckState
    {
         Loading = 1, //加载中
         Checking,    //验证中
         NetError, //网络或者服务器出错
         Succeed,  //验证通过
         CheckError,  //验证有误
    }
}
