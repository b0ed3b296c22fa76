/*
 * Manages the current player's shortcut bar: it moves an item stack from the bag onto a numbered
 * slot, uses the item in a slot, and counts how many of a prop are in the bag. Each method looks
 * up the role with LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer) and changes its
 * PropsList and ShortcutKeyList in place. SetShortcutKey moves up to a capped amount from a bag
 * entry to the slot. If the slot already held something, those items go back into matching bag
 * stacks that are not full, and any remainder becomes a new stack. UseShortcutKey checks the
 * prop's conditions, fires its events, uses up one unit, runs the status hooks and, for some prop
 * IDs, raises an achievement counter.
 */
#region 使用命名空间

using System;
using System.Linq;
using Assets.Scripts.Controller;
using Assets.Scripts.GUILogic;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Lemon;

#endregion

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 快捷栏逻辑处理
    /// </summary>
    public class LPlayerShortcutKeyStatus
    {
        /// <summary>
        /// 设置快捷键快捷栏上格子上的东西
        /// </summary>
        /// <param name="key">什么快捷键</param>
        /// <param name="rolePropsID">道具唯一编号</param>
        /// <param name="position">放在哪个位置</param>
        public static void SetShortcutKey(string key, string rolePropsID, int position)
        {
            if (position > 3 && position < 1)
            {
                return;
            }

            // The role fetched here owns both lists that the rest of the method edits.
            IMRole roleStatus = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            //原东西
            IMRoleProps rolePropsBefore = roleStatus.PropsList.FirstOrDefault(c => c.ID == rolePropsID);
            //要设置位置的快捷键的东西
            IMRoleShortcutKey keyRolePropsBefore = roleStatus.ShortcutKeyList.FirstOrDefault(c => c.Position == position);

            // The item's definition, looked up by PropID, supplies the cap on how many can sit on
            // a slot.
            EProps keyRolePropsBeforeProp = LBase.Get<EProps>(rolePropsBefore.PropID);

            if (rolePropsBefore.Num <= 0)
            {
                return;
            }

            // The cap used below is set to 99 on the definition object itself before any amount is
            // worked out.
            keyRolePropsBeforeProp.ShortcutMaxNum = 99;

            IMRoleShortcutKey keyRoleProps = new IMRoleShortcutKey
                                                 {
                                                     Key = key,
                                                     PropsID = rolePropsBefore.PropID,
                                                     IsSelected = true,
                                                     Position = position
                                                 };
            // The extra slot capacity from the buff: 2 when the player has the AddHotBarNum
            // status, otherwise 0.
            int count = 0;

            //如果玩家身上有增益状态就增加快捷栏道具数量
            if (LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.AddHotBarNum))
            {
                count = 2;
            }

            // Example: with the cap of 99 and the buff, the limit is 101. A bag stack of 150 keeps
            // 49 and puts 101 on the slot. A stack of 80, or exactly 101, goes to the slot whole.
            if (rolePropsBefore.Num > keyRolePropsBeforeProp.ShortcutMaxNum+count)
            {
                rolePropsBefore.Num = rolePropsBefore.Num - (keyRolePropsBeforeProp.ShortcutMaxNum + count);
                keyRoleProps.Num = keyRolePropsBeforeProp.ShortcutMaxNum + count;
            }
            else
            {
                // The whole bag entry is removed because all of its units move to the slot.
                roleStatus.PropsList.Remove(rolePropsBefore);
                keyRoleProps.Num = rolePropsBefore.Num;
            }

            //快捷栏为空，直接添加
            if (keyRolePropsBefore == null)
            {
                // An empty slot just gets the new entry, with nothing to give back.
                roleStatus.ShortcutKeyList.Add(keyRoleProps);
            }
            else//快捷栏不为空，交换位置
            {
                // The old slot item's definition gives its bag stack limit and its type fields for
                // any new stack.
                EProps keyProps = LBase.Get<EProps>(keyRolePropsBefore.PropsID);

                //优先寻找和它ID一样的，且不是满的，然后放到它的包里
                //如果没有，则插道包裹第0位
                foreach (IMRoleProps props in roleStatus.PropsList.Where(c => c.PropID == keyProps.ID && c.Num < keyProps.PropsMaxNum).ToList())
                {
                    // Example: with a stack limit of 10 and a stack holding 7, lastNum is 3. A
                    // slot holding 5 gives 3 to that stack and keeps 2 for the next stack.
                    int lastNum = keyProps.PropsMaxNum - props.Num;
                    if (lastNum < keyRolePropsBefore.Num)
                    {
                        keyRolePropsBefore.Num -= lastNum;
                        props.Num += lastNum;
                    }
                    else
                    {
                        props.Num += keyRolePropsBefore.Num;
                        keyRolePropsBefore.Num = 0;
                        break;
                    }
                }

                // Whatever no existing stack could take becomes a new bag entry at index 0. Its
                // GateID is 0 when there is no current gate.
                if (keyRolePropsBefore.Num > 0)
                {
                    EGate gate = LMapStatus.GetCurrentGate();
                    IMRoleProps rolePropsNew = new IMRoleProps
                                          {
                                              PropID = keyRolePropsBefore.PropsID,
                                              Type = keyProps.Type,
                                              EquippedPart = keyProps.EquippedPart,
                                              Num = keyRolePropsBefore.Num,
                                              GetTime = DateTime.Now,
                                              GateID = gate != null ? gate.ID : 0
                                          };
                    roleStatus.PropsList.Insert(0, rolePropsNew);
                }

                // The old slot entry is removed and the new one appended, so the order of the list
                // does not follow the slot order. Lookups go by Position.
                roleStatus.ShortcutKeyList.Remove(keyRolePropsBefore);
                roleStatus.ShortcutKeyList.Add(keyRoleProps);
            }
        }

        /// <summary>
        /// 直接使用快捷键
        /// </summary>
        /// <param name="position"></param>
        public static void UseShortcutKey(int position)
        {
            // A position of -1 means no slot, and nothing happens.
            if (position == -1)
            {
                return;
            }

            IMRoleShortcutKey roleShortcutKey = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer).ShortcutKeyList.FirstOrDefault(c => c.Position == position);
            // A missing or empty slot does nothing, so Num never drops below zero.
            if (roleShortcutKey == null || roleShortcutKey.Num <= 0)
            {
                return;
            }

            EProps prop = LBase.Get<EProps>(roleShortcutKey.PropsID);
            if (prop == null)
            {
                return;
            }

            // If the prop's conditions fail, nothing is used up and no event fires.
            if (!ConditionsManager.AllConditionsAgreedEx(prop.ConditionList, null))
            {
                return;
            }

            //执行道具事件
            prop.EventList.ForEach(e => EventManager.ExcuteEvent(new OneEvent
                                                                                 {
                                                                                     Name = e.EventName,
                                                                                     Params = e.GetAllParamet(),
                                                                                     Sender = LPlayerStatus.GetCurrentPlayer(),
                                                                                     isPropEvent = true,
                                                                                     MasterID = roleShortcutKey.PropsID
                                                                                 }));
            // One unit is used up per press, after all of the prop's events have been sent.
            roleShortcutKey.Num--;
            if (roleShortcutKey.Num <= 0)
            {
                roleShortcutKey.Num = 0;
            }


            //执行道具技能，触发状态
            Status.TriggerUseShortcutKey(LPlayerStatus.GetCurrentPlayer());

            // Only these eight prop IDs count toward the achievement. The count is kept per
            // GStatus.ID: the first use adds an entry of 1, and each later use adds 1.
            if (prop.ID == 207 || prop.ID == 208 || prop.ID == 209 || prop.ID == 210 || prop.ID == 203 || prop.ID == 204 || prop.ID == 205 || prop.ID == 206)
            {
                if (!AchievementManager.Instance.AchievementData.GameUsedProps.ContainsKey(StatusManager.Instance.GStatus.ID))
                {
                    AchievementManager.Instance.AchievementData.GameUsedProps.Add(StatusManager.Instance.GStatus.ID, 1);
                }
                else
                {
                    AchievementManager.Instance.AchievementData.GameUsedProps[StatusManager.Instance.GStatus.ID]++;
                }

            }
        }

        /// <summary>
        /// 获取快捷键的道具数量
        /// </summary>
        /// <returns></returns>
        public static int GetShortcutKeyPropsCount(int propsID)
        {
            // Sums Num over every bag stack with this PropID. Units sitting on shortcut slots are
            // not counted.
            return LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer).
                PropsList
                .Where(c => c.PropID == propsID).MySum(c=>c.Num);
        }

    }
}
