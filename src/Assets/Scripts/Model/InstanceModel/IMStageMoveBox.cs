/*
 * Serializable movable-box state that extends IMObjectBase with a double-precision position and
 * the name of its parent.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 关卡可移动箱子状态
    /// </summary>
    [Serializable]
    public class IMStageMoveBox : IMObjectBase
    {
        public double PositionX { get; set; }
        public double PositionY { get; set; }
        public double PositionZ { get; set; }

        public string ParentName { get; set; }
    }
}
