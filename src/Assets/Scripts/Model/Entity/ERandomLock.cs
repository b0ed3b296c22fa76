/*
 * Table row type whose only own member is a Tag string.
 */
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    public class ERandomLock : EBase
    {
        /// <summary>
        /// 标签
        /// </summary>
        public string Tag { get; set; }
    }
}
