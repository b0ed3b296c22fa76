/*
 * Static condition checks for task steps, all with the signature (TaskContext, IMRoleTask,
 * ETaskExcute) and each returning whether the step is now satisfied. Each reads event data from
 * the context by string key, or reads live player state, and compares it with the step template's
 * TargetValue, OtherInfo and TargetNum. Counting checks also advance the role's progress entry,
 * the IMRoleTaskExcute whose TaskTemplateStepID equals the template's ID. Those checks mutate
 * state on every call, so each qualifying event should reach them exactly once. Name comparisons
 * use ToLower on both sides, so matching ignores case.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public class TaskExcuteProcesser
    {
        /// <summary>
        /// 击杀Npc
        /// </summary>
        public static bool DeathNpc(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // Only kills of the configured NPC type count; other types return false without
            // touching progress.
            if (excute.TargetValue.ToLower() != context.GetParamsValue<string>("DeathNpcType").ToLower())
            {
                return false;
            }
            // The task must already hold a progress entry for this step. Each matching kill adds
            // one; with TargetNum 3, the third kill returns true.
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            taskExcute.TargetNum++;
            if (taskExcute.TargetNum >= excute.TargetNum)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 玩家等级
        /// </summary>
        public static bool PlayerLevel(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            // Stores the current level as text on the progress entry even when the goal is not yet
            // met. The comparison is at least: level 10 against a target of "10" passes.
            taskExcute.TargetValue = context.GetParamsValue<int>("PlayerLevel").ToString();

            if (Utility.ToInt(taskExcute.TargetValue) >= Utility.ToInt(excute.TargetValue))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 金钱
        /// </summary>
        public static bool Money(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            // Same pattern as PlayerLevel, but with the "Money" context value: the latest amount
            // is recorded, then compared with at least.
            taskExcute.TargetValue = context.GetParamsValue<int>("Money").ToString();

            if (Utility.ToInt(taskExcute.TargetValue) >= Utility.ToInt(excute.TargetValue))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 触发器
        /// </summary>
        public static bool Trigger(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            if (excute.TargetValue.ToLower() != context.GetParamsValue<string>("TriggerName").ToLower())
            {
                return false;
            }
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            // On a name match, the trigger name is recorded on the progress entry and the step
            // completes at once, with no counter.
            taskExcute.TargetValue = context.GetParamsValue<string>("TriggerName");
            return true;
        }

        /// <summary>
        /// 使用道具
        /// </summary>
        public static bool Props(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // Counts uses of the named prop read from the "UsePropsName" key, using the same
            // increment-and-compare as DeathNpc.
            if (excute.TargetValue.ToLower() != context.GetParamsValue<string>("UsePropsName").ToLower())
            {
                return false;
            }
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            taskExcute.TargetNum++;
            if (taskExcute.TargetNum >= excute.TargetNum)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定任务是否完成
        /// </summary>
        public static bool FinishTask(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // Matches another task of this role by template ID parsed from TargetValue. The check
            // passes only if that task exists and is in Completed state.
            IMRoleTask finishTask = context.RoleData.TaskList.FirstOrDefault(c => c.TaskTemplateID == Utility.ToInt(excute.TargetValue));
            if (finishTask != null)
            {
                if (finishTask.State == IMRoleTaskState.Completed)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetProps(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // Reads the inventory rather than an event and changes no progress. Num is summed over
            // every stack with the prop ID: stacks of 2 and 3 against TargetNum 5 pass.
            var itemList = context.RoleData.PropsList.Where(c => c.PropID == Utility.ToInt(excute.TargetValue)).ToList();
            int PropsNum = itemList.Count == 0 ? 0 : itemList.MySum(c => c.Num);
            if (PropsNum >= excute.TargetNum)
            {
                return true;
            }
            return false;
        }
        public static bool KillMonster(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // The expected monster name is read from the context under the enum name KillMonster.
            if (excute.TargetValue.ToLower() != context.GetParamsValue<string>(TaskExcuteType.KillMonster.ToString()).ToLower())
            {
                return false;
            }
            // With OtherInfo set to "position|radius", a kill counts only when the killed object,
            // read from "bekilled", lies within the radius of that position. A kill farther away
            // returns false and is not counted.
            if (!string.IsNullOrEmpty(excute.OtherInfo))
            {
                GameObject plyObj = context.GetParamsValue<GameObject>("bekilled");
                string[] args = excute.OtherInfo.Split('|');
                Vector3 monsterPos = (Vector3)OneParamet.GetParametValue(args[0], "vector3", Vector3.zero);
                if (Vector3.Distance(plyObj.transform.position, monsterPos) > Utility.ToFloat(args[1]))
                {
                    return false;
                }
            }
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            taskExcute.TargetNum++;
            if (taskExcute.TargetNum >= excute.TargetNum)
            {
                return true;
            }
            return false;
        }
        public static bool DramaHappened(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            if (excute.TargetValue.ToLower() != context.GetParamsValue<string>(TaskExcuteType.DramaHappened.ToString()).ToLower())
            {
                return false;
            }
            return true;
        }
        public static bool ArriveAtAPlace(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // Polls the live player position, so no event data from the context is needed.
            if (LPlayerStatus.GetCurrentPlayer() == null)
            {
                return false;
            }
            Vector3 plyerPos = LPlayerStatus.GetCurrentPlayer().transform.position;
            // TargetValue is "position" or "position|limit". The limit defaults to 3 and is parsed
            // with Utility.ToInt; if parsing throws, a log line is written and the default is
            // kept.
            string[] args = excute.TargetValue.Split('|');
            Vector3 findPos = (Vector3)OneParamet.GetParametValue(args[0], "vector3", Vector3.zero);
            float disLimit = 3f;
            if (args.Length > 1)
            {
                try
                {
                    disLimit = Utility.ToInt(args[1]);
                }
                catch (System.Exception e)
                {
                    Debug.Log("Task ArriveAtAPlace JL error:" + e.StackTrace);
                }

            }
            // The distance must be strictly below the limit: with a limit of 3, a distance of
            // exactly 3 fails.
            if (Vector3.Distance(plyerPos, findPos) < disLimit)
            {
                return true;
            }
            return false;
        }

        public static bool DoorIsOpen(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // Both the door name and the integer in OtherInfo must match the context's DoorIsOpen
            // and "OtherInfo" values.
            if (excute.TargetValue.ToLower() != context.GetParamsValue<string>(TaskExcuteType.DoorIsOpen.ToString()).ToLower())
            {
                return false;
            }
            if (Utility.ToInt(excute.OtherInfo) != context.GetParamsValue<int>("OtherInfo"))
            {
                return false;
            }

            return true;
        }

        public static bool TipsHappened(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            if (excute.TargetValue.ToLower() != context.GetParamsValue<string>(TaskExcuteType.TipsHappened.ToString()).ToLower())
            {
                return false;
            }
            return true;
        }

        public static bool UseProps(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            if (excute.TargetValue.ToLower() != context.GetParamsValue<string>(TaskExcuteType.UseProps.ToString()).ToLower())
            {
                return false;
            }
            // An optional "position|radius" in OtherInfo limits counting to when the current
            // player stands within the radius of that position; counting then proceeds as in
            // KillMonster.
            if (!string.IsNullOrEmpty(excute.OtherInfo))
            {
                string[] args = excute.OtherInfo.Split('|');
                Vector3 posMonster = (Vector3)OneParamet.GetParametValue(args[0], "vector3", Vector3.zero);
                float distMonster = Utility.ToFloat(args[1]);
                if (Vector3.Distance(LPlayerStatus.GetCurrentPlayer().transform.position, posMonster) > Utility.ToFloat(args[1]))
                {
                    return false;
                }
            }
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            taskExcute.TargetNum++;
            if (taskExcute.TargetNum >= excute.TargetNum)
            {
                return true;
            }
            return false;
        }

        public static bool PlayerUseSkill(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // The skill record is looked up by the "skillid" context value; an unknown ID fails.
            // TargetValue is a comma-separated list of skill codes, and the skill's code must
            // appear in it exactly as text.
            ESkills skill = LBase.Get<ESkills>(context.GetParamsValue<int>("skillid"));

            if (skill == null)
                return false;

            if (!excute.TargetValue.Split(',').Contains(skill.GetSkillCode().ToString()))
                return false;

            return true;
        }

        public static bool PlayerUseSkillWithState(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            int currentSkillId = context.GetParamsValue<int>("skillid");

            // Compares the raw skill ID, not the skill code, against TargetValue.
            if (Utility.ToInt(excute.TargetValue) != currentSkillId)
                return false;

            // OtherInfo is "stateId|count". The current player must carry a status with that
            // MoldeID whose m_AddBufferCount equals the count exactly: 3 stacks does not satisfy a
            // required 2.
            int currentStateId = Utility.ToInt(excute.OtherInfo.Split('|')[0]);

            int currentStateCount = Utility.ToInt(excute.OtherInfo.Split('|')[1]);

            bool hasState = false;

            var charInstanceModel = LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>();
            //查找是否存在buff状态
            for (int i = 0; i < charInstanceModel.m_CharStatusResList.Count; ++i)
            {
                CharStatusRes statusRes = charInstanceModel.m_CharStatusResList[i];
                if (statusRes.MoldeID == currentStateId && statusRes.m_AddBufferCount == currentStateCount)
                {
                    hasState = true;
                    break;
                }
            }

            if (!hasState)
                return false;

            return true;
        }

        public static bool PlayerUseSkillHit(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            int currentSkillId = context.GetParamsValue<int>("skillid");

            if (Utility.ToInt(excute.TargetValue) != currentSkillId)
                return false;

            return true;
        }

        public static bool PlayerUseSkillHitWithTargetState(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            int currentSkillId = context.GetParamsValue<int>("skillid");
            // The enemy comes from the "enemyModel" context value. OtherInfo here is only a state
            // ID, so any stack count of that status on the enemy passes.
            CharInstanceModel charInstanceModel = context.GetParamsValue<CharInstanceModel>("enemyModel");

            if (Utility.ToInt(excute.TargetValue) != currentSkillId)
                return false;

            int currentStateId = Utility.ToInt(excute.OtherInfo);

            bool hasState = false;

            //查找猎物是否存在buff状态
            for (int i = 0; i < charInstanceModel.m_CharStatusResList.Count; ++i)
            {
                if (charInstanceModel.m_CharStatusResList[i].MoldeID == currentStateId)
                {
                    hasState = true;
                    break;
                }
            }

            if (!hasState)
                return false;

            return true;
        }

        public static bool PlayerUseSkillHitWithTargetDown(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            int currentSkillId = context.GetParamsValue<int>("skillid");
            CharCtr charCtr = context.GetParamsValue<CharCtr>("enemyChar");

            if (Utility.ToInt(excute.TargetValue) != currentSkillId)
                return false;

            // Passes only while the enemy's Animator, layer 0, is in a state named "Knockdown" at
            // the time of the hit.
            if (!charCtr.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Knockdown"))
            {
                return false;
            }

            return true;
        }

        public static bool PlayerKillWithTargetState(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // Same "stateId|count" exact-match rule as PlayerUseSkillWithState, but applied to the
            // enemy in the context, with no skill check.
            int currentStateId = Utility.ToInt(excute.OtherInfo.Split('|')[0]);

            int currentStateCount = Utility.ToInt(excute.OtherInfo.Split('|')[1]);

            CharInstanceModel charInstanceModel = context.GetParamsValue<CharInstanceModel>("enemyModel");

            bool hasState = false;

            //查找猎物是否存在buff状态
            for (int i = 0; i < charInstanceModel.m_CharStatusResList.Count; ++i)
            {
                CharStatusRes statusRes = charInstanceModel.m_CharStatusResList[i];
                if (statusRes.MoldeID == currentStateId && statusRes.m_AddBufferCount == currentStateCount)
                {
                    hasState = true;
                    break;
                }
            }

            if (!hasState)
                return false;

            return true;
        }

        public static bool PlayerKillWithTimeAndNum(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {

            // Each call counts one, and the step passes once the count reaches TargetNum. This
            // method does no timing of its own.
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            taskExcute.TargetNum++;
            if (taskExcute.TargetNum < excute.TargetNum)
            {
                return false;
            }

            return true;
        }

        public static bool PlayerNotHurtWithTime(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            int requiredTime = excute.TargetNum;
            // Progress advances only while still short of the goal. With TargetNum 3, stored
            // counts 0 and 1 advance to 1 and 2 and return false; at 2 the test 3 < 3 fails, so
            // the step returns true and the count stays at 2.
            if (taskExcute.TargetNum + 1 < requiredTime)
            {
                taskExcute.TargetNum++;
                return false;
            }

            return true;
        }

        public static bool PickedUpWeapon(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // Plain call counter: the step passes on the TargetNum-th call.
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            taskExcute.TargetNum++;
            if (taskExcute.TargetNum < excute.TargetNum)
            {
                return false;
            }

            return true;
        }

        public static bool PickedUpOtherWeapon(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // Same call counter as PickedUpWeapon, tracked on this step's own progress entry.
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            taskExcute.TargetNum++;
            if (taskExcute.TargetNum < excute.TargetNum)
            {
                return false;
            }

            return true;
        }

        public static bool SpendMoney(TaskContext context, IMRoleTask task, ETaskExcute excute)
        {
            // Counts calls, not amounts, so each call adds one regardless of how much money was
            // spent.
            IMRoleTaskExcute taskExcute = task.ExcuteList.FirstOrDefault(c => c.TaskTemplateStepID == excute.ID);
            taskExcute.TargetNum++;
            if (taskExcute.TargetNum < excute.TargetNum)
            {
                return false;
            }

            return true;
        }
    }

}
