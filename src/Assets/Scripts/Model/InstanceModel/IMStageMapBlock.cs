/*
 * Serializable record of one stage map block: a name, a position held as three separate floats,
 * and an OutName string, with no behavior.
 */
using Assets.Scripts.Model.Entity;
using System;
using UnityEngine;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 关卡地图
    /// </summary>
    [Serializable]
    public class IMStageMapBlock
    {
        public string Name { get; set; }

        public float PositionX { get; set; }

        public float PositionY { get; set; }

        public float PositionZ { get; set; }

        public string OutName { get; set; }       
    }
}
