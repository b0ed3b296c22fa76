/*
 * Applies the effects of a landed hit to characters: floating damage numbers, enemy health strips,
 * energy changes, camera shake, time scaling, and five reactions that interrupt, push back, knock
 * down, forcibly move or lift the target. The reaction methods share one pattern. They read the
 * receiver's CharCtr, CharSkillCtr, Animator and CharInstanceModel, and drop the hit for objects
 * off layer 8. Most of them also test Tolerance against the hit force plus the attacker's Sunder.
 * They then end the target's current skill, pick an animator state from the one already playing,
 * and write stun, facing and forced-movement values into the character's state params. Reactions
 * hand off to each other: Knockdown and BoundFloat send air-range targets to Knockback, and
 * Knockback and Knockdown send targets flagged m_IsIngoreBackAndDown to Interuption, so changing
 * one method's checks changes the others. All methods are static and use no fields of the class.
 */
using UnityEngine;
using System;

using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;


public partial class SkillEventsAct
{
    /// <summary>
    /// Shows a pooled 3D damage number for a hit. A zero amount or a target that is inactive in the
    /// hierarchy produces nothing. While the target's CharCtr reports IsInDeading, numbers with i
    /// equal to 4 are dropped and other values of i still show. The spawned object is positioned
    /// first, and Init then receives the same position along with the kind, amount and side flag.
    /// </summary>
    public static void HpFace(int i, Vector3 position, int HpNumber, bool isPlayer,GameObject behitObj)
    {
        if (HpNumber == 0)
            return;

        if (behitObj != null && !behitObj.activeInHierarchy)
        {
            return;
        }

        var charCtr = behitObj.GetComponent<CharCtr>();
        if (charCtr && charCtr.IsInDeading && i == 4)
            return;

        Transform damageNumber = MultiObjectManager.Spawn("DamageNumber3D");
        damageNumber.position = position;
        damageNumber.GetComponent<DamageNumberCtr>().Init(i, position, HpNumber, isPlayer);
    }

    /// <summary>
    /// Creates a blood strip only for characters whose role type is NPC or StandNPC. Objects
    /// without a CharCtr, and every other role type, are ignored.
    /// </summary>
    public static void EnemyHpUi(float now, float max, string name, GameObject Enemy)
    {
        var charCtr = Enemy.GetComponent<CharCtr>();
        if (charCtr && (charCtr.roleEntity.Type == CharType.NPC || charCtr.roleEntity.Type == CharType.StandNPC))
        {
           Control_MonstersBloodStrip.CreateBloodStripByMonster(Enemy, now, max);
        }
    }

    public static void ComboPoints(int Num, GameObject Enemy, float time)
    {
        if (Enemy == null)
            return;
    }

    /// <summary>
    /// Adds Change to the receiver's CurMP and clamps the result to 0..EnergyLimit. A non-null
    /// launcher or receiver on any layer other than 8 cancels the change. Example: CurMP 90, Change
    /// +30 and EnergyLimit 100 give 120, and Min brings it to 100. CurMP 20 with Change -50 gives
    /// -30, and Max brings it to 0.
    /// </summary>
    public static void EnergyChange(GameObject Launcher, GameObject Receiver, int Change)
    {
        if (Launcher != null && Launcher.layer != 8)
            return;
        
        if (Receiver != null && Receiver.layer != 8)
            return;

        CharInstanceModel aimInstance = Receiver.GetComponent<CharInstanceModel>();
        if (aimInstance != null)
        {
            aimInstance.RoleStatus.CurMP += Change;
            aimInstance.RoleStatus.CurMP = Mathf.Min((float)aimInstance.RoleStatus.CurMP, aimInstance.RoleStatus.FightAttribute.EnergyLimit);
            aimInstance.RoleStatus.CurMP = Mathf.Max((float)aimInstance.RoleStatus.CurMP, 0);
        }
    }

    /// <summary>
    /// Forwards duration, range, vertical offset and decay to the GamePlayCameraCtr on the camera
    /// returned by LWeather.GetGateCamera. When that camera lacks the component, only a log line is
    /// written and nothing shakes.
    /// </summary>
    public static void ScreenShake(float ShakeLastTime, float ShakeRange, float OffsetY = 0f,float decay=0.5f)
    {
        GamePlayCameraCtr mainCam = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>();
        if (mainCam == null)
        {
            Debug.Log("MainCamera does not have a CameraCtr Component!");
        }
        else
        {
            mainCam.SetCameraShake(ShakeLastTime, ShakeRange, OffsetY, decay);
        }
    }

    /// <summary>
    /// Asks the shared battle controller to change the time scale for lasttime seconds, passing
    /// isTimeScaleExclusive through unchanged. While the current player has a TimeStop status the
    /// request is dropped before the controller is even looked up, so that status's scale is not
    /// replaced by this call.
    /// </summary>
    public static void TimeChange(float ChangeScale, float lasttime,bool isTimeScaleExclusive=false)
    {
        //判断当前角色是否是时停状态，是的话不做时间恢复
        if (LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.TimeStop))
        {
            return;
        }

        SharedBattleCtr sbc = SharedBattleCtr.GetSharedBattleCtr();
        if (sbc == null)
        {
            Debug.Log("Find ShareBattle Controller Faild!");
        }
        else
        {
            sbc.TimeScaleChange(ChangeScale, lasttime,false,isTimeScaleExclusive);
        }
    }

    /// <summary>
    /// Puts Receiver into hit-stun. The checks run in a fixed order: layer and components, then
    /// grabbed/RunTurn02/dead-skill immunity, tolerance, climbing knock-off, InvalidInterrupt, the
    /// InvalidParaAndDel roll and an active defend skill. Only a hit that passes every check clears
    /// ReboundKnife and plays a reaction.
    /// </summary>
    public static void Interuption(GameObject Launcher,GameObject Receiver,int InteruptForce,float DisableTime,bool isIgnoreInvincible,bool isJudgeTorlence = true,bool isRelatedCombo=false,int MaxForce=0,int MinForce=0)
    {
        if (Receiver != null && Receiver.layer != 8)
            return;

        // 获得数据
        // 状态修改
        // 动画播放
        // 动作终止

        var aimCtr = Receiver.GetComponent<CharCtr>();
        var aimSkillCtr = Receiver.GetComponent<CharSkillCtr>();
        Animator aimAnime = Receiver.GetComponent<Animator>();
        CharInstanceModel aimInstance = Receiver.GetComponent<CharInstanceModel>();

        // A receiver missing any of the four components cannot react, so the hit is logged and
        // dropped.
        if (aimCtr == null || aimAnime == null || aimSkillCtr == null || aimInstance == null)
        {
            Debug.Log("Interuption faild!");
            return;
        }

        //角色是被抓或者在拼刀僵直状态，受击直接无视
        if (aimCtr.IsGrasped || aimAnime.GetCurrentAnimatorStateInfo(0).IsName("RunTurn02") || aimCtr.GetCharStateParams().m_IsInDeadSkill)
        {
            return;
        }

        // Tolerance test: the hit lands only if the built force is strictly greater than the
        // receiver's Tolerance, because equality returns.
        if (isJudgeTorlence)
        {
            // In plain mode (the else-if below) the force is InteruptForce plus the launcher's
            // Sunder. A launcher without a CharInstanceModel skips that test entirely, so its hit
            // passes.
            if(isRelatedCombo)
            {
                // Combo mode grows the force by MinForce for each combo hit on the receiver and
                // caps it at MaxForce. Example: InteruptForce 10, MinForce 2, combo count 3 and
                // Sunder 5 give 21, which is capped to MaxForce 20, and a Tolerance of 20 then
                // stops the hit. With the default MaxForce of 0 the cap is 0.
                float comboForce = InteruptForce+ MinForce*Status.GetCharComboCount(Receiver) + Launcher.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Sunder;
                if (comboForce > MaxForce)
                {
                    comboForce = MaxForce;
                }

                if (aimInstance.RoleStatus.FightAttribute.Tolerance >= comboForce)
                {
                    return;
                }
            }
            else if (Launcher.GetComponent<CharInstanceModel>() != null && aimInstance.RoleStatus.FightAttribute.Tolerance >= InteruptForce + Launcher.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Sunder)
            {
                return;
            }
        }

        //受害者处于攀岩状态时，将其弹飞
        if (aimCtr.GetCharStateParams().m_ClimbingPara != 0)
        {
            // A climbing target is pushed off the wall instead of being interrupted. It gets a
            // forced X move of -1 over 0.2 s with character collisions ignored for the same 0.2 s,
            // its skill is ended, its jump and climb values are cleared and Knockdown plays. This
            // returns before the InvalidInterrupt, InvalidParaAndDel and defend checks, so those
            // do not protect a climbing target.
            aimCtr.SetForceMove(-1.0f, 0, 0.2f, true, CharForceMoveType.X,true,false);
            aimCtr.IgnoreCharCollider(0.2f);

            aimSkillCtr.OnSkillEnds();
            aimCtr.GetCharStateParams().SetJumping(false);
            aimCtr.GetCharStateParams().m_ClimbingPara = 0;
            aimCtr.GetCharStateParams().m_JumpTimes = 0;
            aimCtr.PlayAnimator("Knockdown");
            return;
        }

        //如果受击者身上有不接受打断的buff，直接弹出
        if (aimInstance.IsHaveCurrentStatus(StatusFuncType.InvalidInterrupt))
        {
            return;
         }

        // Integer Random.Range returns 0..99, so the values 50..99 give a 50% chance to ignore the
        // hit while InvalidParaAndDel is active.
        if (aimInstance.IsHaveCurrentStatus(StatusFuncType.InvalidParaAndDel) && UnityEngine.Random.Range(0, 100) >= 50)
        {
            return;
        }

        if (!string.IsNullOrEmpty(aimCtr.GetCharStateParams().m_CurrentDefendSkill))
        {
            return;
        }

        //删除反弹
        Status.ClearCurrentStatusFuncEventList(StatusFuncType.ReboundKnife, Receiver);


        // Only an attacker tagged NPC hitting a receiver tagged Player zeroes m_GravityLastTime;
        // every other tag pair leaves it unchanged.
        if (Launcher.tag == "NPC" && Receiver.tag == "Player")
        {
            aimCtr.GetCharStateParams().m_GravityLastTime = 0;
        }
        

        // Airborne branch. m_ClimbingPara is always 0 by this point, because climbing targets
        // returned above. Zeroing m_BoundFloatLastTime clears the hold time that BoundFloat sets.
        // This branch does not cancel forced movement or fire InterruptTrigger.
        if (aimCtr.GetCharStateParams().m_FloatPara > 0 && aimCtr.GetCharStateParams().m_ClimbingPara == 0)
        {
            aimSkillCtr.OnSkillEnds();
            aimCtr.PlayAnimator("FloatInterupt");
            aimCtr.GetCharStateParams().SetJumping(false);
            aimCtr.GetCharStateParams().m_JumpTimes = 0;

            aimCtr.GetCharStateParams().m_BoundFloatLastTime = 0;

            AddDisableToChar(Receiver, DisableTime);
            if (!isIgnoreInvincible)
            {
                aimCtr.AddInterruptInvincibleStatus();
            }

        }
        else if (aimCtr.GetCharStateParams().StandbyState > 0.01 && aimCtr.GetCharStateParams().StandbyState < 1.01)
        {
            // 在蹲下
            aimSkillCtr.OnSkillEnds();
            // StandbyState strictly between 0.01 and 1.01 selects the crouch reaction, so 1.0
            // qualifies and 0 does not. Unlike the other branches, it adds no interrupt
            // invincibility and fires no InterruptTrigger.
            aimCtr.PlayAnimator("CrouchInterupt");
            aimCtr.GetCharStateParams().SetJumping(false);
            aimCtr.GetCharStateParams().m_JumpTimes = 0;
            AddDisableToChar(Receiver, DisableTime);
            //限制远程技能使用
            aimCtr.GetCharStateParams().m_StartInterupt = true;
            Receiver.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        else
        {
            // The state info is a struct copied before OnSkillEnds runs, so the choice below uses
            // what was playing when the hit landed.
            AnimatorStateInfo currentstates = aimAnime.GetCurrentAnimatorStateInfo(0);
            aimSkillCtr.OnSkillEnds();

            aimCtr.GetCharStateParams().SetJumping(false);
            aimCtr.GetCharStateParams().m_JumpTimes = 0;

            // A target already in one interrupt state switches to the other one, so a repeated hit
            // starts a new state instead of re-entering the current one.
            if (currentstates.IsName("Interupt0"))
            {
                aimCtr.PlayAnimator("Interupt1");
            }
            else if (currentstates.IsName("Interupt1"))
            {
                aimCtr.PlayAnimator("Interupt0");
            }
            else if ((currentstates.IsName("Knockdown") || currentstates.IsName("FloatKnockdown")) && ((aimCtr.GetCharStateParams().m_ClimbingPara != 1 && aimCtr.GetCharStateParams().m_ClimbMovingPara != 1)) || currentstates.IsName("FloatKnockdownEnd"))
            {
                aimCtr.PlayAnimator("FloatKnockdownEnd");
            }
            else if (!currentstates.IsName("Getup"))
            {
                aimCtr.PlayAnimator("Interupt0");
            }
            

            // Within this method, InterruptTrigger status effects fire only from this standing
            // branch, after the stun, movement cancel and velocity reset.
            AddDisableToChar(Receiver, DisableTime);
            aimCtr.CancelForceMove();
            //限制远程技能使用
            aimCtr.GetCharStateParams().m_StartInterupt = true;
            Receiver.GetComponent<Rigidbody>().velocity = Vector3.zero;
            aimCtr.GetCharStateParams().SetMoving(MoveType.None);
            if (!isIgnoreInvincible)
            {
                aimCtr.AddInterruptInvincibleStatus();
            }
            

            Status.TriggerStatus(StatusFuncType.InterruptTrigger, Launcher, Receiver);
        }


    }

    /// <summary>
    /// Pushes Receiver back along X and stuns it. The immunity, tolerance, InvalidParaAndDel and
    /// defend checks match Interuption. There is no climbing knock-off, InvalidKnockback replaces
    /// InvalidInterrupt, and a sleeping target is woken. Knockdown and BoundFloat call this for
    /// air-range targets.
    /// </summary>
    public static void Knockback(GameObject Launcher, GameObject Receiver, int InteruptForce, float Distance, float DisableTime, float MoveTime,bool isIgnoreInvincible,float SpeedChange=0,bool isJudgeTorlence=true, bool isRelatedCombo = false, int MaxForce = 0, int MinForce = 0,string attackForward="None", bool isNotify = true, bool isEmphasis = false, int playHitAniLayer = 0, int playHitAniLayerHpi = 0, string playHitAniLayerType = "None")
    {
        if (Receiver.layer != 8)
            return;

        // 获得数据
        // 状态修改
        // 动画播放
        // 动作终止

        var aimCtr = Receiver.GetComponent<CharCtr>();
        var aimSkillCtr = Receiver.GetComponent<CharSkillCtr>();
       Animator aimAnime = Receiver.GetComponent<Animator>();
        CharInstanceModel aimInstance = Receiver.GetComponent<CharInstanceModel>();

        if (aimCtr == null || aimAnime == null || aimSkillCtr == null || aimInstance == null)
        {
            Debug.Log("Knockback faild!");
            return;
        }

        //如果目标身上不可击退状态，则转为打断状态
        if(aimCtr.m_IsIngoreBackAndDown)
        {
            // Targets that cannot be knocked back get an interruption instead, with the same
            // force, combo and invincibility arguments.
            Interuption(Launcher, Receiver, InteruptForce, DisableTime, isIgnoreInvincible, isJudgeTorlence, isRelatedCombo, MaxForce, MinForce);
            return;
        }

        //角色是被抓或者在拼刀僵直状态，受击直接无视
        if (aimCtr.IsGrasped || aimAnime.GetCurrentAnimatorStateInfo(0).IsName("RunTurn02") || aimCtr.GetCharStateParams().m_IsInDeadSkill)
        {
            return;
        }

        // This is the same test as in Interuption: the hit passes only when the built force
        // exceeds Tolerance, and a launcher without a CharInstanceModel skips the plain test.
        if(isJudgeTorlence)
        {
            if(isRelatedCombo)
            {
                float comboForce = InteruptForce + MinForce * Status.GetCharComboCount(Receiver) + Launcher.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Sunder;
                if (comboForce > MaxForce)
                {
                    comboForce = MaxForce;
                }

                if (aimInstance.RoleStatus.FightAttribute.Tolerance >= comboForce)
                {
                    return;
                }
            }
           
            else if (Launcher.GetComponent<CharInstanceModel>()!=null&&aimInstance.RoleStatus.FightAttribute.Tolerance >= InteruptForce + Launcher.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Sunder)
            {   
                return;
            }
         }
         
       


        //如果受击者身上有不接受击退的buff，直接弹出
        if (aimInstance.IsHaveCurrentStatus(StatusFuncType.InvalidKnockback))
        {
            return;
        }
        // 状态修改
         if (aimInstance.IsHaveCurrentStatus(StatusFuncType.InvalidParaAndDel) && UnityEngine.Random.Range(0, 100) >= 50)
         {
             return;
         }

         // 状态修改
         if (Status.IsHaveCurrentStatusFunc(StatusFuncType.Sleep, aimInstance))
         {
             // Waking happens before the defend check, so a sleeping target that is defending is
             // still woken, and its m_ForbidChangeForwardTime still reset, even though the hit is
             // then ignored.
             Status.ClearCurrentStatusFuncEventList(StatusFuncType.Sleep, Receiver);
             aimCtr.GetCharStateParams().m_ForbidChangeForwardTime = 0f;
         }
         

         if (!string.IsNullOrEmpty(aimCtr.GetCharStateParams().m_CurrentDefendSkill))
         {
             return;
         }

         // 删除反弹
         Status.ClearCurrentStatusFuncEventList(StatusFuncType.ReboundKnife, Receiver);


         if (Launcher.tag == "NPC" && Receiver.tag == "Player")
         {
             aimCtr.GetCharStateParams().m_GravityLastTime = 0;
         }
         
        

         // Every branch ends the current skill and clears jump state before it chooses an
         // animation. Only the crouch and standing branches also clear m_ClimbingPara.
         if (aimCtr.GetCharStateParams().m_FloatPara > 0 && aimCtr.GetCharStateParams().m_ClimbingPara == 0)
         {
             aimSkillCtr.OnSkillEnds();

             aimCtr.GetCharStateParams().SetJumping(false);
             aimCtr.GetCharStateParams().m_JumpTimes = 0;

             aimCtr.PlayAnimator("FloatInterupt");
         }
         else if (aimCtr.GetCharStateParams().StandbyState > 0.01 && aimCtr.GetCharStateParams().StandbyState < 1.01)
         {
             aimSkillCtr.OnSkillEnds();

             aimCtr.GetCharStateParams().SetJumping(false);
             aimCtr.GetCharStateParams().m_ClimbingPara = 0;
             aimCtr.GetCharStateParams().m_JumpTimes = 0;

             aimCtr.PlayAnimator("CrouchInterupt");

         }
         else
         {
             AnimatorStateInfo currentstates = aimAnime.GetCurrentAnimatorStateInfo(0);
             aimSkillCtr.OnSkillEnds();

             aimCtr.GetCharStateParams().SetJumping(false);
             aimCtr.GetCharStateParams().m_ClimbingPara = 0;
             aimCtr.GetCharStateParams().m_JumpTimes = 0;

            // KnockbackEnd states count as their matching knockback state, so Knockback0 or
            // KnockbackEnd0 leads to Knockback1 and the reverse. Knocked-down targets move to
            // FloatKnockdownEnd, and Getup keeps playing.
            if (currentstates.IsName("Knockback0") || currentstates.IsName("KnockbackEnd0"))
             {
                 aimCtr.PlayAnimator("Knockback1");
             }
             else if (currentstates.IsName("Knockback1") || currentstates.IsName("KnockbackEnd1"))
             {
                 aimCtr.PlayAnimator("Knockback0");
             }
             else if (currentstates.IsName("Knockdown") || currentstates.IsName("FloatKnockdown") || currentstates.IsName("FloatKnockdownEnd"))
             {
                 aimCtr.PlayAnimator("FloatKnockdownEnd");
             }
             else if (!currentstates.IsName("Getup"))
             {
                 // Integer Random.Range(0, 2) returns 0 or 1, so each knockback state is picked
                 // with equal chance.
                 string[] KnockbackAnimatorStatesNames = { "Knockback0", "Knockback1" };
                 int AnimatorStatesIndex = UnityEngine.Random.Range(0, KnockbackAnimatorStatesNames.Length);
                 aimCtr.PlayAnimator(KnockbackAnimatorStatesNames[AnimatorStatesIndex]);
             }

         }


        // With None, SetCharForword gets true when the launcher's x is greater than the receiver's
        // and false otherwise. Left copies the launcher's IsCharForword and Right uses its
        // opposite. Any other string leaves facing unchanged. Knockdown and BoundFloat map these
        // values differently.
        if (attackForward == AttackForwad.None.ToString())
        {
            if (Launcher.transform.position.x > aimCtr.transform.position.x)
            {
                aimCtr.SetCharForword(true, true, false, true);
            }
            else
            {
                aimCtr.SetCharForword(false, true, false, true);
            }
        }
        else if (attackForward == AttackForwad.Left.ToString())
        {
            aimCtr.SetCharForword(Launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, true, false, true);
        }
        else if (attackForward == AttackForwad.Right.ToString())
        {
            aimCtr.SetCharForword(!Launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, true, false, true);
        }
        
        // Facing is locked for the stun length even when the movement block below is skipped.
        aimCtr.GetCharStateParams().m_ForbidChangeForwardTime = DisableTime;

        aimCtr.CancelForceMove();

        // A target in Getup, or of Plant species, is only turned and locked. It keeps its velocity
        // and gets no forced move, disable flag, invincibility or KnockbackTrigger.
        if (!aimAnime.GetCurrentAnimatorStateInfo(0).IsName("Getup") && aimCtr.roleEntity.Species != SpeciesType.Plant)
        {
            Receiver.GetComponent<Rigidbody>().velocity = Vector3.zero;

            // Movement needs both a positive MoveTime and a non-zero Distance. A negative Distance
            // still moves the target, since -3 passes when Abs gives 3. Air-range targets pass
            // false as the fourth SetForceMove argument, and all others pass true.
            if (MoveTime > 0 && Mathf.Abs(Distance) > 0)
            {
                if (aimCtr.roleEntity.ActivityRange == SpaceRange.Air)
                {
                    aimCtr.SetForceMove(Distance, SpeedChange, MoveTime, false, CharForceMoveType.X,false,true);
                }
                else
                {
                    aimCtr.SetForceMove(Distance, SpeedChange, MoveTime,true, CharForceMoveType.X, false, true);
                }
            }
            aimCtr.GetCharStateParams().m_DisableLastTime = DisableTime;
            aimCtr.GetCharStateParams().m_IsDisable = true;
            if (!isIgnoreInvincible)
            {
                aimCtr.AddInterruptInvincibleStatus();
            }

            Status.TriggerStatus(StatusFuncType.KnockbackTrigger, Launcher, Receiver);

        }

    }

    /// <summary>
    /// Knocks Receiver down. Grabbed and dead-skill targets fail together with the component check.
    /// Targets with m_IsIngoreBackAndDown get an interruption with false in place of
    /// isIgnoreInvincible, so interrupt invincibility is not skipped there. The remaining flow
    /// follows Knockback, with InvalidKnockdown as the blocking buff and knockdown-family
    /// animations.
    /// </summary>
    public static void Knockdown(GameObject Launcher, GameObject Receiver, int InteruptForce, float Distance, float DisableTime, float MoveTime,bool isIgnoreInvincible = false,float SpeedChange=0,bool isJudgeTorlence=true,bool isRelatedCombo=false,int MaxForce=0,int MinForce=0,string attackForward="None", bool kn_isCurPos = false, float kn_invincibleTime = 0f, bool isNotify = true, bool isContinuity = false, int playHitAniLayer = 0, int playHitAniLayerHpi = 0, string playHitAniLayerType = "None")
    {
        if (Receiver.layer != 8)
            return;

        // 获得数据
        // 状态修改
        // 动画播放
        // 动作终止

        var aimCtr = Receiver.GetComponent<CharCtr>();
        var aimSkillCtr = Receiver.GetComponent<CharSkillCtr>();
        Animator aimAnime = Receiver.GetComponent<Animator>();
        CharInstanceModel aimInstance = Receiver.GetComponent<CharInstanceModel>();


        if (aimCtr == null || aimAnime == null || aimSkillCtr == null || aimInstance == null || aimCtr.GetCharStateParams().m_IsInDeadSkill||aimCtr.IsGrasped)
        {
            Debug.Log("Knockdown faild!");
            return;
        }

        //如果目标身上不可击退状态，则转为打断状态
        if (aimCtr.m_IsIngoreBackAndDown)
        {
            Interuption(Launcher, Receiver, InteruptForce, DisableTime, false, isJudgeTorlence, isRelatedCombo, MaxForce, MinForce);
            return;
        }

        if (aimCtr.roleEntity != null && aimCtr.roleEntity.ActivityRange == SpaceRange.Air)
        {
            // Only the arguments through attackForward are forwarded, so isNotify and the
            // hit-layer arguments take Knockback's defaults.
            Knockback(Launcher, Receiver, InteruptForce, Distance, DisableTime, MoveTime, isIgnoreInvincible, SpeedChange,isJudgeTorlence,isRelatedCombo,MaxForce,MinForce,attackForward);
            return;
        }

        // The tolerance test applies only when m_FloatPara is 0, so a floating target is always
        // knocked down. The single & evaluates both sides and gives the same result as && here.
        if (aimCtr.GetCharStateParams().m_FloatPara == 0 & isJudgeTorlence)
        {
            if (isRelatedCombo)
            {
                float comboForce = InteruptForce + MinForce * Status.GetCharComboCount(Receiver) + Launcher.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Sunder;
                if (comboForce > MaxForce)
                {
                    comboForce = MaxForce;
                }

                if (aimInstance.RoleStatus.FightAttribute.Tolerance >= comboForce)
                {
                    return;
                }
            }
            else if (aimInstance.RoleStatus.FightAttribute.Tolerance >= InteruptForce + Launcher.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Sunder)
            {
                return;
            }
        }
       


        //如果受击者身上有不接受击倒的buff，直接弹出
        if (aimInstance.IsHaveCurrentStatus(StatusFuncType.InvalidKnockdown))
        {
            return;
        }


        // 状态修改
        if (aimInstance.IsHaveCurrentStatus(StatusFuncType.InvalidParaAndDel) && UnityEngine.Random.Range(0, 100) >= 50)
        {
            return;
         }

        // 状态修改
        if (Status.IsHaveCurrentStatusFunc(StatusFuncType.Sleep, aimInstance))
        {
            Status.ClearCurrentStatusFuncEventList(StatusFuncType.Sleep, Receiver);
            aimCtr.GetCharStateParams().m_ForbidChangeForwardTime = 0f;
        }

        if (aimInstance.IsHaveCurrentStatus(StatusFuncType.Sleep))
        {
            Status.ClearCurrentStatusFuncEventList(StatusFuncType.Sleep, Receiver);
        }

        // 删除反弹
        Status.ClearCurrentStatusFuncEventList(StatusFuncType.ReboundKnife, Receiver);

       


        if (Launcher.tag == "NPC" && Receiver.tag == "Player")
        {
            aimCtr.GetCharStateParams().m_GravityLastTime = 0;
        }
       

        // Animation choice: floating targets play FloatKnockdown. A target in Getup goes back to
        // Knockdown, and a target already in Knockdown, FloatKnockdown or FloatKnockdownEnd moves
        // to FloatKnockdownEnd. Any other state plays Knockdown.
        if (aimCtr.GetCharStateParams().m_FloatPara > 0 && aimCtr.GetCharStateParams().m_ClimbingPara == 0)
        {
            aimSkillCtr.OnSkillEnds();

            aimCtr.GetCharStateParams().SetJumping(false);
            aimCtr.GetCharStateParams().m_JumpTimes = 0;

            aimCtr.PlayAnimator("FloatKnockdown");
        }
        else if (aimAnime.GetCurrentAnimatorStateInfo(0).IsName("Getup") ||
            aimAnime.GetCurrentAnimatorStateInfo(0).IsName("Knockdown") ||
            aimAnime.GetCurrentAnimatorStateInfo(0).IsName("FloatKnockdown") ||
            aimAnime.GetCurrentAnimatorStateInfo(0).IsName("FloatKnockdownEnd")
            )
        {
            aimSkillCtr.OnSkillEnds();

            aimCtr.GetCharStateParams().SetJumping(false);
            aimCtr.GetCharStateParams().m_JumpTimes = 0;
            if (aimAnime.GetCurrentAnimatorStateInfo(0).IsName("Getup"))
            {
                aimCtr.PlayAnimator("Knockdown");
            }
            else
                aimCtr.PlayAnimator("FloatKnockdownEnd");

        }
        else
        {
            aimSkillCtr.OnSkillEnds();

            aimCtr.GetCharStateParams().SetJumping(false);
            aimCtr.GetCharStateParams().m_JumpTimes = 0;

            aimCtr.PlayAnimator("Knockdown");
        }

        // None uses the inverse of the launcher's IsCharForword and is skipped when the launcher
        // has no CharCtr. Left gives true and Right gives false.
        if (attackForward == AttackForwad.None.ToString())
        {
            if (Launcher.GetComponent<CharCtr>() != null)
            {
                aimCtr.SetCharForword(!Launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, true, false, true);
            }
        }
        else if (attackForward == AttackForwad.Left.ToString())
        {
            aimCtr.SetCharForword(true, true, false, true);
        }
        else if (attackForward == AttackForwad.Right.ToString())
        {
            aimCtr.SetCharForword(false, true, false, true);
        }

        aimCtr.GetCharStateParams().m_ForbidChangeForwardTime = DisableTime;



        // Velocity is zeroed for every target here, and only the forced move excludes Getup and
        // Plant targets. Knockback, by contrast, skips both steps for them.
        Receiver.GetComponent<Rigidbody>().velocity = Vector3.zero;

        if (MoveTime > 0 && Mathf.Abs(Distance) > 0)
        {
            if (!aimAnime.GetCurrentAnimatorStateInfo(0).IsName("Getup") && aimCtr.roleEntity.Species != SpeciesType.Plant)
            {
                aimCtr.SetForceMove(Distance, SpeedChange, MoveTime,true, CharForceMoveType.X,false,true);
            }
        }


        // Disable is set for every target that reaches this point. This is the only reaction that
        // passes true to AddInterruptInvincibleStatus.
        aimCtr.GetCharStateParams().m_DisableLastTime = DisableTime;
        aimCtr.GetCharStateParams().m_IsDisable = true;
        if (!isIgnoreInvincible)
        {
            aimCtr.AddInterruptInvincibleStatus(true);
        }

        Status.TriggerStatus(StatusFuncType.KnockdownTrigger, Launcher, Receiver);

    }

    /// <summary>
    /// Forces Receiver into the animator state named by motionName and moves it. Beyond the layer
    /// and component checks, it applies no tolerance, buff, defend or immunity checks. It grants no
    /// invincibility and fires no status trigger.
    /// </summary>
    public static void GraspTheCast(GameObject launcher, GameObject receiver,string motionName, int interuptForce, float distance, float moveTime, float disableTime,string attForward,bool isReflectForward=false,float speedChange=0)
    {
        if (receiver.layer != 8)
            return;

        // 获得数据
        // 状态修改
        // 动画播放
        // 动作终止

        var aimCtr = receiver.GetComponent<CharCtr>();
        var aimSkillCtr = receiver.GetComponent<CharSkillCtr>();
        Animator aimAnime = receiver.GetComponent<Animator>();
        CharInstanceModel aimInstance = receiver.GetComponent<CharInstanceModel>();

        if (aimCtr == null || aimAnime == null || aimSkillCtr == null || aimInstance == null)
        {
            Debug.Log("Knockdown faild!");
            return;
        }


        aimSkillCtr.OnSkillEnds();

        aimCtr.GetCharStateParams().SetJumping(false);
        aimCtr.GetCharStateParams().m_JumpTimes = 0;

        aimCtr.PlayAnimator(motionName);


        // Enum.Parse throws for a string that is not an AttackForwad name, and by then the skill
        // has already ended and the motion is playing. None takes the inverse of the launcher's
        // facing, Left gives true, and every other value gives false.
        AttackForwad attackDirection = (AttackForwad)Enum.Parse(typeof(AttackForwad), attForward);

        if (attackDirection == AttackForwad.None)
        {
            if (launcher.GetComponent<CharCtr>() != null)
            {
                aimCtr.SetCharForword(!launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, true, false, true);
            }
        }
        else if (attackDirection == AttackForwad.Left)
        {
            aimCtr.SetCharForword(true, true, false, true);
        }
        else
        {
            aimCtr.SetCharForword(false, true, false, true);
        }

        // The reflection runs after the direction is set, so it inverts the result; for example,
        // Left sets true and this then sets false.
        if(isReflectForward)
        {
            aimCtr.SetCharForword(!aimCtr.GetCharStateParams().IsCharForword, true, false, true);
        }
       
        aimCtr.GetCharStateParams().m_DisableLastTime = disableTime;
        aimCtr.GetCharStateParams().m_IsDisable = true;
        // The forced move always runs here, with no guard on MoveTime or Distance.
        aimCtr.SetForceMove(distance,speedChange, moveTime, true,CharForceMoveType.X,true);
    }

    /// <summary>
    /// Lifts Receiver and holds it in the air. Air-range targets get a Knockback instead. That call
    /// uses FloatForce truncated to int as the force (12.7 becomes 12), LastTime as the disable
    /// time, and true for isIgnoreInvincible.
    /// </summary>
    public static void BoundFloat(GameObject Launcher, GameObject Receiver,float FloatForce, float Height,float LastTime,float Distance, float MoveTime,float SpeedChange=0, bool IsJudgeTorlence = true, bool isRelatedCombo = false, int MaxForce = 0, int MinForce = 0, string attackForward= "None", bool isInvalidOfGroundNPC = false, bool kn_isCurPos = false, bool isEmphasis = false, int playHitAniLayer = 0, int playHitAniLayerHpi = 0, string playHitAniLayerType = "None", bool isCanAirHit = false)
    {
        if (Receiver.layer != 8)
            return;

        // 获得数据
        // 状态修改
        // 动画播放
        // 动作终止

        var aimCtr = Receiver.GetComponent<CharCtr>();
        var aimSkillCtr = Receiver.GetComponent<CharSkillCtr>();
        Animator aimAnime = Receiver.GetComponent<Animator>();
        CharInstanceModel aimInstance = Receiver.GetComponent<CharInstanceModel>();

        if (aimCtr == null || aimAnime == null || aimSkillCtr == null || aimInstance == null || aimCtr.IsGrasped || aimCtr.GetCharStateParams().m_IsInDeadSkill)
        {
            Debug.Log("BoundFloat faild!");
            return;
        }

        if (aimCtr.roleEntity != null && aimCtr.roleEntity.ActivityRange == SpaceRange.Air)
        {
            Knockback(Launcher, Receiver, (int)FloatForce, Distance, LastTime, MoveTime,true, SpeedChange,IsJudgeTorlence,isRelatedCombo,MaxForce,MinForce,attackForward);
            return;
        }

        // With isInvalidOfGroundNPC set, a ground-range target that is not already floating
        // ignores the lift, while one already in the air is still lifted.
        if(isInvalidOfGroundNPC&&aimCtr.roleEntity.ActivityRange==SpaceRange.Ground)
        {
            if(aimCtr.GetCharStateParams().m_FloatPara==0)
            {
                return;
            }
          
        }

        // Floating targets skip the tolerance test, so any further lift on them passes it.
        // Grounded targets use the same force rules as the other reactions, with FloatForce as the
        // base force.
        if (aimCtr.GetCharStateParams().m_FloatPara == 0 & IsJudgeTorlence)
        {
            if (isRelatedCombo)
            {
                float comboForce = FloatForce + MinForce * Status.GetCharComboCount(Receiver) + Launcher.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Sunder;
                if (comboForce > MaxForce)
                {
                    comboForce = MaxForce;
                }

                if (aimInstance.RoleStatus.FightAttribute.Tolerance >= comboForce)
                {
                    return;
                }
            }
            else if (aimInstance.RoleStatus.FightAttribute.Tolerance >= FloatForce + Launcher.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Sunder)
            {
                return;
            }
        }


        // After the tolerance test, only the 50% InvalidParaAndDel roll can drop the lift; this
        // method has no blocking buff or defend check.
        if (aimInstance.IsHaveCurrentStatus(StatusFuncType.InvalidParaAndDel) && UnityEngine.Random.Range(0, 100) >= 50)
        {
            return;
        }


        if (aimInstance.IsHaveCurrentStatus(StatusFuncType.Sleep))
        {
            Status.ClearCurrentStatusFuncEventList(StatusFuncType.Sleep, Receiver);
        }


        // 删除反弹
        Status.ClearCurrentStatusFuncEventList(StatusFuncType.ReboundKnife, Receiver);

        if (Launcher.tag == "NPC" && Receiver.tag == "Player")
        {
            aimCtr.GetCharStateParams().m_GravityLastTime = 0;
        }
        if (attackForward == AttackForwad.None.ToString())
        {
            aimCtr.SetCharForword(!Launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, true, false, true);
        }
        else if (attackForward == AttackForwad.Left.ToString())
        {
            aimCtr.SetCharForword(true, true, false, true);
        }
        else if (attackForward == AttackForwad.Right.ToString())
        {
            aimCtr.SetCharForword(false, true, false, true);
        }

        aimSkillCtr.OnSkillEnds();

        aimCtr.GetCharStateParams().SetJumping(false);
        aimCtr.GetCharStateParams().m_JumpTimes = 0;

        // A target with Paralysis keeps its current animation, but the float values, the animator
        // bool and the forced moves below are still applied.
        if(!aimInstance.IsHaveCurrentStatus(StatusFuncType.Paralysis))
           aimCtr.PlayAnimator("BoundFloat");


        // The hold target is an absolute height: current y plus Height, so y 1.5 with Height 3
        // gives 4.5. Interuption's airborne branch zeroes the hold time set here.
        aimCtr.GetCharStateParams().m_BoundFloatLastTime = LastTime;
        aimCtr.GetCharStateParams().m_BoundFloatTargetHeight = Receiver.transform.position.y + Height;
        aimAnime.SetBool("BoundFloat", true);

        if (aimCtr.roleEntity.ActivityRange != SpaceRange.Air)
        {
            // Two forced moves are issued: a Y move by Height over 0.1 s, then an X move by
            // Distance over MoveTime with SpeedChange.
            aimCtr.SetForceMove(Height, 0, 0.1f, false, CharForceMoveType.Y, true);
            aimCtr.SetForceMove(Distance, SpeedChange, MoveTime, false, CharForceMoveType.X, true, true);
        }

        // BoundFloatTrigger status effects fire for every lifted target, including one whose
        // animation was suppressed by Paralysis.
        Status.TriggerStatus(StatusFuncType.BoundFloatTrigger, Launcher, Receiver);
    }
}
