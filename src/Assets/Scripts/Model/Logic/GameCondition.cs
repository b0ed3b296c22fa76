/*
 * Checks lists of game conditions against live player, task, scene and saved map data, and reports
 * whether every one holds. AllConditionsAgreedEx turns configured EGameCondition records into
 * OneConditions and passes them to AllConditionsAgreed. That method walks the list in order. For
 * each condition it fetches the current value with GetSystemParams, then hands that value and the
 * target text to CompareValue. It stops at the first condition that fails or yields no value.
 * CompareValue picks its comparisons from the runtime type of the fetched value: bool, int,
 * double, string or List<string>. Any other type never agrees.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Lemon;

namespace Assets.Scripts.Model.Logic
{
    public class ConditionsManager
    {
        static ConditionsManager()
        {
        }

        /// <summary>
        /// Enum.Parse runs with ignoreCase true, so "equal" and "Equal" both parse, but text that
        /// names no CompareType throws. New OneConditions objects are built on each call, so the
        /// target filling in AllConditionsAgreed never writes back into the EGameCondition records.
        /// </summary>
        public static bool AllConditionsAgreedEx(List<EGameCondition> conditionsList, GameObject sender = null)
        {
            var list = new List<OneConditions>();
            foreach (var oneConditions in conditionsList)
            {
                list.Add(new OneConditions()
                {
                    Name = oneConditions.SystemVariable,
                    CompareType = (CompareType)Enum.Parse(typeof(CompareType), oneConditions.CompareType, true),
                    TargetValue = oneConditions.TargetValue,
                    Parameters = oneConditions.Parameters,
                });
            }
            return AllConditionsAgreed(list, sender);
        }

        /// <summary>
        /// 判断所有条件是否都满足
        /// </summary>
        public static bool AllConditionsAgreed(List<OneConditions> conditionsList, GameObject sender = null)
        {
            // A null or empty list counts as satisfied, so callers with no conditions always pass.
            if (conditionsList == null || conditionsList.Count == 0)
            {
                return true;
            }

            foreach (var oneConditions in conditionsList)
            {
                // A door or switch condition with no target takes as its target the name of the
                // first DoorObj or SwitchObjCtr on the sender or its children. This lets a
                // condition on an object refer to that object. The value is written into the
                // OneConditions instance itself, so a list passed straight to this method keeps
                // the filled target on later calls.
                if (oneConditions.Name == SystemParams.OpenDoors)
                {
                    if (string.IsNullOrEmpty(oneConditions.TargetValue))
                    {
                        DoorObj doorObj = sender.GetComponentInChildren<DoorObj>();
                        if (doorObj != null)
                        {
                            oneConditions.TargetValue = doorObj.name;
                        }
                    }
                }
                else if (oneConditions.Name == SystemParams.OpenSwitchs)
                {
                    if (string.IsNullOrEmpty(oneConditions.TargetValue))
                    {
                        SwitchObjCtr switchObjCtr = sender.GetComponentInChildren<SwitchObjCtr>();
                        if (switchObjCtr != null)
                        {
                            oneConditions.TargetValue = switchObjCtr.name;
                        }
                    }
                }


                // A null value makes the whole check fail rather than skipping the condition. Null
                // comes from having no current player or role, or from a SystemParams name the
                // lookup does not handle.
                object current = GetSystemParams(oneConditions.Name, oneConditions.Parameters, sender);

                if (current == null)
                {
                    return false;
                }

                var type = current.GetType();
                if (type == null)
                {
                    Debug.Log("int AllConditionsAgreed,not find Param :" + oneConditions.Name);
                    return false;
                }

                var agreed = CompareValue(type, current, oneConditions.CompareType,
                    oneConditions.TargetValue, sender);

                // Checking stops at the first failing condition, so later conditions are never
                // fetched, and their targets are not filled in.
                if (!agreed)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 得到参数
        /// </summary>
        private static object GetSystemParams(SystemParams name, string parameters, GameObject sender)
        {
            // Every lookup needs a current player, so with none, every condition fails. The
            // runtime type of the returned object decides which operators CompareValue applies.
            // Task, prop, scene, door, switch and functional lookups return List<string> of names
            // or IDs, so they use the list comparisons.
            if (LPlayerStatus.GetCurrentPlayer() == null) return null;
            switch (name)
            {
                //role
                case SystemParams.PlayerLevel:

                    IMRole role = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
                    if (role == null) return null;
                    return role.Level;
                //task
                case SystemParams.UnreceivedTask:
                    IMRole role01 = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
                    if (role01 == null) return null;
                    // Gives the IDs of every ETask template that has no entry at all in the role's
                    // task list, whatever state such an entry would have.
                    return LBase.ListAll<ETask>()
                        .Where(t => !role01.TaskList.Any(c => c.TaskTemplateID == t.ID)).Select(t => t.ID.ToString()).ToList();
                case SystemParams.ReceivedTask:
                    IMRole role02 = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
                    if (role02 == null) return null;
                    // Received covers Accepted, Completed and GetRewards, so a task still counts
                    // as received after its rewards are taken. FinishTasks (Completed only) and
                    // HandoverTasks (GetRewards only) below are separate subsets of it.
                    return
                        role02.TaskList.Where(
                                c => c.State == IMRoleTaskState.Accepted || c.State == IMRoleTaskState.Completed || c.State == IMRoleTaskState.GetRewards)
                            .Select(c => c.TaskTemplateID.ToString())
                            .ToList();
                case SystemParams.FinishTasks:
                    IMRole role03 = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
                    if (role03 == null) return null;
                    return role03.TaskList.Where(c => c.State == IMRoleTaskState.Completed).Select(c => c.TaskTemplateID.ToString()).ToList();

                case SystemParams.HandoverTasks:
                    IMRole role05 = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
                    if (role05 == null) return null;
                    return role05.TaskList.Where(c => c.State == IMRoleTaskState.GetRewards).Select(c => c.TaskTemplateID.ToString()).ToList();
                case SystemParams.FailedTask:
                    IMRole role06 = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
                    if (role06 == null) return null;
                    return role06.TaskList.Where(c => c.State == IMRoleTaskState.Failure).Select(c => c.TaskTemplateID.ToString()).ToList();
                //PlayerProps
                case SystemParams.PlayerProps:
                    IMRole role07 = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
                    if (role07 == null) return null;
                    // Props from the bag, the equipment list and the shortcut keys are merged
                    // without removing duplicates. A prop held in two places appears twice, which
                    // affects the count check of the list Equal comparison.
                    var pList = role07.PropsList.Select(c => c.PropID.ToString()).ToList();
                    var eList = role07.EquipmentList.Select(c => c.PropsID.ToString()).ToList();
                    var kList = role07.ShortcutKeyList.Select(c => c.PropsID.ToString()).ToList();

                    pList.AddRange(eList);
                    pList.AddRange(kList);
                    return pList;
                //SceneObjs
                case SystemParams.SceneObjs:

                    // Collects the name of the current gate object and of every child under it. By
                    // Unity's default, GetComponentsInChildren includes the root itself but skips
                    // inactive children.
                    var gate = GameObject.Find(LMapStatus.CurrentGateName);
                    var objList = new List<string>();
                    foreach (var obj in gate.GetComponentsInChildren<Transform>())
                    {
                        objList.Add(obj.gameObject.name);
                    }

                    return objList;
                //DoorStatus
                case SystemParams.OpenDoors:
                    // Gathers names of live doors whose CurrentStep equals parameters read as an
                    // integer. It then adds saved map-status entries of type "Door" whose Tag
                    // equals the same number. With empty parameters the list stays empty, and a
                    // name can appear once from each source.
                    var doorStateList = new List<string>();
                    foreach (var doorObj in LGameObjectManager.AllDoorList)
                    {
                        if (doorObj == null)
                            continue;
                        DoorObj curDoorObj = doorObj.GetComponent<DoorObj>();
                        if (!string.IsNullOrEmpty(parameters) && curDoorObj.CurrentStep == parameters.ToInt())
                            doorStateList.Add(curDoorObj.name);
                    }
                    foreach (var stage in Lemon.SingletonBase<Model.DAL.StatusManager>.Instance.GStatus.MapStatusList)
                    {
                        foreach (var obj in stage.ObjectStatusList)
                        {
                            if (obj.Type != "Door")
                                continue;
                            if (!string.IsNullOrEmpty(parameters) && obj.Tag == parameters.ToInt())
                                doorStateList.Add(obj.Name);
                        }
                    }
                    return doorStateList;
                //SwitchStatus
                case SystemParams.OpenSwitchs:
                    // Works like the door case above, using live switch objects and saved entries
                    // of type "Switch".
                    var buildStateList = new List<string>();
                    foreach (var switchObj in LGameObjectManager.AllSwitchList)
                    {
                        if (switchObj == null)
                            continue;
                        SwitchObjCtr curSwitchObj = switchObj.GetComponent<SwitchObjCtr>();
                        if (!string.IsNullOrEmpty(parameters) && curSwitchObj.CurrentStep == parameters.ToInt())
                            buildStateList.Add(curSwitchObj.name);
                    }
                    foreach (var stage in Lemon.SingletonBase<Model.DAL.StatusManager>.Instance.GStatus.MapStatusList)
                    {
                        foreach (var obj in stage.ObjectStatusList)
                        {
                            if (obj.Type != "Switch")
                                continue;
                            if (!string.IsNullOrEmpty(parameters) && obj.Tag == parameters.ToInt())
                                buildStateList.Add(obj.Name);
                        }
                    }
                    return buildStateList;
                case SystemParams.PlayerDramaCamp:
                    IMRole roleCamp = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
                    if (roleCamp == null)
                        return null;
                    // The camp is returned as a string, so it takes the string operators, such as
                    // Equal or BeContained.
                    return roleCamp.DramaCamp.ToString();
                case SystemParams.PlayerGold:
                    IMRole roleGold = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
                    if (roleGold == null)
                        return null;
                    return roleGold.Gold;
                case SystemParams.IsInteractionCooling:
                    // Parameters must have the form "name|interactionType". The second part must
                    // exactly match a CharInteractionType name, since this parse is
                    // case-sensitive.
                    string[] arrPars = parameters.Split('|');
                    return LPlayerStatus.IsInteractionCooling(arrPars[0],
                        (CharInteractionType)Enum.Parse(typeof(CharInteractionType), arrPars[1]));

                case SystemParams.IsTriggerKillChar:
                    // Returns a bool, true once KilledCharByCampStateCount reaches 10. For
                    // example, 9 gives false and 10 gives true. Only the Equal operator applies to
                    // it.
                    if (LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer).KilledCharByCampStateCount >= 10)
                        return true;
                    return false;

                case SystemParams.StoryID:
                    // StoryID and GameModel are returned as strings, so they compare by exact
                    // text.
                    return LGame.StoryID.ToString();

                case SystemParams.Functional:
                    // Gives the EntityIDs of functional entries whose Level is at least the number
                    // in parameters. For example, parameters "3" keeps entries of level 3 and
                    // above.
                    int level = parameters.ToInt();
                    return LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer)
                        .FunctionaList.Where(c => c.Level >= level)
                        .Select(c => c.EntityID.ToString())
                        .ToList();

                case SystemParams.GameModel:
                    return Lemon.SingletonBase<Model.DAL.StatusManager>.Instance.GStatus.GameModel.ToString();
                case SystemParams.IsPickedUpWeapon:
                    return TeachSystem.Instance.IsPickedUpWeapon;
                default:
                    break;
            }
            // Any name not handled above falls through to null, which fails its condition.
            return null;
        }

        /// <summary>
        /// 比较两个值
        /// </summary>
        private static bool CompareValue(Type type, object current, CompareType compareType, string target, GameObject sender)
        {
            // A bool only supports Equal. The target must be "true" or "false" in any letter case
            // for Convert.ToBoolean to read it.
            if (type == typeof(Boolean))
            {
                if (compareType == CompareType.Equal && Convert.ToBoolean(current) == Convert.ToBoolean(target))
                {
                    return true;
                }
            }
            else if (type == typeof(int))
            {
                // For an int, the target is read with ToInt. Contains and the other string or list
                // operators match no case here, so they fall to the final false.
                switch (compareType)
                {
                    case CompareType.Equal:
                        if (current.ToInt() == target.ToInt())
                        {
                            return true;
                        }
                        break;
                    case CompareType.NotEqual:
                        if (current.ToInt() != target.ToInt())
                        {
                            return true;
                        }
                        break;
                    case CompareType.Less:
                        if (current.ToInt() < target.ToInt())
                        {
                            return true;
                        }
                        break;
                    case CompareType.Greater:
                        if (current.ToInt() > target.ToInt())
                        {
                            return true;
                        }
                        break;
                    case CompareType.LessAndEqual:
                        if (current.ToInt() <= target.ToInt())
                        {
                            return true;
                        }
                        break;
                    case CompareType.GreaterAndEqual:
                        if (current.ToInt() >= target.ToInt())
                        {
                            return true;
                        }
                        break;
                }
            }
            else if (type == typeof(double))
            {
                switch (compareType)
                {
                    case CompareType.Equal:
                        if (current.ToDouble() == target.ToDouble())
                        {
                            return true;
                        }
                        break;
                    case CompareType.NotEqual:
                        if (current.ToDouble() != target.ToDouble())
                        {
                            return true;
                        }
                        break;
                    case CompareType.Less:
                        if (current.ToDouble() < target.ToDouble())
                        {
                            return true;
                        }
                        break;
                    case CompareType.Greater:
                        if (current.ToDouble() > target.ToDouble())
                        {
                            return true;
                        }
                        break;
                    case CompareType.LessAndEqual:
                        if (current.ToDouble() <= target.ToDouble())
                        {
                            return true;
                        }
                        break;
                    case CompareType.GreaterAndEqual:
                        if (current.ToDouble() >= target.ToDouble())
                        {
                            return true;
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(string))
            {
                // String Equal and NotEqual compare exact, case-sensitive text. Contains and
                // NotContains test whether the target is a substring of the current value.
                switch (compareType)
                {
                    case CompareType.Equal:
                        if (current.ToString() == target)
                        {
                            return true;
                        }
                        break;
                    case CompareType.NotEqual:
                        if (current.ToString() != target)
                        {
                            return true;
                        }
                        break;
                    case CompareType.Contains:
                        if (current.ToString().Contains(target))
                        {
                            return true;
                        }
                        break;
                    case CompareType.NotContains:
                        if (!current.ToString().Contains(target))
                        {
                            return true;
                        }
                        break;
                    case CompareType.BeContained:
                        //target是否包含参数值
                        return target.Split('|').Contains(current.ToString());
                    // With BeContained and target "1|3|5", a current value of "3" agrees. The
                    // value must match a whole piece, so "35" does not. NotBeContained is the
                    // exact negation.
                    case CompareType.NotBeContained:
                        return !target.Split('|').Contains(current.ToString());
                    default:
                        break;
                }
            }
            else if (type == typeof(List<string>))
            {
                List<string> list = (List<string>)current;
                switch (compareType)
                {
                    case CompareType.Equal:

                        // List Equal ignores order: the counts must match and every target piece
                        // must be present. For example, ["2","5"] agrees with "5|2", but ["2","2"]
                        // fails against "2|5" because "5" is missing.
                        var tlist = target.Split('|').ToList();
                        if (list.Count != tlist.Count)
                        {
                            return false;
                        }

                        foreach (var t in tlist)
                        {
                            if (!list.Any(c => c == t))
                            {
                                return false;
                            }
                        }
                        return true;
                    // NotEqual is the exact negation of the Equal test above.
                    case CompareType.NotEqual:

                        var tlist02 = target.Split('|').ToList();
                        if (list.Count != tlist02.Count)
                        {
                            return true;
                        }

                        foreach (var t in tlist02)
                        {
                            if (!list.Any(c => c == t))
                            {
                                return true;
                            }
                        }
                        return false;
                    case CompareType.Contains:
                        // Contains needs every target piece to be in the list. For example, IDs
                        // ["3","7","9"] agree with "3|9" but not with "3|4". NotContains below
                        // needs none of them to be present.
                        foreach (var t in target.Split('|').ToList())
                        {
                            if (!list.Any(c => c == t)) { return false; }
                        }
                        return true;
                    case CompareType.NotContains:
                        foreach (var t in target.Split('|').ToList())
                        {
                            if (list.Any(c => c == t)) { return false; }
                        }
                        return true;
                    default:
                        break;
                }
            }
            // Any type and operator pair not handled above ends here as not agreed. This includes
            // Less and Greater on strings and lists.
            return false;
        }
    }

    /// <summary>
    /// Describes one condition: which value to read, how to compare it, the target text (several
    /// values separated by '|'), and Parameters for the lookup, such as a door step, a functional
    /// level or "name|type".
    /// </summary>
    public class OneConditions
    {
        public SystemParams Name { get; set; }
        public CompareType CompareType { get; set; }
        public string TargetValue { get; set; }
        public string Parameters { get; set; }
    }
}
