/*
 * Turns queued skill key presses on one character into animator skill playback. Update ticks
 * cooldowns and keeps the jump-skill flags current, then calls UpdateSkillCommand, which takes one
 * queued command through GetExcuteCommand and plays it through ExcuteCommand. GetValidCommand
 * chooses the skill by matching the running combo list against each skill group through
 * GetComboSkill. It also applies silence, skill replacement, energy and area checks, and can fall
 * back to a single-command skill. SkillBreak and SkillBreak2 cut the current action and start
 * another. OnSkillEnds clears skill state, hit areas and effects when an action ends or is cut.
 * The InSkill flag, the combo list and the queue are shared by all of these, and LateUpdate copies
 * InSkill to the animator each frame.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 角色技能管理
/// </summary>
public class CharSkillCtr : MonoBehaviour
{
    /// <summary>
    ///当前帧数可进行技能螺旋
    /// </summary>
    public bool CurrentStateCanCombo = false;

    //技能技能结束后的收尾动作，在此状态下，只能穿插其他技能
    public bool CurrentStateInSkillEnd = false;

    /// <summary>
    /// 技能指令队列
    /// </summary>
    Queue<CharSkillCommand> SkillCommandCache = new Queue<CharSkillCommand>();

    /// <summary>
    ///可继续衔接的技能队列
    /// </summary>
    List<CharSkillCommand> ComboCommandList = new List<CharSkillCommand>();

    /// <summary>
    /// 上次执行时的帧数
    /// </summary>
    int LastExcuteCommandFrame = 0;

    /// <summary>
    /// 当前出的技能是否是最后一个组合技能
    /// </summary>
    public bool CurrentCastIsLastCombo = false;

    /// <summary>
    /// Not read or written by any method in this class.
    /// </summary>
    int m_CurComboCount;

    /// <summary>
    /// 空中可冲刺次数
    /// </summary>
    public int AirCanSprintTimes = 1;

    //技能队列
    public List<IMRoleSkillCast> SkillCastList = new List<IMRoleSkillCast>();

    /// <summary>
    /// 是否正在施法中(只要开始的动作未结束)
    /// </summary>
    bool InSkill = false;
    /// <summary>
    /// Cached in Start. Most methods dereference it without a null check, so they rely on Start
    /// having found a CharCtr. If Start finds none, it disables the component.
    /// </summary>
    CharCtr m_cctr;

    /// <summary>
    /// 打断并执行了一套新技能
    /// </summary>
    bool IsBreakSkill;

    /// <summary>
    /// 打断执行技能的指令
    /// </summary>
    int BreakComboSkillCommand = 0;
    /// <summary>
    /// Set to Time.frameCount when GetValidCommand's single-command fallback succeeds through
    /// SkillBreak. It is public so other code can read the frame of the last such break.
    /// </summary>
    public int BreakSkillFrame = 0;
    /// <summary>
    /// Seconds spent with InSkill set. Update adds Time.deltaTime each frame while InSkill is true,
    /// and both Update and SetInSkill(false) reset it to zero.
    /// </summary>
    public float InSkillLastTime = 0f;

    // Use this for initialization
    void Start()
    {
        // Only this Start lookup fills the cached controller. Update and OnSkillEnds call
        // GetComponent again for their own checks.
        m_cctr = gameObject.GetComponent<CharCtr>();
        if (m_cctr == null)
        {
            Debug.Log("Find CharCtr faild in gameObject:" + gameObject.name);
            // Disabling the component stops Update and LateUpdate. Unity then also calls
            // OnDisable, which runs OnSkillEnds, and that method checks m_cctr for null before
            // using it.
            base.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Drops a stale combo chain. If the last command ran on frame 100 and no skill is active,
        // frame 141 gives 141 - 100 = 41 > 40 and the chain is cleared. This check and the timer
        // below run before the time-stop return, so they keep working while the game is stopped.
        if (Time.frameCount - LastExcuteCommandFrame > 40 && !InSkill)//超过40帧没有释放技能，清空技能列表
        {
            ComboCommandList.Clear();
        }
        if (InSkill)//施法中检测
        {
            // The skill timer advances even when LGame.IsStop is set, because the stop check comes
            // after it.
            InSkillLastTime += Time.deltaTime;
        }
        else
        {
            InSkillLastTime = 0;
        }

        // From here on, cooldowns, jump-skill flags and command handling all pause while time is
        // stopped.
        if (LGame.IsStop)//时间停止
        {
            return;
        }

        // UpdateSkillCommand and GetValidCommand call Animator methods directly. Returning here
        // keeps them from running on an object that has no Animator.
        if (this.GetComponent<CharCtr>() == null || gameObject.GetComponent<Animator>() == null)
        {
            return;
        }
        if (this.GetComponent<CharInstanceModel>() == null || this.GetComponent<CharInstanceModel>().RoleStatus == null)
        {
            return;
        }
        // Objects whose name contains "_Caster" skip all command handling. LateUpdate and
        // IsCheckAreaEnemy apply the same name test.
        if (name.Contains("_Caster"))//如果是投射物替身
        {
            return;
        }
        // The field is re-pointed each frame at the list owned by RoleStatus. Later edits through
        // SkillCastList, and through AddSkillCasteInfo or SkillBreak adding to
        // RoleStatus.SkillCastList, act on that same list. LateUpdate reads its Count.
        SkillCastList = this.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList;
        if (SkillCastList.Count == 0)
        {
            return;
        }
        foreach (IMRoleSkillCast item in SkillCastList)
        {
            // Cooldown ticks down and is clamped at zero. For example, 0.3 seconds left minus a
            // 0.5 second frame gives -0.2, which becomes 0. GetComboSkill treats any value above
            // zero as not ready.
            item.CurrentCoolingTime -= Time.deltaTime;
            item.CurrentCoolingTime = Mathf.Max(0f, (float)item.CurrentCoolingTime);
        }
        // JumpOneSkill is true only while the float parameter is positive and JumpOneSkillChr is
        // set. OnSkillEnds sets JumpOneSkillChr after an air skill ends with no pending break
        // command.
        if (m_cctr.GetCharStateParams().m_FloatPara > 0 && m_cctr.GetCharStateParams().JumpOneSkillChr)
        {
            m_cctr.GetCharStateParams().JumpOneSkill = true;
        }
        else
        {
            m_cctr.GetCharStateParams().JumpOneSkill = false;
        }
        // Landing clears JumpOneSkillChr, so the next airtime starts with JumpOneSkill false.
        if (m_cctr.GetCharStateParams().m_LandingTriggerState && m_cctr.GetCharStateParams().JumpOneSkillChr)
        {
            m_cctr.GetCharStateParams().JumpOneSkillChr = false;
        }
        // Runs last so that cooldowns and jump flags are already updated for this frame's command.
        UpdateSkillCommand();
    }


    /// <summary>
    /// 结束技能逻辑
    /// </summary>
    private void OnDisable()
    {
        // OnSkillEnds reads and writes animator state through several calls. Without an Animator,
        // the cleanup is skipped entirely.
        if (gameObject.GetComponent<Animator>() == null)
        {
            return;
        }

        // Disabling the character ends any running skill. It clears InSkill, removes hit areas and
        // effects, and may reseed the combo list.
        OnSkillEnds();
    }

    /// <summary>
    /// Runs after Update and any animation events in the frame, so the animator reads the final
    /// InSkill value for this frame.
    /// </summary>
    private void LateUpdate()
    {
        if (LGame.IsStop)
        {
            return;
        }
        // SkillCastList stays empty until Update has bound it to RoleStatus. Until then the
        // animator flag is not written.
        if (SkillCastList.Count == 0)
        {
            return;
        }
        if (name.Contains("_Caster"))//如果是投射物替身
        {
            return;
        }
        Animator ani = gameObject.GetComponent<Animator>();
        if (ani == null)
        {
            return;
        }
        // Copies the flag to the animator's "InSkill" bool parameter.
        ani.SetBool("InSkill", InSkill);
        // IsBreakSkill lasts only from ExcuteCommand to the end of the frame. It is reset both at
        // the start of ExcuteCommand and here.
        IsBreakSkill = false;
    }

    /// <summary>
    /// 添加技能指令
    /// </summary>
    /// <param name="keyNum"></param>
    public void AddSkillCommand(int keyNum)
    {
        // Outside a skill every press is queued. During a skill, a press is buffered only if the
        // queue is empty, so at most one input waits behind an active skill. For example, three
        // presses during one attack leave just the first in the queue.
        if (false == InSkill)
        {
            SkillCommandCache.Enqueue(new CharSkillCommand(keyNum));
            return;
        }
        if (SkillCommandCache.Count > 0)//之前未释放过技能
        {
            return;
        }

        SkillCommandCache.Enqueue(new CharSkillCommand(keyNum));
    }

    /// <summary>
    /// Called once per Update. It runs at most one command per frame.
    /// </summary>
    private void UpdateSkillCommand()
    {
        CharSkillCommand CCommand = GetExcuteCommand();
        if (null != CCommand)
        {
            ExcuteCommand(CCommand.Command);
        }
        else
        {
            // When nothing runs this frame, the animator's SkillID goes back to 0. A value set by
            // ExcuteCommand therefore lasts for only the frame that set it.
            gameObject.GetComponent<Animator>().SetInteger("SkillID", 0);
        }
    }

    /// <summary>
    /// 获取当前可执行的指令
    /// </summary>
    /// <returns></returns>
    private CharSkillCommand GetExcuteCommand()
    {
        // The combo test uses the newest queued command through Last(), but Dequeue removes the
        // oldest. The two are the same command whenever the queue holds one entry, which
        // AddSkillCommand ensures during a skill.
        CharSkillCommand com = null;
        if (SkillCommandCache.Count > 0)
        {
            List<CharSkillCommand> copyCommList = new List<CharSkillCommand>(ComboCommandList);
            copyCommList.Add(new CharSkillCommand(SkillCommandCache.Last().Command));

            // If the command would continue a combo, it waits until CurrentStateCanCombo is true.
            // This class only clears that flag, in ExcuteCommand. Any other command waits until
            // the character is neither in a skill nor in its end phase. In both waiting cases the
            // command stays queued for later frames.
            if (IsComboCommnad(copyCommList))
            {
                if (true == CurrentStateCanCombo)
                {
                    com = SkillCommandCache.Dequeue();
                }
            }
            else
            {
                if (InSkill == false && CurrentStateInSkillEnd == false)
                {
                    com = SkillCommandCache.Dequeue();
                }
            }
        }
        return com;
    }

    /// <summary>
    /// 添加组合技能指令
    /// </summary>
    /// <param name="keyNum"></param>
    public void AddComboCommand(int keyNum)
    {
        // Appends without any check. The chain is cleared by ExcuteCommand, by Update after 40
        // idle frames, and by OnSkillEnds when it reseeds the chain.
        ComboCommandList.Add(new CharSkillCommand(keyNum));
    }

    /// <summary>
    /// 获取组合技能指令
    /// </summary>
    /// <returns></returns>
    public List<CharSkillCommand> GetComboCommand()
    {
        // Returns the live list, not a copy. Changes made by the caller affect later combo
        // matching.
        return ComboCommandList;
    }

    /// <summary>
    /// 执行指定技能
    /// </summary>
    /// <param name="keyNum"></param>
    public void ExcuteCommand(int keyNum)
    {
        // Recorded even when no skill is found. Any attempt resets the 40-frame idle timer in
        // Update.
        LastExcuteCommandFrame = Time.frameCount;
        List<CharSkillCommand> copyCommList = new List<CharSkillCommand>(ComboCommandList);
        copyCommList.Add(new CharSkillCommand(keyNum));
        IsBreakSkill = false;

        // GetValidCommand gets its own copy of the chain plus the new key, so the stored chain is
        // not touched while the lookup runs.
        List<CharSkillCommand> copyCommList2 = new List<CharSkillCommand>(copyCommList);
        CurrentCastIsLastCombo = false;
        // The out parameter writes CurrentCastIsLastCombo directly. OnSkillEnds later reads it to
        // decide whether to clear the command queue.
        IMRoleSkillCast skillModel = GetValidCommand(copyCommList2, out CurrentCastIsLastCombo);


        if (skillModel == null)
        {
            // An unmatched key breaks the chain. The next press starts matching from an empty
            // combo list.
            ComboCommandList.Clear();
            return;
        }
        // The chain grows by one key only when the chosen skill has a follow-up. Reaching the end
        // of a group, or a break in this frame, starts a new chain.
        if (CurrentCastIsLastCombo || IsBreakSkill)
        {
            ComboCommandList.Clear();
        }
        else
        {
            ComboCommandList.Add(new CharSkillCommand(keyNum));
        }
        ESkills skill = LBase.Get<ESkills>(skillModel.SkillID);
        // Closes the combo window. Another combo command can be released only after something sets
        // the flag to true again.
        CurrentStateCanCombo = false;
        // The animator receives the skill's SkillCode, not its SkillID. UpdateSkillCommand sets it
        // back to 0 on the next frame with no command.
        gameObject.GetComponent<Animator>().SetInteger("SkillID", skillModel.SkillCode);
        m_cctr.PlayAnimator(skill.ClipName);
    }

    /// <summary>
    /// 判断是否是组合技能
    /// </summary>
    /// <param name="commands"></param>
    /// <returns></returns>
    public bool IsComboCommnad(List<CharSkillCommand> commands)
    {
        CharStatesParams charStatesParams = m_cctr.GetCharStateParams();
        // A character counts as airborne if animator layer 0 is in the "Float" state or the float
        // parameter is positive. Air-only skills are then the only ones kept, and they are left
        // out on the ground.
        bool isInAir = gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Float");
        if (charStatesParams.m_FloatPara > 0)
        {
            isInAir = true;
        }


        // Each group in GetGroupCastSkill is treated as one ordered combo sequence. Its list order
        // is the order in which keys must be pressed.
        foreach (var groupSkillItem in m_cctr.model.RoleStatus.GetGroupCastSkill())
        {
            // onGroupList is a shared field. Each group rebuilds it from scratch, and
            // GetValidCommand reuses the same list.
            onGroupList.Clear();
            for (int i = 0; i < groupSkillItem.Value.Count; i++)
            {
                IMRoleSkillCast roleSkillCast = groupSkillItem.Value[i];
                // Entries with CommandID 0 or IsEnable false are removed from the sequence, so the
                // list indexes that GetComboSkill compares refer to usable entries only.
                if (roleSkillCast.CommandID != 0 && roleSkillCast.IsEnable)
                {
                    if (isInAir && roleSkillCast.GetSpaceRange() != SpaceRange.Air || !isInAir && roleSkillCast.GetSpaceRange() == SpaceRange.Air)
                    {
                        continue;
                    }
                    onGroupList.Add(roleSkillCast);
                }
            }
            if (onGroupList.Count == 0)
            {
                continue;
            }


            IMRoleSkillCast skillItem = GetComboSkill(commands, onGroupList);
            if (skillItem != null && skillItem != onGroupList[0])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scratch buffer shared by IsComboCommnad and GetValidCommand. Its contents are valid only
    /// until the next group is processed or either method is called again.
    /// </summary>
    private List<IMRoleSkillCast> onGroupList = new List<IMRoleSkillCast>();

    /// <summary>
    /// 获取正在执行的招式
    /// </summary>
    /// <returns></returns>
    public IMRoleSkillCast GetValidCommand(List<CharSkillCommand> fullcommand, out bool isLast)
    {
        isLast = false;
        bool isBreak = false;
        // An empty list, fear on the last frame, or a turn in progress all stop casting before any
        // group is inspected.
        if (fullcommand.Count == 0)
        {
            return null;
        }
        if (m_cctr.GetCharStateParams().m_bLastFreamFear)
        {
            return null;
        }
        if (m_cctr.isPlayRurnTurn())
        {
            return null;
        }
        CharInstanceModel charModel = gameObject.GetComponent<CharInstanceModel>();
        CharStatesParams charStatesParams = m_cctr.GetCharStateParams();
        IMRoleSkillCast skillModel = null;
        bool isInAir = gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Float");
        if (charStatesParams.m_FloatPara > 0)
        {
            isInAir = true;
        }


        // Filters each group the same way IsComboCommnad does, so both methods agree on which
        // entries can match.
        foreach (var groupSkillItem in m_cctr.model.RoleStatus.GetGroupCastSkill())
        {
            onGroupList.Clear();
            for (int i = 0; i < groupSkillItem.Value.Count; i++)
            {
                IMRoleSkillCast roleSkillCast = groupSkillItem.Value[i];
                if (roleSkillCast.CommandID != 0 && roleSkillCast.IsEnable)
                {
                    if (isInAir && roleSkillCast.GetSpaceRange() != SpaceRange.Air || !isInAir && roleSkillCast.GetSpaceRange() == SpaceRange.Air)
                    {
                        continue;
                    }
                    onGroupList.Add(roleSkillCast);
                }
            }
            if (onGroupList.Count == 0)
            {
                continue;
            }

            // A group with no match, or with a matched entry still cooling down, is skipped and
            // the next group is tried.
            IMRoleSkillCast skillItem = GetComboSkill(fullcommand, onGroupList);
            if (skillItem == null)
            {
                continue;
            }

            ESkills skill = LBase.Get<ESkills>(skillItem.SkillID);


            // 验证是否空中第次数
            if (skillItem.IsCheckJumpState != CheckJumpType.None)
            {
                // Jump-gated entries need the current jump count to equal the value returned by
                // IsCheckJumpState.GetHashCode(). If it differs, the group is skipped.
                if (!(charStatesParams.m_JumpTimes == skillItem.IsCheckJumpState.GetHashCode()))
                {
                    continue;
                }
            }
            //控制时间：沉默技能时间内不能释放除冲刺技能以外的技能
            if (name == LPlayerStatus.CurrentPlayer &&
                charModel.IsHaveCurrentStatus(StatusFuncType.Silence) &&
                skillItem.CommandID != 1 && skillItem.CommandID != 2 && skillItem.CommandID != 20)
            {
                // Checked only for the object whose name equals LPlayerStatus.CurrentPlayer. Under
                // silence, any matched skill outside command IDs 1, 2 and 20 stops the whole
                // lookup, including the single-command fallback.
                return null;
            }


            //关联系技能 + X
            bool isReplaceSkill = false;
            // Groups with no entries were skipped above, so this is true whenever control gets
            // here. Only the last-entry check below can clear it.
            if (onGroupList.Count > 0)//可进行替换技能
            {
                isReplaceSkill = true;
            }
            // Matching the final entry marks the cast as a chain ender, and ExcuteCommand then
            // clears the combo list.
            if (onGroupList.Last() == skillItem)//指定的技能已到末尾,不需要执行替换技能
            {
                isLast = true;
                isReplaceSkill = false;
            }


            //当前状态是否受技能替换
            if (name == LPlayerStatus.CurrentPlayer && !charModel.IsHaveCurrentStatus(StatusFuncType.Silence))
            {
                // Status.ReplaceSkill may return a different skill ID for the player. A different
                // ID is returned at once and skips the energy, area and MP checks below.
                int skillNew = Status.ReplaceSkill(gameObject, skill.ID, isReplaceSkill, isBreak);
                if (skillNew != skill.ID)
                {
                    IMRoleSkillCast reqSkillItem = charModel.RoleStatus.SkillCastList.FirstOrDefault(c => c.SkillID == skillNew);
                    if (reqSkillItem == null)
                    {
                        // If the replacement skill has no cast entry yet, one is created and added
                        // to RoleStatus.SkillCastList with the matched entry's CommandID.
                        reqSkillItem = AddSkillCasteInfo(charModel, skillNew, skillItem.CommandID);
                    }
                    return reqSkillItem;
                }
            }
            // 解决问题:非强制性击假中，无法打断
            if (gameObject.GetComponent<CharCtr>().GetCurrentPlayingAnimationClip() == "Ukemi" && skill.IsCanBreakUkmei)
            {
                // While in "Ukemi", a skill marked IsCanBreakUkmei is played directly on layer 0
                // with InSkill set. The null return keeps ExcuteCommand from playing it a second
                // time.
                SetInSkill(true);
                gameObject.GetComponent<Animator>().Play(skill.ClipName, 0);
                return null;
            }


            // Energy cost: either zero when energy conservation triggers, or EnergyValue reduced
            // by the derate rate. For example, EnergyValue 20 with rate 0.25 gives 20 × 0.75 = 15.
            float consumeEnergy = 0;
            if (skill != null)
            {
                consumeEnergy = skill.EnergyValue;
                // 替换消耗
                if (Status.TriggerEnergyConservation(gameObject, skill.ID, true))
                {
                    consumeEnergy = 0;
                }
                else
                {
                    float rate = 0;
                    if (charModel.IsHaveCurrentStatus(StatusFuncType.SkillEnergyDerate))
                    {
                        rate = (float)Status.GetSkillEnergyDeratePerent(gameObject, skill.ID);
                    }
                    consumeEnergy *= (1 - rate);
                }
            }

            // If the pre-check finds no target in the area, the loop stops, not just this group.
            // Selection then moves on to the single-command fallback.
            if (skill.IsPreCheckArea)//如果技能启动需要预先进行范围判定
            {
                if (skill.IsPreCheckArea && true == IsCheckAreaEnemy(skill.IsPreCheckFriendlyObj, skill.IsPreCheckKnockDownObj, skill.PreCheckAreaX, skill.PreCheckAreaY))
                {

                }
                else
                {
                    break;
                }
            }



            // MP is compared against the reduced cost. A skill with cost 15 can cast at exactly 15
            // MP.
            if (charModel.RoleStatus.CurMP >= consumeEnergy)
            {
                // Clips whose name starts with "SC" run through LCharSkillExecutor here, not
                // through the animator. MP is deducted only in this branch, and skillModel stays
                // null, so ExcuteCommand plays nothing for them.
                if (skill.ClipName.StartsWith("SC"))
                {
                    charModel.RoleStatus.CurMP -= consumeEnergy;

                    Status.TriggerSkillSpecialEvent(gameObject, skill.ID);
                    skillModel = null;
                    LCharSkillExecutor.Executor(gameObject.GetComponent<CharActionCallBacks>(), gameObject.GetComponent<CharCtr>().m_RoleName, skill.ClipName, 0, 1, gameObject.GetComponent<CharCtr>().OtherWeaponID);
                    // The cost paid is stored per skill ID in skillInfoList, overwriting any
                    // earlier value for that skill.
                    if (charModel.skillInfoList.ContainsKey(skill.ID))
                    {
                        charModel.skillInfoList[skill.ID] = consumeEnergy;
                    }
                    else
                    {
                        charModel.skillInfoList.Add(skill.ID, consumeEnergy);
                    }
                    // The float cost is cast to int for this call, so the fraction is dropped. For
                    // example, 15.6 becomes 15.
                    Status.TriggerMoreEnergyConsume(charModel.gameObject, (int)consumeEnergy, false, (int)consumeEnergy);
                    break;

                }
                else
                {
                    // Ordinary clips are not charged here. The matched entry is returned for
                    // ExcuteCommand to play.
                    skillModel = skillItem;
                    break;
                }
            }
            else
            {
                // The window shows the text for "ui_1170" for 2 seconds unless isBreak is set.
                // Lack of MP ends group matching either way.
                if (false == isBreak)
                {
                    AppUI.GetWindow<TipsBoxWindow>("").Show(InputCode.None, LLanguageInfo.GetValue("ui_1170"), Color.white, 2);
                }
                break;
            }
        }
        // The single-command fallback below uses the last command only. A one-key list, or a chain
        // that no group matched, ends up here.
        int LastComm = fullcommand.Last().Command;

        if (skillModel == null)//组合技能无法执行,执行普通技能
        {
            // ComboType strings start with "Air:" or "Ground:". AddSkillCasteInfo and SkillBreak
            // build them as CastingRange + ":" + ID.
            string castedRange = isInAir ? "Air:" : "Ground:";
            List<IMRoleSkillCast> castList = SkillCastList.Where(s => s.IsEnable && s.CommandID == LastComm && s.ComboType.StartsWith(castedRange)).ToList();
            for (int i = 0; i < castList.Count; i++)
            {
                IMRoleSkillCast modelcast = castList[i];

                // 验证是否空中第次数
                if (modelcast.IsCheckJumpState != CheckJumpType.None)
                {
                    // Uses the same jump-count test as the group loop.
                    if (!(charStatesParams.m_JumpTimes == modelcast.IsCheckJumpState.GetHashCode()))
                    {
                        continue;
                    }
                }

                ESkills skill = modelcast.GetSkillInfo();
                // A fallback entry is chosen only if its skill can break others, is not a
                // replacement skill, isBreak is set, and SkillBreak succeeds with this command ID.
                // That success also marks the frame as a break, which makes ExcuteCommand clear
                // the combo chain.
                if (skill.IsBreakOther && skill.IsReplaceSkill == false && true == isBreak)
                {
                    if (SkillBreak(modelcast.SkillID, charStatesParams.IsCharForword, 0, true, false, true, LastComm))
                    {
                        skillModel = modelcast;
                        IsBreakSkill = true;
                        BreakSkillFrame = Time.frameCount;
                        break;
                    }
                }
            }
            // When no break happened this frame, the pending break command is cleared, so
            // OnSkillEnds will not reseed the combo list with it.
            if (IsBreakSkill == false)
            {
                BreakComboSkillCommand = 0;
            }
        }
        else//组合技能可以执行
        {
            // A combo skill that can break others may also go through SkillBreak. That call passes
            // no command ID, so BreakComboSkillCommand is left as it is.
            ESkills skill = skillModel.GetSkillInfo();
            if (skill.GetSkillCode() != 60021)//吹哨子取消打断
            {
                if (skill.IsBreakOther && skill.IsReplaceSkill == false && true == isBreak)
                {
                    if (SkillBreak(skillModel.SkillID, charStatesParams.IsCharForword, 0, true, false))
                    {
                        IsBreakSkill = true;
                        BreakSkillFrame = Time.frameCount;
                    }
                }
            }
        }
        return skillModel;
    }

    /// <summary>
    /// 获取可执行的组合技能
    /// </summary>
    /// <param name="commands"></param>
    /// <param name="standCommandList"></param>
    /// <returns></returns>
    private IMRoleSkillCast GetComboSkill(List<CharSkillCommand> commands, List<IMRoleSkillCast> standCommandList)
    {
        if (commands.Count == 0)
        {
            return null;
        }

        List<CharSkillCommand> commandsNew = new List<CharSkillCommand>(commands);
        while (commandsNew.Count - standCommandList.Count > 0)
        {
            commandsNew.RemoveAt(0);
        }
        bool ischeck = true;
        for (int i = 0; i < commandsNew.Count; i++)
        {
            // Every compared entry must be off cooldown, not just the final one. A cooling opener
            // blocks the whole chain.
            if (commandsNew[i].Command != standCommandList[i].CommandID || standCommandList[i].CurrentCoolingTime > 0)
            {
                ischeck = false;
                break;
            }
        }
        return ischeck == false ? null : standCommandList[commandsNew.Count - 1];
    }

    /// <summary>
    /// Returns the name of the first clip in the controller whose name matches the current layer 0
    /// state. If no clip name matches, or there is no Animator, it returns an empty string.
    /// </summary>
    public string GetCurrentPlayingAnimationClip()
    {
        GameObject obj = gameObject;
        if (obj == null)
        {
            return string.Empty;
        }
        Animator ani = obj.GetComponent<Animator>();
        if (ani == null)
        {
            Debug.Log("Faild to find Animator Component in GameObject: " + gameObject.name);
            return string.Empty;
        }
        foreach (var item in ani.runtimeAnimatorController.animationClips)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName(item.name))
            {
                return item.name;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 技能播放后清空持续监测标志
    /// </summary>
    /// <param name="ClipName"></param>
    /// <param name="isDestory">isDestory : 是当前技能播放结束 还是 外界设置的被打断</param>
    public void OnSkillEnds(string ClipName = null, bool isDestory = false, bool isRealSkillEnd = false, bool clearCommand = true)
    {
        // Clears any input queued during a finishing combo move, so those presses do not start a
        // new chain.
        if (CurrentCastIsLastCombo)//如果当前技能是最后一个技能的话，清除掉技能释放队列
        {
            SkillCommandCache.Clear();
        }

        // A clip named m_DeadSkill + "_End" clears m_DeadSkill. The null check on ClipName means a
        // call without a clip name never clears it.
        if (ClipName != null && ClipName == m_cctr.GetCharStateParams().m_DeadSkill + "_End")//剑灵吸收死者生平技能完成后修改标志
        {
            m_cctr.GetCharStateParams().m_DeadSkill = null;
        }
        // InSkill is cleared before anything else is torn down. SkillBreak depends on this order,
        // because it calls this method first and only then sets InSkill back to true.
        SetInSkill(false);
        if (m_cctr != null)
        {
            // Builds the motion key from the playing clip with every "_End" removed, plus "_" and
            // the role name. For example, "Slash_End" for role R becomes "Slash_R".
            string playinglipName = m_cctr.GetCurrentPlayingAnimationClip().Replace("_End", "") + "_" + m_cctr.m_RoleName;
            if (LSkills.AllMotionList().ContainsKey(playinglipName))
            {
                ESkills skill = LSkills.AllMotionList()[playinglipName];

                if (gameObject.GetComponent<CharInstanceModel>() != null && gameObject.GetComponent<CharInstanceModel>().RoleStatus != null)
                {
                    IMRoleSkillCast skillModel = gameObject.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList.FirstOrDefault(c => c.SkillID == skill.ID);
                    // An air skill that ends with no pending break command sets JumpOneSkillChr.
                    // Update then sets JumpOneSkill while the character is still floating, and
                    // landing clears both.
                    if (skillModel != null && skillModel.CastRange == SpaceRange.Air && BreakComboSkillCommand == 0)
                    {
                        m_cctr.GetCharStateParams().JumpOneSkillChr = true;
                    }

                    // Only a real skill end picks a weapon-specific standby state. Any other end
                    // always selects state 0. Without a matching weapon type, holding Down selects
                    // 1 and otherwise 0 is used.
                    if (isRealSkillEnd)
                    {
                        if (skill.WeaponType == WeaponType.Fencing)//重剑待机状态
                        {
                            gameObject.GetComponent<CharCtr>().SetStandbyState((int)100);
                        }
                        else if (skill.WeaponType == WeaponType.DoubleKnife)//双剑待机状态
                        {
                            gameObject.GetComponent<CharCtr>().SetStandbyState((int)200);
                        }
                        else if (skill.WeaponType == WeaponType.LongShot)//弩枪待机状态
                        {
                            gameObject.GetComponent<CharCtr>().SetStandbyState((int)300);
                        }
                        else if (skill.WeaponType == WeaponType.PullingKnife)//种子待机状态
                        {
                            gameObject.GetComponent<CharCtr>().SetStandbyState((int)400);
                        }
                        else if (skill.WeaponType == WeaponType.SwordAndShield)//剑盾待机状态
                        {
                            gameObject.GetComponent<CharCtr>().SetStandbyState((int)700);
                        }
                        else
                        {
                            if (InputManager.HaveInput(InputCode.Down, KeyPressType.Press))
                            {
                                gameObject.GetComponent<CharCtr>().SetStandbyState((int)1);
                            }
                            else
                            {
                                gameObject.GetComponent<CharCtr>().SetStandbyState((int)0);
                            }
                        }

                    }
                    else
                    {
                        gameObject.GetComponent<CharCtr>().SetStandbyState((int)0);
                    }

                    // The pending break command is consumed once the skill bound to that command
                    // has ended.
                    if (BreakComboSkillCommand != 0 && skillModel != null)
                    {
                        if (skillModel.CommandID == BreakComboSkillCommand)
                        {
                            BreakComboSkillCommand = 0;
                        }
                    }
                }
            }
        }

        Animator ani1 = gameObject.GetComponent<Animator>();
        if (ani1 != null)
        {
            if (ani1.enabled == true && ani1.isInitialized == true)
            {
                // A pending break command becomes the new one-entry combo chain, so the next key
                // is matched as the second step after it. This happens only while the Animator is
                // enabled and initialized.
                if (BreakComboSkillCommand != 0)
                {
                    ComboCommandList.Clear();
                    ComboCommandList.Add(new CharSkillCommand(BreakComboSkillCommand));
                }
            }
        }

        // Hit areas under the character are destroyed, except those whose name contains "JN" and
        // those marked as friendly events.
        AreaDetectionCtr[] msg = gameObject.GetComponentsInChildren<AreaDetectionCtr>();//销毁判定块
        for (int i = 0; i < msg.Length; i++)
        {
            if (msg[i].name.Contains("JN") || msg[i].m_IsFriendlyEvent == true)
            {
                continue;
            }
            msg[i].DestoryArea();
        }

        // TriggerObstacleEffectCtr objects go back to the pool unless the ReboundKnife status is
        // active.
        if (gameObject.GetComponent<CharInstanceModel>() != null && !gameObject.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.ReboundKnife))
        {
            TriggerObstacleEffectCtr[] effectCtrs = gameObject.GetComponentsInChildren<TriggerObstacleEffectCtr>();
            foreach (TriggerObstacleEffectCtr item in effectCtrs)
            {
                SkillAreaPoolManager.Destroy(item.transform);
            }
        }

        // Runs after InSkill is cleared, but still reads the current animator state to find the
        // skill ID when no clip name is given.
        RemoveSkillEffect(ClipName, isDestory, isRealSkillEnd);

        // Only the player, and only when not interrupted, has its disable timer reset.
        if (gameObject == LPlayerStatus.player && !gameObject.GetComponent<CharCtr>().IsInterrupt())
        {
            GetComponent<CharCtr>().GetCharStateParams().m_DisableLastTime = 0;
        }
    }

    /// <summary>
    /// 获得是否处于施法中
    /// </summary>
    /// <returns></returns>
    public bool GetIsInSkill()
    {
        return InSkill;
    }

    /// <summary>
    /// 设置施法状态
    /// </summary>
    /// <param name="b"></param>
    public void SetInSkill(bool b)
    {
        // Repeated calls with the same value do nothing, so the timer reset and the sync to
        // CharStatesParams happen only on a real change.
        if (InSkill == b)
        {
            return;
        }
        InSkill = b;
        if (!InSkill)
        {
            InSkillLastTime = 0;
        }
        if (GetComponent<CharCtr>() != null)
        {
            // Copies the flag into CharStatesParams.m_InSkill, so code that reads the state params
            // sees the same value.
            GetComponent<CharCtr>().GetCharStateParams().m_InSkill = InSkill;
        }

    }

    /// <summary>
    /// 获取技能冷却时间
    /// </summary>
    /// <returns></returns>
    public double GetCurrentSkillCastCoolingTime(string roleName, int skillID, int emphasisID)
    {
        double cct = 0;//冷却时间
        string skillRealRoleName = roleName;

        string relatedRoleName = LPlayerStatus.GetSkillRelatedRoleName(roleName);

        if (!string.IsNullOrEmpty(relatedRoleName))
        {
            skillRealRoleName = relatedRoleName;
        }
        List<ESkills> skills = LObjectIndex.ListSkillByCharName(skillRealRoleName);
        if (emphasisID == 0)
        {
            ESkills skill = skills.FirstOrDefault(s => s.ID == skillID);
            if (skill != null)
            {
                cct = skill.SkillCoolingTime;
            }

        }
        else
        {
            ESkillEmphasis skillEmphasis = LBase.Get<ESkillEmphasis>(emphasisID);
            if (skillEmphasis != null)
            {
                cct = skillEmphasis.NewSkillCoolingTime;
            }

        }

        return cct;
    }

    /// <summary>
    /// 终止当前动作，执行新动作
    /// </summary>
    /// <param name="skillid">新动作ID</param>
    /// <param name="charForword"></param>
    /// <param name="disableTime">不可操作时间</param>
    /// <returns></returns>
    public bool SkillBreak(int skillid, bool charForword, float disableTime = 0, bool isCasted = true, bool isqe = false, bool isSetKeyCode = false, int CommandID = 0, bool isCombo = false, bool isReplaceSkill = false)
    {
        CharInstanceModel model = GetComponent<CharInstanceModel>();
        CharCtr cctr = GetComponent<CharCtr>();

        IMRoleSkillCast skillItem = model.RoleStatus.SkillCastList.FirstOrDefault(c => c.SkillID == skillid);
        if (!isCasted && skillItem == null)//被动技能
        {
            skillItem = new IMRoleSkillCast();
        }
        if (skillItem == null)
            return false;
        ESkills nextSkill = LBase.Get<ESkills>(skillid);
        if (!isCasted && skillItem.SkillID == 0)//被动技能
        {
            skillItem.EmphasisID = 0;
            skillItem.Index = 0;
            skillItem.ComboType = nextSkill.CastingRange + ":" + nextSkill.ID;
            skillItem.CommandID = CommandID;
            skillItem.SkillID = nextSkill.ID;
            skillItem.SkillCode = nextSkill.GetSkillCode();
            skillItem.CastRange = nextSkill.CastingRange;
            skillItem.CurrentCoolingTime = 0;
            skillItem.IsEnable = true;
            skillItem.InherentSkillsOrder = nextSkill.InherentSkillOrder;
            model.RoleStatus.SkillCastList.Add(skillItem);
        }
        // A forced move (isqe) re-enables a disabled entry, and isReplaceSkill always enables it,
        // so the enable check below can pass.
        if ((isqe && skillItem.IsEnable == false) || isReplaceSkill == true)
        {
            skillItem.IsEnable = true;
        }
        float consumeEnergy = nextSkill.EnergyValue;
        // 替换消耗
        if (Status.TriggerEnergyConservation(gameObject, nextSkill.ID, true))
        {
            consumeEnergy = 0;
        }
        else
        {
            float rate = 0;
            if (model.IsHaveCurrentStatus(StatusFuncType.SkillEnergyDerate))
            {
                rate = (float)Status.GetSkillEnergyDeratePerent(gameObject, nextSkill.ID);
            }
            consumeEnergy *= (1 - rate);
        }

        if (nextSkill != null && skillItem.IsEnable)
        {
            // The skill must either be able to break others, or be allowed to break "Ukemi" while
            // that state is playing. Cooldown, MP, the UIEnter press, the crush-wall value 1 and
            // sleep then each block the break on their own.
            if (nextSkill.IsBreakOther || (nextSkill.IsCanBreakUkmei
                && gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Ukemi")))
            {
                if (model.RoleStatus.CurMP >= consumeEnergy
                    && skillItem.CurrentCoolingTime <= 0
                    && InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Press) == false
                    && cctr.GetCharStateParams().m_JumpCrushWall != 1
                    && cctr.GetCharStateParams().m_bSleepStatus == false
                    )
                {
                    Animator ani = gameObject.GetComponent<Animator>();
                    // Both lists are pipe-separated state names. For example, CanNotBreakSkills
                    // "A|B" blocks the break while state A or B plays, and a non-empty
                    // CanBreakSkills allows it only from the listed states.
                    if (!string.IsNullOrEmpty(nextSkill.CanNotBreakSkills) && nextSkill.CanNotBreakSkills.Split('|').Any(c => ani.GetCurrentAnimatorStateInfo(0).IsName(c)))
                    {
                        return false;
                    }
                    if (!string.IsNullOrEmpty(nextSkill.CanBreakSkills) && !nextSkill.CanBreakSkills.Split('|').Any(c => ani.GetCurrentAnimatorStateInfo(0).IsName(c)))
                    {
                        return false;
                    }
                    // The old facing is stored before the turn. A failed turn cancels the break
                    // only when roleEntity.NeedTurn is set.
                    cctr.GetCharStateParams().BreakSkillForward = cctr.GetCharStateParams().IsCharForword;
                    if (cctr.SetCharForword(charForword, true, isqe) == false && cctr.roleEntity.NeedTurn)
                    {
                        Debug.Log("改变方向失败！" + cctr.GetCharStateParams().m_ForbidChangeForwardTime);
                        return false;
                    }
                    //预判范围是否存在目标
                    if (nextSkill.IsPreCheckArea)
                    {
                        if (!(nextSkill.IsPreCheckArea
                            && true == IsCheckAreaEnemy(nextSkill.IsPreCheckFriendlyObj, nextSkill.IsPreCheckKnockDownObj, nextSkill.PreCheckAreaX, nextSkill.PreCheckAreaY)))
                        {
                            Debug.Log("预判范围内无对象,无法执行技能！" + nextSkill.IsPreCheckArea);
                            return false;
                        }
                    }

                    //如果是npc打断就需要改变方向回正
                    if (gameObject.tag == "NPC")
                    {
                        cctr.FinishRunTurn(false);
                        charForword = cctr.GetCharStateParams().IsCharForword;
                    }

                    // The clip name is captured before CancelForceMove and OnSkillEnds change
                    // state. It decides BreakSkillName below.
                    string name = cctr.GetCurrentPlayingAnimationClip();
                    cctr.CancelForceMove(true);
                    if (gameObject.tag == "NPC")
                    {
                        cctr.GetCharStateParams().m_InSkillBreak = true;
                        cctr.GetCharStateParams().m_SkillBreakName = nextSkill.ClipName;
                    }
                    // From hit-reaction or knockback states, StandBy is played first and then the
                    // new clip.
                    if (ani.GetCurrentAnimatorStateInfo(0).IsName("Interupt0")
                        || ani.GetCurrentAnimatorStateInfo(0).IsName("Interupt1")
                        || ani.GetCurrentAnimatorStateInfo(0).IsName("Knockback0")
                        || ani.GetCurrentAnimatorStateInfo(0).IsName("Knockback1")
                        || ani.GetCurrentAnimatorStateInfo(0).IsName("KnockbackEnd0")
                        || ani.GetCurrentAnimatorStateInfo(0).IsName("KnockbackEnd1")
                        )
                    {
                        cctr.PlayAnimator("StandBy");
                    }

                    // A player break bound to a command stores it here before OnSkillEnds runs.
                    // OnSkillEnds then seeds the combo list with it, so the next key continues
                    // from this skill.
                    if (CommandID > 0 && gameObject.tag == "Player")
                    {
                        BreakComboSkillCommand = CommandID;
                    }
                    if (!isCombo)
                    {
                        // Ends the interrupted skill before the new one starts. Callers pass
                        // isCombo true to skip this cleanup.
                        OnSkillEnds(isDestory: true);
                    }
                    cctr.GetCharStateParams().m_DisableLastTime = disableTime;
                    if (isSetKeyCode && skillItem.CommandID > 0 && GetComponent<PlayerController>() != null)
                    {
                        GetComponent<PlayerController>().SetCurrentKeyCode(skillItem.CommandID);
                    }
                    // Must come after OnSkillEnds, which clears InSkill. Swapping the two would
                    // leave the new skill running with InSkill false.
                    SetInSkill(true);
                    /// 强制移动时禁止回身
                    if (isqe)
                    {
                        cctr.GetCharStateParams().m_ForbidChangeForwardTime = 0.1f;
                    }
                    // If the interrupted clip name contains "CS", BreakSkillName is that clip.
                    // Otherwise it is m_PreSkillName, or an empty string when that is null.
                    if (!name.Contains("CS"))
                    {
                        if (cctr.GetCharStateParams().m_PreSkillName != null)
                        {
                            cctr.GetCharStateParams().BreakSkillName = cctr.GetCharStateParams().m_PreSkillName;
                        }
                        else
                        {
                            cctr.GetCharStateParams().BreakSkillName = "";
                        }
                    }
                    else
                    {
                        cctr.GetCharStateParams().BreakSkillName = name;
                    }
                    // Stores how far the interrupted state had played, as a normalized time, so a
                    // value of 1.0 means one full loop.
                    cctr.GetCharStateParams().BreakSkillFrame = ani.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().SetCameraShake(0, 0, 0, 0.5f);
                    cctr.PlayAnimator(nextSkill.ClipName, 0, 0);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Does the same work as SkillBreak with two differences. There is no IsBreakOther or "Ukemi"
    /// requirement, so any enabled, affordable and ready skill can break in. It also passes
    /// clearCommand false when ending the old skill. Like SkillBreak, it creates a passive entry
    /// first and does not deduct MP.
    /// </summary>
    public bool SkillBreak2(int skillid, bool charForword, float disableTime = 0, bool isCasted = true, bool isqe = false, bool isSetKeyCode = false, int CommandID = 0, bool isCombo = false, bool isReplaceSkill = false)
    {
        CharInstanceModel model = GetComponent<CharInstanceModel>();
        CharCtr cctr = GetComponent<CharCtr>();

        IMRoleSkillCast skillItem = model.RoleStatus.SkillCastList.FirstOrDefault(c => c.SkillID == skillid);
        if (!isCasted && skillItem == null)//被动技能
        {
            skillItem = new IMRoleSkillCast();
        }
        if (skillItem == null)
            return false;
        ESkills nextSkill = LBase.Get<ESkills>(skillid);
        if (!isCasted && skillItem.SkillID == 0)//被动技能
        {
            skillItem.EmphasisID = 0;
            skillItem.Index = 0;
            skillItem.ComboType = nextSkill.CastingRange + ":" + nextSkill.ID;
            skillItem.CommandID = CommandID;
            skillItem.SkillID = nextSkill.ID;
            skillItem.SkillCode = nextSkill.GetSkillCode();
            skillItem.CastRange = nextSkill.CastingRange;
            skillItem.CurrentCoolingTime = 0;
            skillItem.IsEnable = true;
            skillItem.InherentSkillsOrder = nextSkill.InherentSkillOrder;
            model.RoleStatus.SkillCastList.Add(skillItem);
        }
        if ((isqe && skillItem.IsEnable == false) || isReplaceSkill == true)
        {
            skillItem.IsEnable = true;
        }
        float consumeEnergy = nextSkill.EnergyValue;
        // 替换消耗
        if (Status.TriggerEnergyConservation(gameObject, nextSkill.ID, true))
        {
            consumeEnergy = 0;
        }
        else
        {
            float rate = 0;
            if (model.IsHaveCurrentStatus(StatusFuncType.SkillEnergyDerate))
            {
                rate = (float)Status.GetSkillEnergyDeratePerent(gameObject, nextSkill.ID);
            }
            consumeEnergy *= (1 - rate);
        }

        // All gates are combined in one condition here, and it lacks the break-permission test
        // that SkillBreak applies first.
        if (nextSkill != null && skillItem.IsEnable
            && model.RoleStatus.CurMP >= consumeEnergy
            && skillItem.CurrentCoolingTime <= 0
            && InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Press) == false
            && cctr.GetCharStateParams().m_JumpCrushWall != 1
            && cctr.GetCharStateParams().m_bSleepStatus == false
            )
        {
            Animator ani = gameObject.GetComponent<Animator>();
            if (!string.IsNullOrEmpty(nextSkill.CanNotBreakSkills) && nextSkill.CanNotBreakSkills.Split('|').Any(c => ani.GetCurrentAnimatorStateInfo(0).IsName(c)))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(nextSkill.CanBreakSkills) && !nextSkill.CanBreakSkills.Split('|').Any(c => ani.GetCurrentAnimatorStateInfo(0).IsName(c)))
            {
                return false;
            }
            cctr.GetCharStateParams().BreakSkillForward = cctr.GetCharStateParams().IsCharForword;
            if (cctr.SetCharForword(charForword, true, isqe) == false && cctr.roleEntity.NeedTurn)
            {
                Debug.Log("改变方向失败！" + cctr.GetCharStateParams().m_ForbidChangeForwardTime);
                return false;
            }
            //预判范围是否存在目标
            if (nextSkill.IsPreCheckArea)
            {
                if (!(nextSkill.IsPreCheckArea
                    && true == IsCheckAreaEnemy(nextSkill.IsPreCheckFriendlyObj, nextSkill.IsPreCheckKnockDownObj, nextSkill.PreCheckAreaX, nextSkill.PreCheckAreaY)))
                {
                    Debug.Log("预判范围内无对象,无法执行技能！" + nextSkill.IsPreCheckArea);
                    return false;
                }
            }

            //如果是npc打断就需要改变方向回正
            if (gameObject.tag == "NPC")
            {
                cctr.FinishRunTurn(false);
                charForword = cctr.GetCharStateParams().IsCharForword;
            }

            string name = cctr.GetCurrentPlayingAnimationClip();
            cctr.CancelForceMove(true);
            if (gameObject.tag == "NPC")
            {
                cctr.GetCharStateParams().m_InSkillBreak = true;
                cctr.GetCharStateParams().m_SkillBreakName = nextSkill.ClipName;
            }
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("Interupt0")
                || ani.GetCurrentAnimatorStateInfo(0).IsName("Interupt1")
                || ani.GetCurrentAnimatorStateInfo(0).IsName("Knockback0")
                || ani.GetCurrentAnimatorStateInfo(0).IsName("Knockback1")
                || ani.GetCurrentAnimatorStateInfo(0).IsName("KnockbackEnd0")
                || ani.GetCurrentAnimatorStateInfo(0).IsName("KnockbackEnd1")
                )
            {
                cctr.PlayAnimator("StandBy");
            }

            if (CommandID > 0 && gameObject.tag == "Player")
            {
                BreakComboSkillCommand = CommandID;
            }
            if (!isCombo)
            {
                // Passes clearCommand false, unlike SkillBreak. Every other cleanup step is the
                // same.
                OnSkillEnds(isDestory: true, clearCommand: false);
            }
            cctr.GetCharStateParams().m_DisableLastTime = disableTime;
            if (isSetKeyCode && skillItem.CommandID > 0 && GetComponent<PlayerController>() != null)
            {
                GetComponent<PlayerController>().SetCurrentKeyCode(skillItem.CommandID);
            }
            SetInSkill(true);
            /// 强制移动时禁止回身
            if (isqe)
            {
                cctr.GetCharStateParams().m_ForbidChangeForwardTime = 0.1f;
            }
            if (!name.Contains("CS"))
            {
                if (cctr.GetCharStateParams().m_PreSkillName != null)
                {
                    cctr.GetCharStateParams().BreakSkillName = cctr.GetCharStateParams().m_PreSkillName;
                }
                else
                {
                    cctr.GetCharStateParams().BreakSkillName = "";
                }
            }
            else
            {
                cctr.GetCharStateParams().BreakSkillName = name;
            }
            cctr.GetCharStateParams().BreakSkillFrame = ani.GetCurrentAnimatorStateInfo(0).normalizedTime;
            LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().SetCameraShake(0, 0, 0, 0.5f);
            cctr.PlayAnimator(nextSkill.ClipName, 0, 0);
            return true;
        }

        return false;
    }

    /// <summary>
    /// 获取当前技能ID
    /// </summary>
    /// <param name="ClipName">动作名称</param>
    /// <param name="isEnd">是否是结束动作</param>
    /// <returns>技能ID</returns>
    public int GetCurrentSkillID(string ClipName = null, bool isEnd = false)
    {
        int key = 0;
        if (gameObject.GetComponent<CharInstanceModel>() == null) return key;
        string roleName = gameObject.GetComponent<CharCtr>().GetRealRoleName();
        string clipName = ClipName;
        Animator ani = gameObject.GetComponent<Animator>();
        if (ani == null || ani.isActiveAndEnabled == false) return key;

        if (string.IsNullOrEmpty(ClipName))
            clipName = Utility.GetAnimatorCurrentStateName(ani, ani.GetCurrentAnimatorStateInfo(0));
        if (clipName.Contains("CS"))
        {
            string ctemp = clipName;
            if (clipName.Contains("End") && !isEnd)
            {
                clipName = ctemp.Replace("_End", "");
            }
        }
        ESkills skill = null;
        if (LSkills.AllMotionList().ContainsKey(clipName + "_" + roleName))
        {
            skill = LSkills.AllMotionList()[clipName + "_" + roleName];
        }
        if (skill != null)
            key = skill.ID;
        return key;
    }

    /// <summary>
    /// 清除技能特效
    /// </summary>
    /// <param name="ClipName"></param>
    /// <param name="IsInterrupt">是否为播放一半时被打断，如果播放一半被打断了，则需要立即将还在播放中的特效强制移除</param>
    public void RemoveSkillEffect(string ClipName = null, bool IsInterrupt = false, bool isRealSkillEnd = false)
    {
        int ID = 0;
        CharCtr cctr = gameObject.GetComponent<CharCtr>();

        if (cctr != null)
        {
            ID = GetCurrentSkillID(ClipName);
        }
        if (ID == 0)
        {
            return;
        }

        cctr.RemoveSkillEndEffectByType(ID, 3);
        cctr.RemoveEffect(ID, isRealSkillEnd, IsInterrupt);
        cctr.RemoveSoundEffect(ID, IsInterrupt, isRealSkillEnd);
        if (!string.IsNullOrEmpty(ClipName))
        {
            // For clips without "CS", both lookups use the same key, so the same ID is cleared
            // twice.
            ID = GetCurrentSkillID(ClipName, true);
            cctr.RemoveEffect(ID, isRealSkillEnd, IsInterrupt);
            cctr.RemoveSoundEffect(ID, IsInterrupt, isRealSkillEnd);
        }
    }

    /// <summary>
    /// 判断所释放技能坐标范围(Area)内是否有敌人存在
    /// </summary>
    /// <returns></returns>
    public bool IsCheckAreaEnemy(bool isFriendly, bool isKnockDown, float disX, float disY)
    {
        GameObject[] arrPlayer = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] arrNpc = GameObject.FindGameObjectsWithTag("NPC");

        List<GameObject> playerList = new List<GameObject>(arrPlayer);
        playerList.AddRange(arrNpc);
        playerList.RemoveAll((c) => { return c.name.Contains("Caster"); });
        // A horizontal range of 0 is replaced by 8.5. A vertical range of 0 means no vertical
        // limit.
        if (disX == 0)
        {
            disX = 8.5f;
        }

        List<GameObject> result = new List<GameObject>();
        CharInstanceModel sourceModel = gameObject.GetComponent<CharInstanceModel>();
        for (int i = 0; i < playerList.Count; i++)
        {
            CharInstanceModel targetModel = playerList[i].GetComponent<CharInstanceModel>();
            if (targetModel == null || sourceModel == null
                || sourceModel.RoleStatus.SideNum == CampType.NonStandPoint
                || targetModel.RoleStatus.SideNum == CampType.NonStandPoint)
            {
                continue;
            }
            //　找敌人
            if (isFriendly && sourceModel.RoleStatus.SideNum != targetModel.RoleStatus.SideNum
                || isFriendly == false && sourceModel.RoleStatus.SideNum == targetModel.RoleStatus.SideNum)
            {
                continue;
            }
            if (playerList[i].GetComponent<CharCtr>() == null || playerList[i].GetComponent<CharCtr>().roleEntity == null)
            {
                continue;
            }
            //boss多个身体检测
            if (playerList[i].GetComponent<CharCtr>().roleEntity.Type == CharType.Boss)
            {
                if (playerList[i].GetComponent<CharCtr>().roleEntity.MainBodyCanBeHit == false)//主体身体不可被攻击，需要判断身体全部身体
                {
                    CharPartCtr[] bossPartList = playerList[i].GetComponentsInChildren<CharPartCtr>();
                    for (int j = 0; j < bossPartList.Length; j++)
                    {
                        if (bossPartList[j].CurrentScale > 0)
                        {
                            // The distance between two points that differ only in x is the
                            // absolute gap. For example, a part at x = 9 and a caster at x = 2
                            // give 7, which is inside the default range of 8.5.
                            float xDistance = Vector3.Distance(new Vector3(bossPartList[j].transform.position.x, 0, 0),
                                new Vector3(gameObject.transform.position.x, 0, 0));
                            float yDistance = Vector3.Distance(new Vector3(bossPartList[j].transform.position.y, 0, 0),
                                new Vector3(gameObject.transform.position.y, 0, 0));
                            if (xDistance < disX)
                            {
                                if (disY == 0 || (disY > 0 && yDistance < disY))
                                {
                                    if (!result.Contains(bossPartList[j].CharObj))
                                    {
                                        result.Add(bossPartList[j].CharObj);
                                        // One part within range is enough to count the boss. The
                                        // loop stops after adding the boss's CharObj.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else//boss身体可以被攻击
                {
                    float xDistance = Vector3.Distance(new Vector3(playerList[i].transform.position.x, 0, 0),
                               new Vector3(gameObject.transform.position.x, 0, 0));

                    float yDistance = Vector3.Distance(new Vector3(playerList[i].transform.position.y, 0, 0),
                               new Vector3(gameObject.transform.position.y, 0, 0));
                    if (xDistance < disX
                        && (disY == 0 || (disY > 0 && yDistance < disY))
                        && result.Contains(playerList[i]) == false)
                    {
                        result.Add(playerList[i]);
                    }
                }

            }
            else
            {
                // Characters that are not bosses and whose main body cannot be hit are never
                // counted as targets.
                if (playerList[i].GetComponent<CharCtr>().roleEntity.MainBodyCanBeHit == false)//非主体身体不可被攻击，则不能当做技能目标
                {
                    continue;
                }
                float xDistance = Vector3.Distance(new Vector3(playerList[i].transform.position.x, 0, 0),
                               new Vector3(gameObject.transform.position.x, 0, 0));
                float yDistance = Vector3.Distance(new Vector3(playerList[i].transform.position.y, 0, 0),
                               new Vector3(gameObject.transform.position.y, 0, 0));
                if (xDistance < disX)
                {
                    if (disY == 0 || (disY > 0 && yDistance < disY))
                    {
                        if (result.Contains(playerList[i]) == false)
                        {
                            result.Add(playerList[i]);
                        }
                    }
                }
            }

        }

        // With isKnockDown set, only targets in the "Knockdown" or "FloatKnockdownEnd" state on
        // layer 0 remain. The loop removes from a copy so it can keep indexing the original list.
        if (isKnockDown)//是否只检查击飞目标
        {
            List<GameObject> temp = new List<GameObject>(result);
            for (int i = 0; i < result.Count; i++)
            {
                AnimatorStateInfo info = result[i].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
                if (!info.IsName("Knockdown") && !info.IsName("FloatKnockdownEnd"))
                    temp.Remove(result[i]);
            }
            result = temp;
        }

        if (result.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 增加角色的技能的冷却信息
    /// </summary>
    /// <param name="charModel">角色的数据记录</param>
    /// <param name="skillid">技能ID</param>
    /// <returns>角色的技能的冷却信息</returns>
    public IMRoleSkillCast AddSkillCasteInfo(CharInstanceModel charModel, int skillid, int CommandID)
    {
        IMRoleSkillCast skillItem = new IMRoleSkillCast();
        ESkills nextSkill = LBase.Get<ESkills>(skillid);
        if (skillItem.SkillID == 0)//被动技能
        {
            skillItem.EmphasisID = 0;
            skillItem.Index = 0;
            skillItem.ComboType = nextSkill.CastingRange + ":" + nextSkill.ID;
            skillItem.CommandID = CommandID;
            skillItem.SkillID = nextSkill.ID;
            skillItem.SkillCode = nextSkill.GetSkillCode();
            skillItem.CastRange = nextSkill.CastingRange;
            skillItem.CurrentCoolingTime = 0;
            skillItem.IsEnable = true;
            skillItem.InherentSkillsOrder = nextSkill.InherentSkillOrder;
            // The entry is appended without checking for an existing entry with the same SkillID.
            // The caller in GetValidCommand checks first.
            charModel.RoleStatus.SkillCastList.Add(skillItem);
        }
        return skillItem;
    }
}
