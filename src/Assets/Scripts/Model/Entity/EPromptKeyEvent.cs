/*
 * Tutorial key event type that inherits EGameEvent and adds no members.
 */
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    public class EPromptKeyEvent : EGameEvent// 教程按键事件
    {
    }
}
