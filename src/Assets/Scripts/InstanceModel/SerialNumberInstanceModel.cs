/*
 * Holds the state of a serial-number check as it is passed to ShareCtr.BeginCheckCode. CheckState
 * starts as Loading.
 */
using Assets.Scripts.Model.Entity;

namespace Assets.Scripts.InstanceModel
{
    public class SerialNumberInstanceModel
    {
        public string Message { get; set; }
        public SerialNumberCheckState CheckState=SerialNumberCheckState.Loading;
    }
}
