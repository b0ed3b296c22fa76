using Assets.Scripts.GameSystem;
using Assets.Scripts.Manager;
using Assets.Scripts.Model.Dictionary;
using Assets.Scripts.PureMVC.Mgr;
using ScriptableObjects;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Values start at 1, so a zero default matches neither Far nor Near.
    /// </summary>
    public enum SkillCastType
    {
        Far = 1, // 远程
        Near = 2, // 近战
    }
}
