/*
 * Passes a serial-number check to the caller's MonoBehaviour as a coroutine. Unity stops that
 * coroutine if the behaviour's GameObject is destroyed or deactivated.
 */
using Assets.Scripts.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

namespace Assets.Scripts.Controller
{
    public class ShareCtr
    {
        public static void BeginCheckCode(MonoBehaviour behaviour, SerialNumberInstanceModel viewMode, string code)
        {
           behaviour.StartCoroutine(LSerialNumber.BeginCheckCode(viewMode, code));
        }
    }
}
