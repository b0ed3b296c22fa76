/*
 * Serializable enums for equipment slots, equipment kinds and task progress. Body, Weapon and
 * Boots share the values 1, 2 and 3 in both equipment enums, but MChip, Fashion and Hair do not,
 * so casting an EquipmentType to EquipmentSlot is only right for those first three.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Model.InstanceModel
{
    [Serializable]
    public enum EquipmentSlot
    {
        None = 0,
        Body = 1,
        Weapon = 2,
        Boots = 3,
        Fashion = 7,
        MChip = 8,
        Hair = 9,
    }

    [Serializable]
    public enum EquipmentType
    {
        Body = 1,
        Weapon = 2,
        Boots = 3,
        MChip = 4,
        Fashion = 5,
        Hair = 6,
    }

    [Serializable]
    public enum IMRoleTaskState
    {
        Progress,
        Completed,
        GetRewards,
        Failure,
        /// <summary>
        /// Accepted is an alias for Progress, value 0, so the two cannot be told apart at runtime.
        /// </summary>
        Accepted = Progress,
    }
}
