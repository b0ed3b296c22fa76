/*
 * Drives per-frame skill events for a character's Animator. On entering a state it caches the
 * character components, finds the skill that matches the state name and resets frame tracking. It
 * also updates the jump, rest, landing, charge and task state, then runs an update at once. Each
 * update turns normalized time into a frame number and passes every frame since the last one to
 * LCharSkillExecutor, ending held skills when their key is up. Exit sends frame -1 and clears
 * per-state flags, and the Hprestore_now helpers spread an HP gain over that state's playback.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class AnimatorEventTrigger : StateMachineBehaviour
{
    /// <summary>
    /// Name passed to the skill executor. It is filled once from the role name on the first enter,
    /// and swapped for the related role name when LPlayerStatus returns one.
    /// </summary>
    private string charName = "";

    /// <summary>
    /// Last whole frame already sent to the executor in this state. It resets to 0 on enter, so the
    /// first update sends frames 1 through the current one.
    /// </summary>
    private int m_PreFrame = 0;

    /// <summary>
    /// State name used as the clip key for the skill lookup and for every executor call.
    /// </summary>
    private string m_CurrentStateName = "";

    /// <summary>
    /// Computed again from each state entered, so every state this behaviour sees uses its own
    /// clip length.
    /// </summary>
    private float totalFrame = -1;

    /// <summary>
    /// Set once a non-looping state has run past its end and its last frame was sent; later updates
    /// then only check for a held key being released.
    /// </summary>
    private bool IsEnd = false;

    /// <summary>
    /// 已回血量
    /// </summary>
    private int recoveredHp;

    /// <summary>
    /// 回血回蓝量
    /// </summary>
    private int willRecoverHP;

    /// <summary>
    /// Released through AudioPoolManager on state exit when not null.
    /// </summary>
    private GameObject skillendSoundObj;

    /// <summary>
    /// Cached from the animator's object on enter and passed to every executor call; the update
    /// sends no frames while it is null.
    /// </summary>
    private CharActionCallBacks charActionCallBacks;

    /// <summary>
    /// Cached on enter. While it is null, enter stops after the frame count and the update returns
    /// before sending any events.
    /// </summary>
    private CharInstanceModel charInstanceModel;

    private CharCtr charCtr;

    /// <summary>
    /// Skill cast whose clip name equals the current state exactly; its EmphasisID is sent with
    /// each frame.
    /// </summary>
    private IMRoleSkillCast currentSkillCast;

    /// <summary>
    /// Skill cast whose clip matches the current state, or that state without its _End suffix. Its
    /// command key decides when a held skill may end.
    /// </summary>
    private IMRoleSkillCast relatedSkillCast;

    /// <summary>
    /// Skill record found by clip name; it stays null for states that are not skills.
    /// </summary>
    private ESkills currentSkillEntity;

    /// <summary>
    /// The order matters here: cache the components, set the frame count, look up the skill, change
    /// the flags, then run an immediate update, so frame events start on the frame the state is
    /// entered.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // 动画开始计时
        if (charInstanceModel == null)
        {
            charInstanceModel = animator.gameObject.GetComponent<CharInstanceModel>();
        }
        if (charCtr == null)
        {
            charCtr = animator.gameObject.GetComponent<CharCtr>();
        }
        if (charActionCallBacks == null)
        {
            charActionCallBacks = animator.gameObject.GetComponent<CharActionCallBacks>();
        }
        // Frame count of the entered state at 60 per second: a 1 s clip gives 60 frames. The
        // animator speed is left out; it may be 0 here (freeze, paralysis) or a run speed.
        totalFrame = stateInfo.length / 0.0166666675f;
        // The frame count is set above these returns, so later updates still know the length when
        // enter stops early.
        if (LGame.IsStop) return;
        if (charInstanceModel == null) return;
        // 获取动画状态
        m_CurrentStateName = Utility.GetAnimatorCurrentStateName(animator, stateInfo);
        // 获取技能
        GetSkill(charInstanceModel, m_CurrentStateName, out currentSkillCast, out relatedSkillCast, out currentSkillEntity);
        // 清除跳跃
        if (!stateInfo.IsName("Jump1") && !stateInfo.IsName("Jump2") && !stateInfo.IsName("Jump3") && !stateInfo.IsName("Jump4"))
        {
            charCtr.GetCharStateParams().SetJumping(false);
        }
        // 是否休息状态
        if (stateInfo.IsName("NPCStandBy"))
        {
            charCtr.InNPCStandByState = true;
        }
        // 是否着陆前状态
        if (stateInfo.IsName("Landing2"))
        {
            charCtr.InLanding2 = true;
        }
        // 若起始状态不是技能结束状态
        if (!m_CurrentStateName.EndsWith("_End"))
        {
            // 取消SkillCanEnd
            animator.SetBool("SkillCanEnd", false);
            // 若是蓄力技能
            if (currentSkillEntity != null && currentSkillEntity.IsPowerStorage)
            {
                // Stores the frame on which charging began; 0 means no charge is in progress.
                charCtr.PowerStorage = Time.frameCount;
            }
            else
            {
                charCtr.PowerStorage = 0;
            }
        }
        // 检测动画结束
        IsEnd = false;
        // Frame counting restarts for each state, together with the end flag.
        m_PreFrame = 0;
        // hprestore_now进入
        OnHprestore_nowEnter(animator, stateInfo);
        // Resolved only once per behaviour instance and then kept for every later state.
        if (string.IsNullOrEmpty(charName))
        {
            charName = charCtr.m_RoleName;
            string relatedRoleName = LPlayerStatus.GetSkillRelatedRoleName(charName);
            if (!string.IsNullOrEmpty(relatedRoleName))
            {
                charName = relatedRoleName;
            }
        }
        if (currentSkillEntity != null)
        {
            // 是否为主角
            if (animator.gameObject == LPlayerStatus.GetCurrentPlayer())
            {
                // 本地技能运行时，更新本地当前信息运行时信息
                TaskContext context = new TaskContext();
                // Both task sweeps read this same context, which holds only the skill ID.
                context.SetParamsValue("skillid", currentSkillEntity.ID);
                // 任务-本地技能运行时，更新本地当前信息运行时信息
                LPlayerTaskStatus.TaskExcuteSweep(context, TaskExcuteType.PlayerUseSkill);
                // 任务-本地使用特定技能运行时，更新本地当前信息运行时信息
                LPlayerTaskStatus.TaskExcuteSweep(context, TaskExcuteType.PlayerUseSkillWithState);
            }
            // 替换下一个技能等待时间
            Status.TriggerReplaceSkillWaitingTime(animator.gameObject, m_CurrentStateName);
            // 触发技能特殊事件
            Status.TriggerSkillSpecialEvent(animator.gameObject, currentSkillEntity.ID);
            // 是技能状态
            if (m_CurrentStateName.Contains("CS"))
            {
                // 若当前记录技能名存在
                if (charCtr.GetCharStateParams().m_CurSkillName != null)
                {
                    // 技能名保存时间
                    charCtr.GetCharStateParams().m_SkillNameSaveTime = 0.5f;
                    // 前一技能名 = 当前记录技能名
                    charCtr.GetCharStateParams().m_PreSkillName = charCtr.GetCharStateParams().m_CurSkillName;
                }
                // 当前记录技能名 = 技能名
                charCtr.GetCharStateParams().m_CurSkillName = m_CurrentStateName;
            }
        }
        charCtr.GetCharStateParams().m_EndSkillStatus = false;
        // Calling the update here sends the frames already reached on the entry frame, without
        // waiting for the next Update.
        OnStateUpdate(animator, stateInfo, layerIndex);
    }

    //OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (charCtr == null)
        {
            charCtr = animator.gameObject.GetComponent<CharCtr>();
        }
        // 是否为造成伤害的物体
        if (animator.gameObject.name.Contains("_Caster"))
        {
            // Objects whose name contains _Caster get no frame events at all.
            return;
        }
        // While the game is stopped no frames advance. Only the release of a held stop-last or
        // charging skill is checked, so letting go of its key can still end it.
        if (LGame.IsStop)
        {
            // 技能
            if (relatedSkillCast != null && currentSkillEntity != null)
            {
                // 是否是技能停顿或蓄力
                if (currentSkillEntity.IsStopLast || currentSkillEntity.IsPowerStorage)
                {
                    // 是否有对应按键
                    if (!InputManager.HaveInput((InputCode)relatedSkillCast.CommandID, KeyPressType.Press))
                    {
                        // 设置动画SKillCanEnd状态
                        animator.SetBool("SkillCanEnd", true);
                        // 技能动作停顿，技能按键没停顿
                        LCharSkillExecutor.Executor(charActionCallBacks, charName, m_CurrentStateName, 0, -2, charCtr.OtherWeaponID);
                    }
                }
            }
            return;
        }
        if (LWeather.GetGateCamera() == null) return;
        if (charCtr == null) return;
        if (charCtr.roleEntity == null) return;
        if (charInstanceModel == null) return;
        if (string.IsNullOrEmpty(m_CurrentStateName))
        {
            m_CurrentStateName = Utility.GetAnimatorCurrentStateName(animator, stateInfo);
        }
        // While this flag is set no events are sent and m_PreFrame stays unchanged, so counting
        // resumes where it stopped.
        if (charCtr.GetCharStateParams().bLastFreamStop)
        {
            return;
        }
        // 动画播放时间
        float normalizeTime = stateInfo.normalizedTime;
        // A finished non-looping state has already sent its last frame, so only the held-key
        // release is checked.
        if (normalizeTime > 1 && !stateInfo.loop && IsEnd)
        {
            // 技能
            if (relatedSkillCast != null && currentSkillEntity != null)
            {
                // 是否是技能停顿或蓄力
                if (currentSkillEntity.IsStopLast || currentSkillEntity.IsPowerStorage)
                {
                    // 是否有对应按键
                    if (!InputManager.HaveInput((InputCode)relatedSkillCast.CommandID, KeyPressType.Press))
                    {
                        // 设置动画SKillCanEnd状态
                        animator.SetBool("SkillCanEnd", true);
                        // 技能动作停顿，技能按键没停顿
                        LCharSkillExecutor.Executor(charActionCallBacks, charName, m_CurrentStateName, 0, -2, charCtr.OtherWeaponID);
                    }
                }
            }
            return;
        }
        // 动画速度 != 0
        if (animator.speed == 0) return;
        // 是否是冰冻状态
        if (charInstanceModel.IsHaveCurrentStatus(Assets.Scripts.Model.Entity.StatusFuncType.Frozen)) return;
        // 事件集
        if (charActionCallBacks == null) return;
        // 帧数 !=0
        if (stateInfo.length == 0) return;
        // 帧数 != 无穷大
        if (stateInfo.length == float.PositiveInfinity) return;
        // 动画当前播放时间
        float newTime = normalizeTime % 1;
        // 动画播放时间 总帧数
        float resultFrame = newTime*totalFrame;
        // The first update past the end of a non-looping state sends up to the last frame, and
        // IsEnd makes later updates skip sending.
        if (normalizeTime > 1 && !stateInfo.loop)
        {
            resultFrame = totalFrame;
            IsEnd = true;
        }
        else if (normalizeTime > 0 && newTime == 0)
        {
            // A whole normalized time such as 1.0 wraps newTime to 0, so the clip's last frame is
            // used instead of frame 0.
            resultFrame = totalFrame;
        }

        // 是否是蓄力技能
        if (currentSkillEntity != null && currentSkillEntity.IsPowerStorage)
        {
            // Charging skills count frames on the unwrapped normalized time, so frames keep rising
            // past the clip end; normalized time 1.5 on a 60-frame clip gives frame 90.
            resultFrame = normalizeTime * totalFrame;
        }

        // 强调ID
        int emphasisID = 0;

        // The emphasis ID comes from the exactly matched cast when there is one, otherwise from
        // Status for the skill record, and is 0 when neither exists.
        if (currentSkillCast == null)
        {
            if (currentSkillEntity != null)
            {
                emphasisID = Status.GetSkillEmphasisID(animator.gameObject, currentSkillEntity.ID);
            }
        }
        else
        {
            // 强调ID等于当前技能强调ID
            emphasisID = currentSkillCast.EmphasisID;
            CharStatesParams curStateParams = null;
            if (animator.gameObject.GetComponent<CharCtr>() != null)
            {
                curStateParams = animator.gameObject.GetComponent<CharCtr>().GetCharStateParams();
            }
            if (curStateParams != null && currentSkillCast.SkillID == 55 && curStateParams.m_JumpTimes == 0 && curStateParams.m_FloatPara > 0)
            {
                curStateParams.m_JumpTimes = 1;
            }
        }
        // 技能
        if (relatedSkillCast != null && currentSkillEntity != null)
        {
            // 是否是技能停顿或蓄力
            if (currentSkillEntity.IsStopLast || currentSkillEntity.IsPowerStorage)
            {
                // 是否有对应按键
                if (!InputManager.HaveInput((InputCode)relatedSkillCast.CommandID, KeyPressType.Press))
                {
                    // 设置动画SKillCanEnd状态
                    animator.SetBool("SkillCanEnd", true);
                    // 技能动作停顿，技能按键没停顿
                    LCharSkillExecutor.Executor(charActionCallBacks, charName, m_CurrentStateName, 0, -2, charCtr.OtherWeaponID);
                }
            }
        }

        // 执行对应Event
        for (int i = 1; i <= (resultFrame - m_PreFrame); i++)
        {
            // Every frame from m_PreFrame+1 to resultFrame is sent in order. For example,
            // m_PreFrame 10 and resultFrame 13.7 send frames 11, 12 and 13.
            int curframe = m_PreFrame + i;
            LCharSkillExecutor.Executor(charActionCallBacks, charName, m_CurrentStateName, emphasisID, curframe, animator.gameObject.GetComponent<CharCtr>().OtherWeaponID);
            if (currentSkillEntity != null)
            {
                Status.TriggerSkillEmphasis(animator.gameObject, currentSkillEntity.ID, curframe);
            }
        }
        // The fraction is dropped, so the next range starts after the last whole frame sent. When
        // a loop wraps, resultFrame falls below m_PreFrame: nothing is sent and counting restarts
        // from the lower frame.
        m_PreFrame = (int)resultFrame;
        // hprestore_now播放，执行回血回蓝技能效果
        OnHprestore_nowUpdate(animator, stateInfo);
    }

    //OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (charCtr == null)
        {
            charCtr = animator.gameObject.GetComponent<CharCtr>();
        }
        // 尸体播放完毕，角色可以站起来
        if (stateInfo.IsName("Dead2"))
        {
            // The death lock is lifted once Dead2 has played out.
            charCtr.IsInDeading = false;
        }
        // Landing2结束，角色可以移动
        if (stateInfo.IsName("Landing2"))
        {
            charCtr.InLanding2 = false;
        }
        // 退出休息状态
        charCtr.InNPCStandByState = false;
        if (charCtr == null)
        {
            return;
        }
        // 强调ID
        int emphasisID = GetEmphasisId(animator, currentSkillCast);
        // 技能执行完毕
        LCharSkillExecutor.Executor(charActionCallBacks, charName, m_CurrentStateName, emphasisID, -1, charCtr.OtherWeaponID);

        // The executor has just been told with frame -1 that the state is done. Leaving StandBy
        // while the standby state is 100, 200, 300, 400 or 700 resets it to the role's own
        // StandByType.
        if (charCtr.GetCharStateParams().StandbyState == 100 ||
            charCtr.GetCharStateParams().StandbyState == 200 ||
            charCtr.GetCharStateParams().StandbyState == 300 ||
            charCtr.GetCharStateParams().StandbyState == 400 ||
            charCtr.GetCharStateParams().StandbyState == 700
        )
        {
            //这种情况下自动切换到循环状态
            if (stateInfo.IsName("StandBy"))
            {
                charCtr.SetStandbyState((int)charCtr.roleEntity.StandByType);
            }
        }
        if (skillendSoundObj != null)
        {
            AudioPoolManager.DestroyAudio(skillendSoundObj);
        }
        // 如果离开冲刺状态
        if (stateInfo.IsName("Sprint"))
        {
            // 重置基础攻击禁止时间
            charCtr.GetCharStateParams().m_DisableLastTime = 0;
            charCtr.QEPreIntervalTime = 0;
            animator.SetBool("Sprint", false);
        }
        // 若离开跳跃动画
        if (stateInfo.IsName("Jump1")
            || stateInfo.IsName("Jump2")
            || stateInfo.IsName("Jump3")
            || stateInfo.IsName("Jump4"))
        {
            charCtr.GetCharStateParams().SetJumping(false);
        }
        if (stateInfo.IsName("Hprestore_End"))
        {
            charCtr.GetCharStateParams().m_HpRestore = false;
        }
        if (stateInfo.IsName("Walk_out") || stateInfo.IsName("Transmit_out") || stateInfo.IsName("Warp_out"))
        {
            // Leaving a walk, transmit or warp exit state resumes the character.
            charCtr.Resume();
        }

        // hprestore_now退出，执行回血回蓝技能效果
        OnHprestore_nowExit(animator, stateInfo);
    }

    /// <summary>
    /// The skill record comes from the clip name, and the casts searched are those with a command
    /// and no cooldown left. Each cast is keyed into LSkills as RoleID*100000+SkillCode, so role 12
    /// with code 305 gives 1200305. The first cast whose clip equals the state sets both outputs.
    /// The first whose clip equals the state minus _End sets only relatedSkillCast.
    /// </summary>
    private void GetSkill(CharInstanceModel cctr, string currentState, out IMRoleSkillCast currentSkill, out IMRoleSkillCast relatedSkillCast, out ESkills currentSkillModel)
    {
        currentSkill = null;
        currentSkillModel = null;
        relatedSkillCast = null;
        if (cctr == null) return;
        currentSkillModel = LObjectIndex.GetSkillByClipName(currentState);
        var skills = cctr.RoleStatus.SkillCastList
            .Where(c => (c.CommandID != 0 && c.CurrentCoolingTime == 0));
        foreach (IMRoleSkillCast list in skills)
        {
            int skillIndexkey = cctr.RoleStatus.RoleID * 100000 + list.SkillCode;
            if (LSkills.ListAllSkill().ContainsKey(skillIndexkey))
            {
                ESkills model = LSkills.ListAllSkill()[skillIndexkey];
                if (model != null)
                {
                    if (model.ClipName == currentState)
                    {
                        currentSkill = list;
                        relatedSkillCast = list;
                        break;
                    }
                    else if (model.ClipName == currentState.Replace("_End", ""))
                    {
                        relatedSkillCast = list;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rule as the update's emphasis choice, used for the frame -1 call on exit.
    /// </summary>
    private int GetEmphasisId(Animator animator, IMRoleSkillCast currentSkill)
    {
        int emphasisID = 0;
        if (currentSkill == null)
        {
            if (currentSkillEntity != null)
            {
                emphasisID = Status.GetSkillEmphasisID(animator.gameObject, currentSkillEntity.ID);
            }
        }
        else
        {
            emphasisID = currentSkill.EmphasisID;
        }
        return emphasisID;
    }

    /// <summary>
    /// Player only. At the start of Hprestore_now the target gain is the life limit times the
    /// HPRecover of the first shortcut's prop, plus 20% with SensitivePhysique. A limit of 1000 and
    /// 0.3 gives 300, then 360.
    /// </summary>
    private void OnHprestore_nowEnter(Animator animator, AnimatorStateInfo stateInfo)
    {
        if (!animator.CompareTag("Player")) return;
        if (!stateInfo.IsName("Hprestore_now")) return;      
        IMRole curStatus = LPlayerStatus.GetCurrentPlayerStatus();
        var prop = LBase.Get<EProps>(curStatus.ShortcutKeyList.FirstOrDefault().PropsID);
        willRecoverHP = (int)(curStatus.FightAttribute.LifeLimit * prop.HPRecover);
        if (Status.IsFuncTypeCanExecute(animator.gameObject, StatusFuncType.SensitivePhysique))
        {
            willRecoverHP += (int)(willRecoverHP * 0.2f);
        }
        recoveredHp = 0;
    }
        
    private void OnHprestore_nowUpdate(Animator animator, AnimatorStateInfo stateInfo)
    {
        if (!animator.CompareTag("Player")) return;
        if (!stateInfo.IsName("Hprestore_now")) return;       
        // Adds the share due so far minus what was already added. With a target of 360, normalized
        // time 0.5 brings the total to 180.
        int needAdd = (int)(stateInfo.normalizedTime * willRecoverHP) - recoveredHp;
        recoveredHp += needAdd;
        LPlayerStatus.GetCurrentPlayerStatus().AddCurHP(needAdd);
    }

    private void OnHprestore_nowExit(Animator animator, AnimatorStateInfo stateInfo)
    {
        if (!animator.CompareTag("Player")) return;
        if (!stateInfo.IsName("Hprestore_now")) return;      
        // Only a state that played to the end tops up the remainder; an interrupted one keeps just
        // the partial gain.
        if (stateInfo.normalizedTime >= 1f)
        {
            int needAdd = willRecoverHP - recoveredHp;
            recoveredHp += needAdd;
            LPlayerStatus.GetCurrentPlayerStatus().AddCurHP(needAdd);
        }
    }
}
