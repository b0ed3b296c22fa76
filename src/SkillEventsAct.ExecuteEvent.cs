/*
 * Runs one parsed skill event: ExecuteEvent switches on info.EventName and, for each recognised
 * name, reads positional values from info.EventParams, then acts through helper methods of this
 * partial class (HPChange, Interuption, Knockback, BoundFloat and others) or through other game
 * systems. info.BaseOnArea picks between acting on each GameObject in ReceiveChar, the objects an
 * area check hit, and acting on ActChar alone. Optional slots are read only when EventParams is
 * long enough, and often only when the slot's text is not empty, so defaults stand for missing
 * values. Many per-receiver loops stop at the first receiver that is Invincible while the actor
 * lacks InvalidInvincible. AreaEventTrigger calls ExecuteEvent again for a list of model events.
 */
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model;

/// <summary>
/// 各种技能事件的动作集合
/// </summary>
public partial class SkillEventsAct
{
    /// <summary>
    /// 执行一个技能事件
    /// </summary>
    /// <param name="info">事件信息</param>
    /// <param name="ReceiveChar">受击对象</param>
    /// <param name="ActChar">角色对象</param>
    static public void ExecuteEvent(SkillEventAnalysisInfo info, List<GameObject> ReceiveChar = null, GameObject ActChar = null,
        MonoBehaviour behaviour = null, GameObject skillCaster = null, GameObject collider = null)
    {

        // Every case below relies on this guard, so ActChar is never null inside the switch, and
        // an actor on layer 10 runs no event at all. The behaviour, skillCaster and collider
        // arguments are not checked here, so each case that dereferences them needs the caller to
        // have supplied them.
        if (ActChar == null || ActChar.layer == 10)
        {
            return;
        }

        bool BaseOnArea = info.BaseOnArea;
        // The event name is matched exactly and case-sensitively against the case labels; there is
        // no default section, so an unknown name falls through the switch without any effect or
        // log.
        string EventName = info.EventName;

        switch (EventName)
        {
            // HPRecover ignores its parameters and the receivers and only calls UseShortcutKey(1),
            // whatever object ActChar is.
            case "HPRecover":
                //使用快捷键1的回血
                LPlayerShortcutKeyStatus.UseShortcutKey(1);
                break;
            // HPRecoverAll takes no parameters and no receivers into account.
            case "HPRecoverAll":
                /****************************************************************************************/
                //目标对象回满技能事件
                //参数：无
                //扩展参数：无
                //例子：HPRecoverAll
                IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
                // HP is set straight to the LifeLimit found in the current player's status, not in
                // ActChar's model; the restore effect is still played bound to ActChar.
                playerStatus.CurHP = playerStatus.FightAttribute.LifeLimit;

                Effect.PlayEffectByBindObj("Hprestore_now", ActChar.gameObject);
                break;
            // HPChange slot layout: 0 signed amount, 1 percent value, 2 hit type, 3 hit value, 4
            // and 5 the random multiplier range, 6 and 7 a second percent and amount pair, 8 to 11
            // shadow-dance and bullet-test values, 12 the ignore-HP flag, 13 the not-database
            // flag. The branch taken depends on the exact parameter count, so adding a slot to an
            // event moves it to a different form.
            case "HPChange":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 1)
                {
                    // With no parameters there is no amount to apply, so the event is only logged,
                    // naming ActChar, and skipped.
                    Debug.Log("Invaild HPChange Params in GameObject: " + ActChar.name);
                    break;
                }

                // Slot 0 is always read and becomes ChangeNum for every form below; it reaches
                // HPChange unchanged, while any scaling by percent or random factor happens there.
                int ChangeNum = info.GetEventParams<int>(0);
                // Radiationpercent stays 0 for the one-parameter forms and is replaced from slot 1
                // as soon as two or more parameters exist.
                float Radiationpercent = 0;
                string HitType;
                string HitValue;
                /***********关于不变血的事件参数************************/
                bool IgnoreDamageHP = info.GetEventParams<bool>(12, false);
               
                /*********************************************************************/
                //伤害计算
                if (info.BaseOnArea && info.EventParams.Count == 1)
                {
                    // tmpAreaObj is the last AreaDetectionCtr under ActChar (children included)
                    // whose GameObject name contains info.AreaParams.m_AreaName, an exact match
                    // being one such case; LastOrDefault yields null when none matches. It is
                    // passed to HPChange as Area.
                    GameObject tmpAreaObj = ActChar.GetComponentsInChildren<AreaDetectionCtr>().Where(areaCtr => ((info.AreaParams.m_AreaName == areaCtr.gameObject.name) ||
                        (areaCtr.gameObject.name.Contains(info.AreaParams.m_AreaName)))).Select(areaCtr => areaCtr.gameObject).LastOrDefault();
                    // Receivers are handled in list order; a null entry ends the loop with break,
                    // so entries after it get no hit.
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        if (ReceiveChar[i] == null)
                        {
                            break;
                        }
                        // The receiver's model comes from CharCtr.GetCharInstanceModel, which is
                        // also used for the invincibility test below.
                        CharInstanceModel receiveCom = CharCtr.GetCharInstanceModel(ReceiveChar[i]);
                        // The hit is withheld only when this is not a knock-down event, the actor
                        // lacks InvalidInvincible and the receiver has Invincible. Because the
                        // code uses break, one protected receiver also stops every receiver after
                        // it in the list.
                        if (!info.AreaParams.m_IsKnockDownEvent && (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible)))
                        {
                            break;
                        }
                        // The third argument is true only for the last receiver, e.g. with three
                        // receivers only the call at index 2 passes true. With a single parameter
                        // the hit type is "Blade" and the hit value "Default#Default".
                        HPChange(ActChar, ReceiveChar[i], (i == ReceiveChar.Count - 1), ChangeNum, Radiationpercent, info.SkillID, hittype: "Blade", hitvalue: "Default#Default", Area: tmpAreaObj, receives: ReceiveChar,
                            ignoreDamageHP: IgnoreDamageHP, otherWeaponId: info.OtherWeaponID, isAreaDetection: behaviour as AreaDetectionCtr);
                    }
                    break;
                }
                else if (info.BaseOnArea && info.EventParams.Count == 2)
                {
                    // Two parameters: slot 1 becomes the percent value; hit type and hit value
                    // keep the same fixed defaults as the one-parameter form, and the loop rules
                    // are the same.
                    Radiationpercent = info.GetEventParams<float>(1);
                    GameObject tmpAreaObj = ActChar.GetComponentsInChildren<AreaDetectionCtr>().Where(areaCtr => ((info.AreaParams.m_AreaName == areaCtr.gameObject.name) ||
                       (areaCtr.gameObject.name.Contains(info.AreaParams.m_AreaName)))).Select(areaCtr => areaCtr.gameObject).LastOrDefault();
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        if (ReceiveChar[i] == null)
                        {
                            break;
                        }
                        CharInstanceModel receiveCom = CharCtr.GetCharInstanceModel(ReceiveChar[i]);
                        if (!info.AreaParams.m_IsKnockDownEvent && (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible)))
                        {
                            break;
                        }
                        HPChange(ActChar, ReceiveChar[i], (i == ReceiveChar.Count - 1), ChangeNum, Radiationpercent, info.SkillID, hittype: "Blade", hitvalue: "Default#Default", Area: tmpAreaObj, receives: ReceiveChar,
                            ignoreDamageHP: IgnoreDamageHP, otherWeaponId: info.OtherWeaponID, isAreaDetection: behaviour as AreaDetectionCtr);
                    }
                    break;
                }
                else if (info.BaseOnArea && info.EventParams.Count == 3)
                {
                    // Three parameters: slot 1 is the percent value as before.
                    Radiationpercent = info.GetEventParams<float>(1);
                    // Slot 2 is taken as text with ToString and used as the hit type, while the
                    // hit value stays "Default#Default".
                    HitType = info.EventParams[2].ToString();
                    GameObject tmpAreaObj = ActChar.GetComponentsInChildren<AreaDetectionCtr>().Where(areaCtr => ((info.AreaParams.m_AreaName == areaCtr.gameObject.name) ||
                       (areaCtr.gameObject.name.Contains(info.AreaParams.m_AreaName)))).Select(areaCtr => areaCtr.gameObject).LastOrDefault();
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        if (ReceiveChar[i] == null)
                        {
                            break;
                        }
                        CharInstanceModel receiveCom = CharCtr.GetCharInstanceModel(ReceiveChar[i]);
                        if (!info.AreaParams.m_IsKnockDownEvent && (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible)))
                        {
                            break;
                        }
                        HPChange(ActChar, ReceiveChar[i], (i == ReceiveChar.Count - 1), ChangeNum, Radiationpercent, info.SkillID, hittype: HitType, hitvalue: "Default#Default",
                            Area: tmpAreaObj, receives: ReceiveChar, ignoreDamageHP: IgnoreDamageHP, otherWeaponId: info.OtherWeaponID, isAreaDetection: behaviour as AreaDetectionCtr);
                    }
                    break;
                }
                else if (info.BaseOnArea && info.EventParams.Count >= 4)
                {
                    // Four or more parameters unlock every optional slot; each later slot is read
                    // only once the count reaches it, so e.g. a six-parameter event keeps the
                    // green values at 0 and the bullet-test flag false.
                    Radiationpercent = info.GetEventParams<float>(1);
                    HitType = info.EventParams[2].ToString();
                    HitValue = info.EventParams[3].ToString();
                    // An empty slot 3 falls back to the same "Default#Default" hit value the
                    // shorter forms use.
                    if (string.IsNullOrEmpty(HitValue))
                    {
                        HitValue = "Default#Default";
                    }
                    // Slots 4 and 5 bound the random multiplier; both default to 1, so without
                    // them Random.Range(1, 1) is always 1. Example: 0.9 and 1.1 give any factor in
                    // that range, drawn anew for each receiver and each combo hit.
                    float _randomHurtA = 1f;
                    if (info.EventParams.Count > 4)
                        _randomHurtA = info.GetEventParams<float>(4);

                    float _randomHurtB = 1f;
                    if (info.EventParams.Count > 5)
                        _randomHurtB = info.GetEventParams<float>(5);

                    // Slots 6 and 7 carry a second percent and amount pair that HPChange receives
                    // as greenHurtRadiationpercent and greenHurtChangeNum; both stay 0 when
                    // absent.
                    float greenHurtRadiationpercent = 0f;
                    if (info.EventParams.Count > 6)
                        greenHurtRadiationpercent = info.GetEventParams<float>(6);

                    int greenHurtChangeNum = 0;
                    if (info.EventParams.Count > 7)
                        greenHurtChangeNum = info.GetEventParams<int>(7);

                    // Slot 8 reaches HPChange as shadowDanceHitTimeSp and slot 9 as
                    // shadowDanceHitTimeSpOnce; they stay 0 and false when the event is shorter.
                    float shadowDanceHitTimeSp = 0f;   //闪身平斩中buffID
                    if (info.EventParams.Count > 8)
                        shadowDanceHitTimeSp = info.GetEventParams<float>(8);

                    bool hitTimeSpOnce = false;   //是否让多个判定的平斩作为一个整体来受击
                    if (info.EventParams.Count > 9)
                        hitTimeSpOnce = info.GetEventParams<bool>(9);

                    // Slots 10 and 11 are forwarded as bulletForTest and test9th; they default to
                    // false and 0.
                    bool isBulletForTest = false;   //做了攻击测试的子弹
                    if (info.EventParams.Count > 10)
                        isBulletForTest = info.GetEventParams<bool>(10);

                    float bulletTestValue = 0f;
                    if (info.EventParams.Count > 11)
                        bulletTestValue = info.GetEventParams<float>(11);

                    // Slot 13 is read without a count check; HPChange receives its negation as
                    // isDataBaseLogic, so a false value here selects the database path.
                    bool notDataBaseLogic = info.GetEventParams<bool>(13);

                    GameObject tmpAreaObj = ActChar.GetComponentsInChildren<AreaDetectionCtr>().Where(areaCtr => ((info.AreaParams.m_AreaName == areaCtr.gameObject.name) ||
                                          (areaCtr.gameObject.name.Contains(info.AreaParams.m_AreaName)))).Select(areaCtr => areaCtr.gameObject).LastOrDefault();
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        if (ReceiveChar[i] == null)
                        {
                            break;
                        }
                        CharInstanceModel receiveCom = CharCtr.GetCharInstanceModel(ReceiveChar[i]);
                        // Only this four-plus form skips a receiver that has no CharInstanceModel
                        // with continue instead of stopping; it also tests AreaParams for null
                        // before reading it.
                        if (receiveCom == null)
                        {
                            continue;
                        }
                        if (info.AreaParams != null && !info.AreaParams.m_IsKnockDownEvent && (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible)))
                        {
                            break;
                        }
                        // Camera shake is switched off only for the area named exactly "JN_SPLT";
                        // every other area, and a null AreaParams, keeps it on.
                        bool cameraShakeFlag = true;
                        if(info.AreaParams!=null && info.AreaParams.m_AreaName == "JN_SPLT")
                        {
                            cameraShakeFlag = false;
                        }
                        // The random factor is drawn inside the call, so the main hit and each
                        // combo hit below can get different multipliers even on the same receiver.
                        HPChange(ActChar, ReceiveChar[i], (i == ReceiveChar.Count - 1), ChangeNum, Radiationpercent, info.SkillID, UnityEngine.Random.Range(_randomHurtA, _randomHurtB),
                            hittype: HitType, hitvalue: HitValue, Area: tmpAreaObj, receives: ReceiveChar, greenHurtRadiationpercent: greenHurtRadiationpercent, greenHurtChangeNum: greenHurtChangeNum,
                            shadowDanceHitTimeSp: shadowDanceHitTimeSp, shadowDanceHitTimeSpOnce: hitTimeSpOnce, bulletForTest: isBulletForTest, test9th: bulletTestValue, cameraShakeFlag: cameraShakeFlag,
                            otherWeaponId: info.OtherWeaponID, ignoreDamageHP: IgnoreDamageHP, isAreaDetection: behaviour as AreaDetectionCtr, isDataBaseLogic: !notDataBaseLogic);

                        //技能附加的连击伤害
                        int extraComboCount = Status.GetSkillExtraComboCount(ActChar, info.SkillID);
                        // Extra combo hits come from Status for this actor and skill; each is one
                        // more HPChange on the same receiver after the main hit, so a count of 2
                        // gives three HPChange calls for that receiver.
                        for (int j = 0; j < extraComboCount; j++)
                        {
                            // Each combo entry is text split on '#', percent at index 0 and amount
                            // at index 1: "0.5#20" gives comboRadiationpercent 0.5 and
                            // comboChangeNum 20.
                            string[] extraAttack = Status.GetSkillExtraComboAttack(ActChar, info.SkillID, j).Split('#');
                            // These are kept in their own variables, so later receivers in the
                            // main loop still start from the base ChangeNum and Radiationpercent.
                            float comboRadiationpercent;
                            int comboChangeNum;
                            Utility.TryToFloat(extraAttack[0], out comboRadiationpercent);
                            Utility.TryToInt(extraAttack[1], out comboChangeNum);
                            // A combo hit reuses every other setting of the main hit (hit type and
                            // value, area, green values, flags); only the amount and percent come
                            // from the combo entry.
                            HPChange(ActChar, ReceiveChar[i], (i == ReceiveChar.Count - 1), comboChangeNum, comboRadiationpercent, info.SkillID, UnityEngine.Random.Range(_randomHurtA, _randomHurtB),
                                hittype: HitType, hitvalue: HitValue, Area: tmpAreaObj, receives: ReceiveChar, greenHurtRadiationpercent: greenHurtRadiationpercent, greenHurtChangeNum: greenHurtChangeNum,
                                shadowDanceHitTimeSp: shadowDanceHitTimeSp, shadowDanceHitTimeSpOnce: hitTimeSpOnce, bulletForTest: isBulletForTest, test9th: bulletTestValue, cameraShakeFlag: cameraShakeFlag,
                                otherWeaponId: info.OtherWeaponID, ignoreDamageHP: IgnoreDamageHP, isAreaDetection: behaviour as AreaDetectionCtr, isDataBaseLogic: !notDataBaseLogic);
                        }
                    }
                    // Every parameter count of one or more matches one of the area forms above, so
                    // the code after this point runs only for events whose BaseOnArea is false.
                    break;
                }

                //非区域命中判定

                //对自己造成的伤害
                if (ActChar.GetComponent<CharInstanceModel>() == null)
                {
                    if (skillCaster != null)
                    {
                        skillCaster.GetComponent<CharInstanceModel>();
                    }
                }
                // Non-area forms apply the change to ActChar itself, passing it as both actor and
                // receiver, with true as the last-receiver flag, no area object and otherWeaponId
                // 0; the count rules mirror the area forms.
                if (info.EventParams.Count == 1)
                {
                    HPChange(ActChar, ActChar, true, ChangeNum, Radiationpercent, info.SkillID, hittype: "Blade", hitvalue: "Default#Default",
                        ignoreDamageHP: IgnoreDamageHP, otherWeaponId: 0, isAreaDetection: behaviour as AreaDetectionCtr);
                    break;
                }
                else if (info.EventParams.Count == 2)
                {
                    Radiationpercent = info.GetEventParams<float>(1);
                    HPChange(ActChar, ActChar, true, ChangeNum, Radiationpercent, info.SkillID, hittype: "Blade", hitvalue: "Default#Default",
                        ignoreDamageHP: IgnoreDamageHP, otherWeaponId: 0, isAreaDetection: behaviour as AreaDetectionCtr);
                    break;
                }
                else if (info.EventParams.Count == 3)
                {
                    Radiationpercent = info.GetEventParams<float>(1);
                    HitType = info.EventParams[2].ToString();
                    HPChange(ActChar, ActChar, true, ChangeNum, Radiationpercent, info.SkillID, hittype: HitType, hitvalue: "Default#Default",
                        ignoreDamageHP: IgnoreDamageHP, otherWeaponId: 0, isAreaDetection: behaviour as AreaDetectionCtr);
                    break;
                }
                else if (info.EventParams.Count >= 4)
                {
                    // The non-area four-plus form reads only slots 0 to 5; the green,
                    // shadow-dance, bullet-test and database slots are not forwarded on this path.
                    Radiationpercent = info.GetEventParams<float>(1);
                    HitType = info.EventParams[2].ToString();
                    HitValue = info.EventParams[3].ToString();
                    if (string.IsNullOrEmpty(HitValue))
                    {
                        HitValue = "Default#Default";
                    }
                    float _randomHurtA = 1f;
                    if (info.EventParams.Count > 4)
                        _randomHurtA = info.GetEventParams<float>(4);

                    float _randomHurtB = 1f;
                    if (info.EventParams.Count > 5)
                        _randomHurtB = info.GetEventParams<float>(5);

                    HPChange(ActChar, ActChar, true, ChangeNum, Radiationpercent, info.SkillID, UnityEngine.Random.Range(_randomHurtA, _randomHurtB),
                        hittype: HitType, hitvalue: HitValue, otherWeaponId: 0, ignoreDamageHP: IgnoreDamageHP, isAreaDetection: behaviour as AreaDetectionCtr);
                    break;
                }
                break;
            // EnergyChange slot 0 is a signed energy amount; in area mode each receiver in turn
            // gets it with ActChar as source, otherwise ActChar applies it to itself.
            case "EnergyChange":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild EnergyChange Params");
                    break;
                }

                //目标增加或减少能量
                //基于范围
                if (info.BaseOnArea)
                {
                    // Unlike the HP loops there is no null or invincibility check here; every
                    // entry in ReceiveChar is passed to EnergyChange.
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        EnergyChange(ActChar, ReceiveChar[i], info.GetEventParams<int>(0));
                    }
                    break;
                }
                else EnergyChange(ActChar, ActChar, info.GetEventParams<int>(0));

                break;
            case "HitAddEnergy":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild HitAddEnergy Params");
                    break;
                }

                //命中增加能量事件
                //基于范围
                if (!info.BaseOnArea)
                {
                    break;
                }
                // HitAddEnergy gives slot 0 energy only to ActChar and only once per area event,
                // however many receivers were hit; it does not look at ReceiveChar, so an area
                // event with an empty list still adds it, while a non-area event adds nothing.
                EnergyChange(ActChar, ActChar, info.GetEventParams<int>(0));
                break;
            // ScreenShake needs strength (slot 0) and duration (slot 1); vibrato defaults to 0 and
            // randomness to 0.5 when slots 2 and 3 are absent. Actors whose name contains "_Goust"
            // never shake the screen.
            case "ScreenShake":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 2)
                {
                    Debug.Log("Invaild ScreenShake Params");
                    break;
                }
                //不基于范围
                if (ActChar.name.Contains("_Goust"))
                {
                    break;
                }
                // An area-based shake fires only when the area actually hit something; a non-area
                // shake does not look at the receivers at all.
                if (info.BaseOnArea && (ReceiveChar == null || ReceiveChar.Count == 0))
                {
                    break;
                }

                // Strength and duration are forwarded unchanged to ScreenShake together with
                // vibrato and randomness.
                float Strength = info.GetEventParams<float>(0);
                float duration = info.GetEventParams<float>(1);
                float vibrato = 0f;
                if (info.EventParams.Count > 2)
                    vibrato = info.GetEventParams<float>(2);
                float randomness = 0.5f;
                if (info.EventParams.Count > 3)
                    randomness = info.GetEventParams<float>(3);

                //***********摄像机震动优化********************
                bool cameraShakeOptimize = false;
                if (info.EventParams.Count > 4)
                    cameraShakeOptimize = info.GetEventParams<bool>(4);

                // Unless slot 4 is true, a shake from an actor 50 units or more from the gate
                // camera is dropped: an actor 60 units away shakes only with slot 4 true, one 40
                // units away always shakes.
                if ((cameraShakeOptimize == false) &&
                   (Vector3.Distance(ActChar.transform.position, LWeather.GetGateCamera().transform.position) >= 50f))
                {
                    break;
                }
                //***********摄像机震动优化（end）********************/
                ScreenShake(Strength, duration, vibrato, randomness);

                break;
            // TimeScaleChange needs three parameters and is skipped for actors that carry
            // ReplisomeObj.
            case "TimeScaleChange":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 3)
                {
                    Debug.Log("Invaild TimeScaleChange Params");
                    break;
                }

                // Slot 0 is the target time scale and slot 1 how long it lasts; slot 2 is an
                // integer that, when above zero, makes ActChar's Animator ignore the time scale.
                float TargetTimeScale = info.GetEventParams<float>(0);
                float LastTime = info.GetEventParams<float>(1);
                int Ignore = info.GetEventParams<int>(2);
                // A replisome never slows time; the check comes after the parameters are read, so
                // it still needs three of them.
                if (ActChar.GetComponent<ReplisomeObj>() != null)
                    break;
                //基于范围
                if (!info.BaseOnArea)
                {
                    if (Ignore > 0)
                    {
                        Animator actorAnimator = ActChar.GetComponent<Animator>();
                        // AnimatorUpdateMode.UnscaledTime advances the Animator by real time
                        // instead of Time.timeScale, so ActChar animates at normal speed while the
                        // time scale is changed; the Animator is then added to the SharedBattleCtr
                        // ignore list.
                        actorAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
                        SharedBattleCtr sharedBattleCtr = SharedBattleCtr.GetSharedBattleCtr();
                        // Without a SharedBattleCtr the event stops here, after the update mode
                        // has already been switched, and no time scale change is made.
                        if (sharedBattleCtr == null)
                        {
                            Debug.Log("Can not find SharedBattleCtr Compenent!");
                            break;
                        }
                        sharedBattleCtr.AddAnimatorToIgloreTimeList(actorAnimator);
                    }
                    // In non-area mode the time scale always changes, whether or not Ignore was
                    // positive; every TimeChange call in this case passes false as its third
                    // argument.
                    TimeChange(TargetTimeScale, LastTime, false);
                    break;
                }

                // An area event with no receivers changes nothing.
                if (ReceiveChar.Count <= 0)
                {
                    break;
                }

                // The scan looks for any receiver protected by Invincible while the actor lacks
                // InvalidInvincible.
                bool invincible = false;
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    // A layer-12 receiver is resolved through CharPartCtr.CharObj to its owner's
                    // model, a layer-8 receiver uses its own model, and receivers on other layers
                    // are not tested; the first protected one ends the scan.
                    if (ReceiveChar[i].layer == 12)
                    {

                        CharInstanceModel receiverModel = ReceiveChar[i].GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
                        if (receiverModel != null && (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiverModel.IsHaveCurrentStatus(StatusFuncType.Invincible)))
                        {
                            invincible = true;
                        }
                    }
                    else if (ReceiveChar[i].layer == 8)
                    {
                        CharInstanceModel receiverModel = ReceiveChar[i].GetComponent<CharInstanceModel>();
                        if (receiverModel != null && (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiverModel.IsHaveCurrentStatus(StatusFuncType.Invincible)))
                        {
                            invincible = true;
                        }
                    }

                    if (invincible)
                    {
                        break;
                    }
                }

                // One protected receiver cancels the time effect for the whole area.
                if (invincible)
                {
                    break;
                }
                // In area mode a positive Ignore only registers the actor's Animator and then
                // leaves; TimeChange runs here only when Ignore is 0 or less.
                if (Ignore > 0)
                {
                    Animator actorAnimator = ActChar.GetComponent<Animator>();
                    actorAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
                    SharedBattleCtr sharedBattleCtr = SharedBattleCtr.GetSharedBattleCtr();
                    if (sharedBattleCtr == null)
                    {
                        Debug.Log("Can not find SharedBattleCtr Compenent!");
                        break;
                    }
                    sharedBattleCtr.AddAnimatorToIgloreTimeList(actorAnimator);
                    break;
                }
                TimeChange(TargetTimeScale, LastTime, false);
                break;
            // Interupt requires at least two parameters and an area event; a non-area event is
            // logged and ignored, and an area with no receivers does nothing.
            case "Interupt":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 2)
                {
                    Debug.Log("Invaild Interupt Params");
                    break;
                }

                if (!info.BaseOnArea)
                {
                    Debug.Log("Interupt must base on area");
                    break;
                }
                //基于范围

                if (ReceiveChar == null || ReceiveChar.Count == 0)
                {
                    break;
                }

                //根据伤害值计算打断几率
                //打断参数预定义
                int interruptHurt = info.GetEventParams<int>(0);
                //打断抵抗

                float preventRatio = info.GetEventParams<float>(1);
                // Slot 0 is the interrupt strength and slot 1 the resistance ratio passed to
                // Interuption. Optional slots 2 to 5 hold the notify flag, an extra flag, an
                // invincible time and a super-armour time, each false or 0 when absent.
                bool interruptNotify = false;

                // Each optional slot is first read as a string to test for emptiness and only then
                // read as its real type, so an empty slot keeps its default instead of being
                // converted.
                if (info.EventParams.Count > 2 && !string.IsNullOrEmpty(info.GetEventParams<string>(2)))
                {
                    interruptNotify = info.GetEventParams<bool>(2);
                }

                bool interruptExtraFlag = false;

                if (info.EventParams.Count > 3 && !string.IsNullOrEmpty(info.GetEventParams<string>(3)))
                {
                    interruptExtraFlag = info.GetEventParams<bool>(3);
                }

                //增加无敌时间
                int invincibleTime = 0;

                if (info.EventParams.Count > 4 && !string.IsNullOrEmpty(info.GetEventParams<string>(4)))
                {
                    invincibleTime = info.GetEventParams<int>(4);
                }

                //增加霸体时间(暂时对自己增加)
                int superTime = 0;

                if (info.EventParams.Count > 5 && !string.IsNullOrEmpty(info.GetEventParams<string>(5)))
                {
                    superTime = info.GetEventParams<int>(5);
                }

                // torlenceList is declared in this section; because all switch sections share one
                // scope in C#, the Knockback, Knockdown and BoundFloat cases reassign it instead
                // of declaring their own.
                List<GameObject> torlenceList = new List<GameObject>();
                // When the actor's status enforces interruption through tolerance, Status picks a
                // subset of ReceiveChar; that subset is interrupted first, and the main loop below
                // skips those objects so none is interrupted twice.
                if (Status.IsEnforeInterruptOnTorlence(ActChar))
                {
                    torlenceList = Status.GetEnforeInterruptObjsOnTorlence(ActChar, ReceiveChar);
                    //打断抵抗（霸体）小于计算值
                    for (int i = 0; i < torlenceList.Count; i++)
                    {
                        CharInstanceModel receiveCom = CharCtr.GetCharInstanceModel(torlenceList[i]);
                        // As in the main loop, break rather than continue means the first
                        // invincible entry also spares every entry after it in this list.
                        if (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible))
                        {
                            break;
                        }
                        Interuption(ActChar, torlenceList[i], interruptHurt,
                            preventRatio, interruptNotify, false, interruptExtraFlag, invincibleTime, superTime);
                    }
                }

                // Receivers already handled by the tolerance pass are skipped, and receivers
                // inactive in the hierarchy are passed over without stopping the loop.
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    if (torlenceList.Count > 0 && torlenceList.Contains(ReceiveChar[i]))
                    {
                        continue;
                    }
                    if (ReceiveChar[i].activeInHierarchy)
                    {
                        CharInstanceModel receiveCom = CharCtr.GetCharInstanceModel(ReceiveChar[i]);
                        if (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible))
                        {
                            break;
                        }
                        // Main-loop interrupts pass true as the sixth Interuption argument where
                        // the tolerance pass passed false; all other values are the same for both
                        // passes.
                        Interuption(ActChar, ReceiveChar[i], interruptHurt,
                            preventRatio, interruptNotify, true, interruptExtraFlag, invincibleTime, superTime);
                    }
                }
                break;
            // AddForce slots: 0 to 2 the force vector, 3 an integer time, 4 an optional force-mode
            // name taken as text; only slot 0 is required.
            case "AddForce":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild AddForceOnHit Params");
                    break;
                }

                //对象力加载
                if (!info.BaseOnArea)
                {
                    // The non-area form reads five parameters even though only one is required;
                    // missing ones take GetEventParams defaults, and a missing force mode is empty.
                    float Power_x = info.GetEventParams<float>(0);
                    float Power_y = info.GetEventParams<float>(1);
                    float Power_z = info.GetEventParams<float>(2);
                    int time = info.GetEventParams<int>(3);
                    string ForceMode = info.EventParams.Count > 4 ? info.EventParams[4].ToString() : "";
                    Vector3 PowerVec = new Vector3(Power_x, Power_y, Power_z);
                    // A non-area force goes to ActChar alone through AddForceToSelf, with null as
                    // its second argument.
                    AddForceToSelf(ActChar, null, PowerVec, time, ForceMode);
                    break;
                }
                //基于范围
                if (ReceiveChar == null || ReceiveChar.Count == 0)
                {
                    break;
                }
                // The five values are read again for every receiver but do not depend on it, so
                // each receiver gets the same vector, time and mode.
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    float Power_x = info.GetEventParams<float>(0);
                    float Power_y = info.GetEventParams<float>(1);
                    float Power_z = info.GetEventParams<float>(2);
                    int time = info.GetEventParams<int>(3);
                    string ForceMode = info.EventParams.Count > 4 ? info.EventParams[4].ToString() : "";
                    Vector3 PowerVec = new Vector3(Power_x, Power_y, Power_z);
                    CharInstanceModel receiveCom = CharCtr.GetCharInstanceModel(ReceiveChar[i]);
                    // An invincible receiver (with no InvalidInvincible on the actor) stops the
                    // loop, so receivers after it get no force.
                    if (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                        && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible))
                    {
                        break;
                    }
                    AddForceToTargets(ActChar, ReceiveChar[i], PowerVec, time, ForceMode);
                }

                break;
            // PlaySoundEffect slots: 0 clip name, 2 to 4 a world position (slot 1 is not read), 5
            // and 6 the volume range, 7 loop (default true), 8 whether the sound is registered, 9
            // its attach lifetime, 10 fade-out time (default 25), 11 unload time (default 3).
            case "PlaySoundEffect":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild Sound Params: ");
                    break;
                }

                // Slots 5 to 11 are used only when present and not empty text; the position slots
                // are read without a count check.
                string SoundName = info.EventParams[0].ToString();
                float PosX = info.GetEventParams<float>(2);
                float PosY = info.GetEventParams<float>(3);
                float PosZ = info.GetEventParams<float>(4);
                float VolumeMin = 1f;

                if (info.EventParams.Count > 5 && !string.IsNullOrEmpty(info.GetEventParams<string>(5)))
                {
                    VolumeMin = info.GetEventParams<float>(5);
                } 

                float VolumeMax = 1f;
                if (info.EventParams.Count > 6 && !string.IsNullOrEmpty(info.GetEventParams<string>(6)))
                {
                    VolumeMax = info.GetEventParams<float>(6);
                }

                bool _IsLoop = true;
                if (info.EventParams.Count > 7 && !string.IsNullOrEmpty(info.GetEventParams<string>(7)))
                {
                    _IsLoop = info.GetEventParams<bool>(7);
                }

                bool enabletLimite = false;
                if (info.EventParams.Count > 8 && !string.IsNullOrEmpty(info.GetEventParams<string>(8)))
                {
                    enabletLimite = info.GetEventParams<bool>(8);
                }

                float attachPointLiveTime = 0f;
                if (info.EventParams.Count > 9 && !string.IsNullOrEmpty(info.GetEventParams<string>(9)))
                {
                    attachPointLiveTime = info.GetEventParams<float>(9);
                }

                float fadeOutTime = 25f;
                if (info.EventParams.Count > 10 && !string.IsNullOrEmpty(info.GetEventParams<string>(10)))
                {
                    fadeOutTime = info.GetEventParams<float>(10);
                }

                float unLoadTime = 3f;
                if (info.EventParams.Count > 11 && !string.IsNullOrEmpty(info.GetEventParams<string>(11)))
                {
                    unLoadTime = info.GetEventParams<float>(11);
                }

                // Volume is a fresh random value between VolumeMin and VolumeMax, e.g. 0.8 and 1.0
                // give something like 0.93; with both defaults it is exactly 1.
                float tmpVol = UnityEngine.Random.Range(VolumeMin, VolumeMax);

                // Sounds started by a replisome always play at volume 0.1, whatever range the
                // event gives.
                if (ActChar.GetComponent<ReplisomeObj>() != null)
                {
                    tmpVol = 0.1f;
                }

                GameObject soundObj = null;
                //不基于范围, 并且不携带接收对象
                if (PosX == 0 && PosY == 0 && PosZ == 0)
                {
                    // A position of exactly (0, 0, 0) means no position was given: the sound is
                    // tied to ActChar, with "SoundClips/Motion/" as the path argument and zero
                    // offsets.
                    soundObj = Sound.PlaySoundEffect(SoundName, ActChar, true, "SoundClips/Motion/", 0, 0, 0, tmpVol, _IsLoop, false, 
                        fadeOutTime, unLoadTime);
                }
                else//不基于范围, 并且携带接收对象位置
                {
                    // Any non-zero coordinate plays the sound at that fixed world position
                    // instead, so it does not move with ActChar.
                    Vector3 _soundPos = new Vector3(PosX, PosY, PosZ);
                    soundObj = Sound.PlaySoundEffect(SoundName, _soundPos, true, "SoundClips/Motion/", tmpVol, fadeOutTime, unLoadTime);
                }

                // Registration happens only when slot 8 is true; it is tried first on a
                // GameObjectBase component and, only when there is none, on CharCtr keyed by the
                // skill ID.
                if (!enabletLimite)
                {
                    break;
                }
                // AddSoundObj also gets the slot-9 lifetime; when ActChar has neither component
                // the sound is left unregistered.
                if (ActChar.GetComponent<GameObjectBase>() != null)
                {
                    ActChar.GetComponent<GameObjectBase>().AddSoundObj(soundObj, attachPointLiveTime);
                    break;
                }
                CharCtr soundChar = ActChar.GetComponent<CharCtr>();
                if (soundChar != null)
                {
                    soundChar.AddSoundEffect(info.SkillID, attachPointLiveTime, soundObj);
                    break;
                }
                break;
            // PlayEffectByPos requires six parameters: 0 the space ("ScreenPos" or "WorldPos"), 1
            // effect name, 2 to 4 coordinates, 5 an integer friendliness marker. Any other space
            // name plays nothing.
            case "PlayEffectByPos":
                if (info.EventParams.Count < 6)
                {
                    Debug.Log("Invaild PlayEffectByPos Params");
                    break;
                }
                string EffectPos = info.EventParams[0].ToString();
                string EffectName = info.EventParams[1].ToString();

                float EffectPosX = info.GetEventParams<float>(2);
                float EffectPosY = info.GetEventParams<float>(3);
                float EffectPosZ = info.GetEventParams<float>(4);
                // A slot-5 value above zero makes the effect not friendly: 1 gives _IsFriendly
                // false, while 0 or a negative value gives true.
                bool _IsFriendly = info.GetEventParams<int>(5) > 0 ? false : true;
                // _scale is passed as 0 in every call of this case.
                float _scale = 0f;
                if (!info.BaseOnArea)
                {
                    //不基于范围
                    if (ActChar.layer == 8)
                        EffectName = Status.GetNewEffectName(ActChar, EffectName);
                    // On a layer-8 actor the effect name is replaced by the one
                    // Status.GetNewEffectName returns for that actor; actors on other layers use
                    // the name as written.
                    GameObject effectObj = null;
                    if (EffectPos == "ScreenPos")
                    {
                        //点的屏幕空间值为 左下角(0,0) 右上角(Screen.width, Screen.height)
                        //不基于范围
                        Effect.PlayEffectByScreenPos(EffectName, new Vector3(EffectPosX, EffectPosY, EffectPosZ),
                                                            ActChar, _IsFriendly, info.SkillID, _scale);
                    }
                    else if (EffectPos == "WorldPos")
                    {
                        // Only the world-position effect is kept in effectObj; the screen-space
                        // call's result is not captured, so it never reaches the actor's
                        // EffectObjManager.
                        effectObj = Effect.PlayEffectByWorldPos(EffectName, new Vector3(EffectPosX, EffectPosY, EffectPosZ),
                                                                ActChar, _IsFriendly, true, info.SkillID, _scale);
                    }

                    // The effect is handed to the actor's GameObjectBase EffectObjManager only
                    // when both the component and the effect exist.
                    if (ActChar.GetComponent<GameObjectBase>() == null || effectObj == null)
                    {
                        break;
                    }
                    ActChar.GetComponent<GameObjectBase>().EffectObjManager.Add(effectObj);
                    break;
                }
                //基于范围
                if (ReceiveChar.Count <= 0)
                {
                    break;
                }
                // An area event plays the effect once, not once per receiver, with a null owner
                // and without name substitution; it needs at least one receiver.
                if (EffectPos == "ScreenPos")
                {
                    //点的屏幕空间值为 左下角(0,0) 右上角(Screen.width, Screen.height)
                    Effect.PlayEffectByScreenPos(EffectName, new Vector3(EffectPosX, EffectPosY, EffectPosZ),
                                                 null, _IsFriendly, info.SkillID, _scale);
                }
                else if (EffectPos == "WorldPos")
                {
                    Effect.PlayEffectByWorldPos(EffectName, new Vector3(EffectPosX, EffectPosY, EffectPosZ), null,
                                                _IsFriendly, true, info.SkillID, _scale);
                }

                break;
            // PlayEffectBindObj needs seven parameters: 0 bind type, 1 effect name, 2 bind point
            // name, 3 to 5 an offset, 6 a friendliness integer. Slot 7 lifetime and slots 8 and 9,
            // two player-attack flags, are read with explicit fallback arguments.
            case "PlayEffectBindObj":
                if (info.EventParams.Count < 7)
                {
                    Debug.Log("Invaild PlayEffectByPos Params");
                    break;
                }

                string BindType = info.EventParams[0].ToString();
                string ObjEffectName = info.EventParams[1].ToString();
                string BindPoint = info.EventParams[2].ToString();
                float EffectObjPosX = info.GetEventParams<float>(3);
                float EffectObjPosY = info.GetEventParams<float>(4);
                float EffectObjPosZ = info.GetEventParams<float>(5);
                int flip = info.GetEventParams<int>(6);
                float liveTime = info.GetEventParams<float>(7, 0);

                bool isAttackOfPlayer = info.GetEventParams<bool>(8, false);
                bool atkOfPlayer=info.GetEventParams<bool>(9, false);
                // As in PlayEffectByPos, a slot-6 value above zero marks the effect as not
                // friendly.
                bool _IsFriendly_bind = flip > 0 ? false : true;
                if (!info.BaseOnArea)
                {
                    if (ActChar.layer == 8)
                        ObjEffectName = Status.GetNewEffectName(ActChar, ObjEffectName);

                    //不基于范围
                    GameObject effectObj = null;
                    // Bind types map to a follow flag and a mode number: "Follow" gives true and
                    // 1, "Stay" false and 3, "Collider" false and 0; any other type creates
                    // nothing in non-area mode.
                    if (BindType == "Follow")
                    {
                        effectObj = Effect.PlayEffectByBindObj(ObjEffectName, ActChar, true, _IsFriendly_bind, BindPoint, 1, info.SkillID, liveTime,
                                                                isAttackOfPlayer, atkOfPlayer);
                    }
                    else if (BindType == "Stay")
                    {
                        effectObj = Effect.PlayEffectByBindObj(ObjEffectName, ActChar, false, _IsFriendly_bind, BindPoint, 3, info.SkillID, liveTime,
                                                                isAttackOfPlayer, atkOfPlayer);
                    }
                    else if (BindType == "Collider")
                    {
                        effectObj = Effect.PlayEffectByBindObj(ObjEffectName, ActChar, false, _IsFriendly_bind, BindPoint, 0, info.SkillID, liveTime,
                                                                isAttackOfPlayer, atkOfPlayer);
                        // For "Collider", the new effect is re-parented under the colliding object
                        // when that object is on layer 8; SetParent with true keeps its current
                        // world position.
                        if (collider != null && collider.layer == 8)
                        {
                            effectObj.transform.SetParent(collider.transform, true);
                        }
                    }
                    if (effectObj)
                    {
                        // The offset is added after spawning, in world space, and only when an
                        // effect was actually created.
                        effectObj.transform.position += new Vector3(EffectObjPosX, EffectObjPosY, EffectObjPosZ);
                    }

                    if (ActChar.GetComponent<GameObjectBase>() == null || effectObj == null)
                    {
                        break;
                    }
                    ActChar.GetComponent<GameObjectBase>().EffectObjManager.Add(effectObj);
                    break;
                }
                //基于范围
                if (BindType == "Stay")
                {
                    // In area mode only "Stay" and "Follow" are handled, one effect per receiver
                    // with the same offset; "Collider" does nothing here, and the tenth argument
                    // (atkOfPlayer) is not passed.
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        GameObject receiverEffect = Effect.PlayEffectByBindObj(ObjEffectName, ReceiveChar[i], false, _IsFriendly_bind, BindPoint, 3, info.SkillID, liveTime, isAttackOfPlayer);
                        if (receiverEffect)
                        {
                            receiverEffect.transform.position += new Vector3(EffectObjPosX, EffectObjPosY, EffectObjPosZ);
                        }
                    }
                    break;
                }
                else if (BindType == "Follow")
                {
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        GameObject receiverEffect = Effect.PlayEffectByBindObj(ObjEffectName, ReceiveChar[i], true, _IsFriendly_bind, BindPoint, 1, info.SkillID, liveTime, isAttackOfPlayer);
                        if (receiverEffect)
                        {
                            receiverEffect.transform.position += new Vector3(EffectObjPosX, EffectObjPosY, EffectObjPosZ);
                        }
                    }
                    break;
                }
                break;
            // Knockback slots: 0 hurt, 1 distance, 2 time; optional 3 invincible time, 4 recovery
            // speed (default 0.1), 5 a current-position flag, 6 emphasis, 7 and 8 a hit-animation
            // layer and its HP value, 9 a hit-animation type name (default "None").
            case "Knockback":
                if (info.EventParams.Count < 3)
                {
                    Debug.Log("Invaild Knockback Params");
                    break;
                }

                // Knockback works only on hit receivers, so a non-area event is logged and
                // ignored.
                if (!info.BaseOnArea)
                {
                    Debug.Log("Knockback must base on area");
                    break;
                }
                // Slots 6 to 9 are used only when present and not empty text, while slots 3 to 5
                // need only to be present.
                int kb_hurt = info.GetEventParams<int>(0);
                float kb_distance = info.GetEventParams<float>(1);
                float kb_time = info.GetEventParams<float>(2);
                float kb_invincibleTime = 0f;
                if (info.EventParams.Count > 3)
                {
                    kb_invincibleTime = info.GetEventParams<float>(3);
                }

                //击退恢复时间
                float kb_reduceSpeed = 0.1f;
                if (info.EventParams.Count > 4)
                {
                    kb_reduceSpeed = info.GetEventParams<float>(4);
                }

                bool kb_isCurPos = false;
                if (info.EventParams.Count > 5)
                {
                    kb_isCurPos = info.GetEventParams<bool>(5);
                }
                bool kb_isEmphasis = false;

                if (info.EventParams.Count > 6 && !string.IsNullOrEmpty(info.GetEventParams<string>(6)))
                {
                    kb_isEmphasis = info.GetEventParams<bool>(6);
                }

                int kb_linkLayer = 0;

                if (info.EventParams.Count > 7 && !string.IsNullOrEmpty(info.GetEventParams<string>(7)))
                {
                    kb_linkLayer = info.GetEventParams<int>(7);
                }

                int kb_linkHurt = 0;

                if (info.EventParams.Count > 8 && !string.IsNullOrEmpty(info.GetEventParams<string>(8)))
                {
                    kb_linkHurt = info.GetEventParams<int>(8);
                }

                string kb_hitName = "None";
                if (info.EventParams.Count > 9 && !string.IsNullOrEmpty(info.GetEventParams<string>(9)))
                {
                    kb_hitName = info.GetEventParams<string>(9);
                }

                // Reassigns the torlenceList from the Interupt section; the tolerance subset is
                // knocked back first with isNotify false, and the main loop then skips those
                // objects.
                torlenceList = new List<GameObject>();
                if (Status.IsEnforeInterruptOnTorlence(ActChar))
                {
                    torlenceList = Status.GetEnforeInterruptObjsOnTorlence(ActChar, ReceiveChar);
                    //打断抵抗（霸体）小于计算值
                    for (int i = 0; i < torlenceList.Count; i++)
                    {
                        // A tolerance entry without its own CharInstanceModel is skipped; the
                        // model is read straight from the entry, not through
                        // CharCtr.GetCharInstanceModel.
                        CharInstanceModel receiveCom = torlenceList[i].GetComponent<CharInstanceModel>();
                        if (receiveCom == null)
                        {
                            continue;
                        }
                        if (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible))
                        {
                            break;
                        }
                        // Distance is always made negative: 3 and -3 both become -3, so the sign
                        // written in the event does not matter.
                        Knockback(ActChar, torlenceList[i], kb_hurt, -Mathf.Abs(kb_distance), kb_time, kb_reduceSpeed, kb_isCurPos, kb_invincibleTime,
                            isNotify: false, isEmphasis: kb_isEmphasis, playHitAniLayer: kb_linkLayer, playHitAniLayerHpi: kb_linkHurt, playHitAniLayerType: kb_hitName);
                    }
                }

                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    // Here the model must sit on the receiver object itself; a receiver without
                    // one is skipped rather than stopping the loop.
                    CharInstanceModel receiveCom = ReceiveChar[i].GetComponent<CharInstanceModel>();
                    if (receiveCom == null)
                    {
                        continue;
                    }
                    if (torlenceList.Count > 0 && torlenceList.Contains(ReceiveChar[i]))
                    {
                        continue;
                    }
                    if (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                        && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible))
                    {
                        break;
                    }
                    // Main-loop knockbacks pass isNotify true; an invincible receiver still stops
                    // the rest of the list.
                    Knockback(ActChar, ReceiveChar[i], kb_hurt, -Mathf.Abs(kb_distance), kb_time, kb_reduceSpeed, kb_isCurPos, kb_invincibleTime,
                        isNotify: true, isEmphasis: kb_isEmphasis, playHitAniLayer: kb_linkLayer, playHitAniLayerHpi: kb_linkHurt, playHitAniLayerType: kb_hitName);
                }
                break;
            // Knockdown has the same requirements and two-pass order as Knockback.
            case "Knockdown":
                if (info.EventParams.Count < 3)
                {
                    Debug.Log("Invaild Knockdown Params");
                    break;
                }

                if (!info.BaseOnArea)
                {
                    Debug.Log("Knockdown must base on area");
                    break;
                }
                // Slot layout matches Knockback except that recovery speed defaults to 0, slot 5
                // is used only when not empty, and slot 6 is a continuity flag instead of
                // emphasis.
                int kn_hurt = info.GetEventParams<int>(0);
                float kn_distance = info.GetEventParams<float>(1);
                float kn_time = info.GetEventParams<float>(2);
                float kn_invincibleTime = 0f;
                if (info.EventParams.Count > 3)
                {
                    kn_invincibleTime = info.GetEventParams<float>(3);
                }
                float kn_reduceSpeed = 0f;
                if (info.EventParams.Count > 4)
                {
                    kn_reduceSpeed = info.GetEventParams<float>(4);
                }
                bool kn_isEmphasiCurPos = false;
                if (info.EventParams.Count > 5 && !string.IsNullOrEmpty(info.GetEventParams<string>(5)))
                {
                    kn_isEmphasiCurPos = info.GetEventParams<bool>(5);
                }
                bool kn_isContinuity = false;
                if (info.EventParams.Count > 6 && !string.IsNullOrEmpty(info.GetEventParams<string>(6)))
                {
                    kn_isContinuity = info.GetEventParams<bool>(6);
                }

                int kn_linkLayer = 0;
                if (info.EventParams.Count > 7 && !string.IsNullOrEmpty(info.GetEventParams<string>(7)))
                {
                    kn_linkLayer = info.GetEventParams<int>(7);
                }

                int kn_linkHurt = 0;
                if (info.EventParams.Count > 8 && !string.IsNullOrEmpty(info.GetEventParams<string>(8)))
                {
                    kn_linkHurt = info.GetEventParams<int>(8);
                }

                string kn_hitName = "None";
                if (info.EventParams.Count > 9 && !string.IsNullOrEmpty(info.GetEventParams<string>(9)))
                {
                    kn_hitName = info.GetEventParams<string>(9);
                }

                // Tolerance entries are knocked down with isNotify false, the rest with isNotify
                // true, and distance is forced negative in both passes.
                torlenceList = new List<GameObject>();
                if (Status.IsEnforeInterruptOnTorlence(ActChar))
                {
                    torlenceList = Status.GetEnforeInterruptObjsOnTorlence(ActChar, ReceiveChar);
                    //打断抵抗（霸体）小于计算值
                    for (int i = 0; i < torlenceList.Count; i++)
                    {
                        CharInstanceModel receiveCom = torlenceList[i].GetComponent<CharInstanceModel>();
                        if (receiveCom == null)
                        {
                            continue;
                        }
                        if (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible))
                        {
                            break;
                        }
                        Knockdown(ActChar, torlenceList[i], kn_hurt, -Mathf.Abs(kn_distance), kn_time, kn_reduceSpeed, kn_isCurPos: kn_isEmphasiCurPos, kn_invincibleTime: kn_invincibleTime,
                                    isNotify: false, isContinuity: kn_isContinuity, playHitAniLayer: kn_linkLayer, playHitAniLayerHpi: kn_linkHurt, playHitAniLayerType: kn_hitName);
                    }
                }

                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    CharInstanceModel receiveCom = ReceiveChar[i].GetComponent<CharInstanceModel>();
                    if (receiveCom == null)
                    {
                        continue;
                    }
                    if (torlenceList.Count > 0 && torlenceList.Contains(ReceiveChar[i]))
                    {
                        continue;
                    }
                    if (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                        && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible))
                    {
                        break;
                    }
                    Knockdown(ActChar, ReceiveChar[i], kn_hurt, -Mathf.Abs(kn_distance), kn_time, kn_reduceSpeed, kn_isCurPos: kn_isEmphasiCurPos, kn_invincibleTime: kn_invincibleTime,
                                isNotify: true, isContinuity: kn_isContinuity, playHitAniLayer: kn_linkLayer, playHitAniLayerHpi: kn_linkHurt, playHitAniLayerType: kn_hitName);
                }
                break;
            // BoundFloat needs five parameters: 0 hurt, 1 horizontal distance, 2 height, 3 a
            // second distance, 4 a speed; optional 5 emphasis, 6 and 7 hit-animation layer and HP
            // value, 8 hit-animation type, 9 whether airborne targets can be hit.
            case "BoundFloat":

                if (info.EventParams.Count < 5)
                {
                    Debug.Log("Invaild BoundFloat Params");
                    break;
                }

                // A non-area BoundFloat does nothing and is not logged.
                if (!info.BaseOnArea)
                {
                    break;
                }
                // Slot 1 is made positive and slot 3 negative before use: 2 and 1.5 become +2 and
                // -1.5.
                int bf_hurt = info.GetEventParams<int>(0);
                float bf_distance = info.GetEventParams<float>(1);
                float bf_height = info.GetEventParams<float>(2);
                // kb_distance, kb_reduceSpeed, kb_invincibleTime and kb_hitName are the Knockback
                // section's variables, reachable through the shared switch scope; each is assigned
                // here before it is read.
                kb_distance = info.GetEventParams<float>(3);
                kb_reduceSpeed = info.GetEventParams<float>(4);
                kb_invincibleTime = 0f;
                bool bf_isEmphasis = false;
                if (info.EventParams.Count > 5 && !string.IsNullOrEmpty(info.GetEventParams<string>(5)))
                {
                    bf_isEmphasis = info.GetEventParams<bool>(5);
                }

                int bf_linkLayer = 0;
                if (info.EventParams.Count > 6 && !string.IsNullOrEmpty(info.GetEventParams<string>(6)))
                {
                    bf_linkLayer = info.GetEventParams<int>(6);
                }

                int bf_linkHurt = 0;
                if (info.EventParams.Count > 7 && !string.IsNullOrEmpty(info.GetEventParams<string>(7)))
                {
                    bf_linkHurt = info.GetEventParams<int>(7);
                }

                kb_hitName = "None";
                if (info.EventParams.Count > 8 && !string.IsNullOrEmpty(info.GetEventParams<string>(8)))
                {
                    kb_hitName = info.GetEventParams<string>(8);
                }

                bool bf_isCanAirHit = false;
                if (info.EventParams.Count > 9 && !string.IsNullOrEmpty(info.GetEventParams<string>(9)))
                {
                    bf_isCanAirHit = info.GetEventParams<bool>(9);
                }
                torlenceList = new List<GameObject>();
                if (Status.IsEnforeInterruptOnTorlence(ActChar))
                {
                    torlenceList = Status.GetEnforeInterruptObjsOnTorlence(ActChar, ReceiveChar);
                    //打断抵抗（霸体）小于计算值
                    for (int i = 0; i < torlenceList.Count; i++)
                    {
                        CharInstanceModel receiveCom = torlenceList[i].GetComponent<CharInstanceModel>();
                        if (receiveCom == null)
                        {
                            continue;
                        }
                        if (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible))
                        {
                            break;
                        }
                        // Tolerance entries pass kn_isCurPos false and the main loop passes true;
                        // everything else matches.
                        BoundFloat(ActChar, torlenceList[i], bf_hurt, Mathf.Abs(bf_distance), bf_height, -Mathf.Abs(kb_distance),
                                    kb_reduceSpeed, kb_invincibleTime, kn_isCurPos: false, isEmphasis: bf_isEmphasis, playHitAniLayer: bf_linkLayer,
                                    playHitAniLayerHpi: bf_linkHurt, playHitAniLayerType: kb_hitName, isCanAirHit: bf_isCanAirHit);
                    }
                }

                // Only layer-8 receivers are launched; objects on other layers are skipped without
                // ending the loop, while an invincible layer-8 receiver still ends it.
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    // Both the tolerance skip and the model read happen only inside this layer
                    // test, so non-layer-8 entries are never examined.
                    if (ReceiveChar[i].layer == 8)
                    {
                        if (torlenceList.Count > 0 && torlenceList.Contains(ReceiveChar[i]))
                        {
                            continue;
                        }
                        CharInstanceModel receiveCom = ReceiveChar[i].GetComponent<CharInstanceModel>();
                        if (!ActChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)
                            && receiveCom.IsHaveCurrentStatus(StatusFuncType.Invincible))
                        {
                            break;
                        }
                        BoundFloat(ActChar, ReceiveChar[i], bf_hurt, Mathf.Abs(bf_distance), bf_height, -Mathf.Abs(kb_distance),
                            kb_reduceSpeed, kb_invincibleTime, kn_isCurPos: true, isEmphasis: bf_isEmphasis, playHitAniLayer: bf_linkLayer,
                            playHitAniLayerHpi: bf_linkHurt, playHitAniLayerType: kb_hitName, isCanAirHit: bf_isCanAirHit);
                    }
                }
                break;
            // AddStatus slot 0 is the status ID and slot 1 the lastTime value, read with 0 as its
            // fallback argument.
            case "AddStatus":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild AddStatus Params");
                    break;
                }

                //添加Buff(BUFF模型库里专有名字)
                if (ActChar == null)
                {
                    Debug.Log("AddStatus must have a ActChar!");
                    break;
                }
                // The ID and duration are handed to Status.AddStatusToChar; nothing here checks
                // that the ID exists.
                int statusID = info.GetEventParams<int>(0);
                float statusLastTime = info.GetEventParams<float>(1, 0);

                // Area mode adds the status to every receiver with ActChar as source and passive
                // skill 0, with no invincibility test. Non-area mode puts it on ActChar when
                // ActChar is on layer 8, and otherwise on behaviour's GameObject, which then must
                // not be null.
                if (info.BaseOnArea)
                {
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        Status.AddStatusToChar(ActChar, ReceiveChar[i], statusID, info.SkillID, PassiveSkillID: 0, lastTime: statusLastTime);
                    }
                    break;
                }
                else if (ActChar.layer == 8)
                    Status.AddStatusToChar(ActChar, ActChar, statusID, info.SkillID, 0, statusLastTime);
                else Status.AddStatusToChar(behaviour.gameObject, behaviour.gameObject, statusID, info.SkillID, 0, statusLastTime);
                break;
            // LockPos needs a tag (slot 0) and an integer time (slot 1) and runs only for non-area
            // events; an area event does nothing.
            case "LockPos":
                if (info.EventParams.Count < 2)
                {
                    Debug.Log("Invaild LockPos Params");
                    break;
                }
                if (info.BaseOnArea)
                {
                    break;
                }
                string lockPosTag = info.EventParams[0].ToString();
                int lockTime = info.GetEventParams<int>(1);
                LockPos(ActChar, lockPosTag, lockTime);
                break;
            // CameraFocus builds a focus point from slots 0 to 2 with the speed in slot 3.
            case "CameraFocus":
                if (info.EventParams.Count < 4)
                {
                    Debug.Log("Invaild CameraFocus Params");
                    break;
                }

                float focus_x = info.GetEventParams<float>(0);
                float focus_y = info.GetEventParams<float>(1);
                float focus_z = info.GetEventParams<float>(2);
                float focus_speed = info.GetEventParams<float>(3);
                Vector3 focusPoint;
                focusPoint = new Vector3(focus_x, focus_y, focus_z);
                // An area event focuses only if it hit at least one receiver; both paths make the
                // same call on ActChar.
                if (!info.BaseOnArea)
                {
                    CameraFocus(ActChar, focusPoint, focus_speed);
                    break;
                }
                if (ReceiveChar.Count == 0)
                {
                    break;
                }
                CameraFocus(ActChar, focusPoint, focus_speed);
                break;
            // LaunchMissile checks only that one parameter exists; the full info is passed on, so
            // the missile settings are read from it elsewhere.
            case "LaunchMissile":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild LaunchMissile Params");
                    break;
                }

                // Only the first receiver is passed as a target, or null when ReceiveChar is null.
                LGameObjectManager.CreatObjectMultiple(skillCaster, ActChar,
                    info, behaviour, ReceiveChar == null ? null : ReceiveChar[0]);
                break;
            // BindBallisticLauncher reads slots 11 to 14: mount path, lifetime, look-at-enemies
            // flag and fire interval; the whole info is stored on the launcher as EventInfo.
            case "BindBallisticLauncher":
                string LauncherMounting = info.GetEventParams<string>(11);
                float LifeTime = info.GetEventParams<float>(12);
                bool IsLookAtEnemies = info.GetEventParams<bool>(13);
                float FireInterval = info.GetEventParams<float>(14);

                // The caster defaults to ActChar when no skillCaster was given.
                GameObject caster = skillCaster == null ? ActChar : skillCaster;
                // Transform.Find first searches the caster's hierarchy by path; failing that,
                // GameObject.Find searches the scene for an active object with that name.
                Transform launcherTransform = caster.transform.Find(LauncherMounting);
                if (launcherTransform == null)
                {
                    GameObject mountObj = GameObject.Find(LauncherMounting);
                    if (mountObj != null)
                        launcherTransform = mountObj.transform;
                }
                // A mount carries at most one BallisticLauncher; a later event on the same mount
                // is ignored while the first launcher exists.
                if (launcherTransform.gameObject.GetComponent<BallisticLauncher>())
                    break;
                BallisticLauncher blCtr = launcherTransform.gameObject.AddComponent<BallisticLauncher>();
                blCtr.LifeTime = LifeTime;
                blCtr.IsLookAtEnemies = IsLookAtEnemies;
                blCtr.FireInterval = FireInterval;
                blCtr.SkillCaster = caster;
                blCtr.EventInfo = info;

                break;
            // Illusion requires seven parameters but reads only slots 0 to 2, runs only for
            // non-area events and only on layer-8 actors.
            case "Illusion":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 7)
                {
                    Debug.Log("Invaild Illusion Params");
                    break;
                }

                //非基于范围
                if (info.BaseOnArea)
                {
                    break;
                }

                // Slots 0 to 2 are the duration, the number of illusions and the interval handed
                // to ContinuingIllusion in that order.
                float Illusion_lastTime = info.GetEventParams<float>(0);
                int Illusion_number = info.GetEventParams<int>(1);
                float Illusion_interval = info.GetEventParams<float>(2);

                if (ActChar.layer == 8)
                {
                    ActChar.GetComponent<CharCtr>().ContinuingIllusion(Illusion_lastTime, Illusion_number, Illusion_interval);
                }
                break;
            // ColorCorrection needs one parameter and works only for non-area events.
            case "ColorCorrection":
                //首先判断事件参数是否有效 
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild ColorCorrection Params");
                    break;
                }

                //基于范围
                if (info.BaseOnArea)
                {
                    break;
                }
                // Slot 0 is the duration given to PlayNegativeColor; the second argument is always
                // false here.
                float _lastTime = info.GetEventParams<float>(0);
                PlayNegativeColor(_lastTime, false);

                break;
            // SkillSling requires seven parameters: 0 resource name, 1 radius, 2 count, 3 and 4 a
            // table row and column, 5 an event name, 6 that event's duration.
            case "SkillSling":
                if (info.EventParams.Count < 7)
                {
                    Debug.Log("SkillSling Invaild LaunchMissile Params");
                    break;
                }

                // Optional slots 7 to 9 give an offset, each used only when present and not empty,
                // defaulting to 0.
                string _resName = info.GetEventParams<string>(0);
                float _radius = info.GetEventParams<float>(1);
                int _number = info.GetEventParams<int>(2);
                int _documentRow = info.GetEventParams<int>(3);
                int _documentCol = info.GetEventParams<int>(4);
                string _eventName = info.GetEventParams<string>(5);
                float _eventLastTime = info.GetEventParams<float>(6);
                float offsetX = 0;
                if (info.EventParams.Count > 7 && !string.IsNullOrEmpty(info.GetEventParams<string>(7)))
                {
                    offsetX = info.GetEventParams<float>(7);
                }
                float offsetY = 0;
                if (info.EventParams.Count > 8 && !string.IsNullOrEmpty(info.GetEventParams<string>(8)))
                {
                    offsetY = info.GetEventParams<float>(8);
                }
                float offsetZ = 0;
                if (info.EventParams.Count > 9 && !string.IsNullOrEmpty(info.GetEventParams<string>(9)))
                {
                    offsetZ = info.GetEventParams<float>(9);
                }
                // Area mode also passes the receivers and whether AreaParams marks the event
                // friendly, and does not use the radius.
                if (info.BaseOnArea)
                {
                    SkillSlingBaseOnArea(ActChar, _resName, _number, _documentRow, _documentCol,
                        _eventName, _eventLastTime, info.SkillID, ReceiveChar, info.AreaParams.m_IsFriendlyEvent, offsetX, offsetY, offsetZ);
                    break;
                }

                //不基于范围
                SkillSling(ActChar, _resName, _radius, _number, _documentRow, _documentCol, _eventName, _eventLastTime, info.SkillID, offsetY, offsetZ);
                break;


            // AddCollisionDestroy needs no count check before reading its two slots.
            case "AddCollisionDestroy":

                // Slot 0 names a prefab under "Prefabs/SkillArea/" and slot 1 is a '|'-separated
                // list of layer numbers; the creator camp is the skill caster's side, or Monster
                // when there is no skill caster.
                string SkillAreaName = info.GetEventParams<string>(0);
                string[] layerNumbers = info.GetEventParams<string>(1).Split('|');
                CampType CreatorCamp = CampType.Monster;
                if (skillCaster != null)
                {
                    CreatorCamp = skillCaster.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
                }
                UnityEngine.Object SkillArea = RENNETIXResource.Load("Prefabs/SkillArea/" + SkillAreaName);
                if (SkillArea == null)
                {
                    Debug.Log("AddCollisionDestroy Can not find SkillArea Object named: " + SkillAreaName);
                    break;
                }

                // Instantiate returns UnityEngine.Object, so the as-cast gives null when the
                // loaded asset is not a GameObject; that case is logged like a missing asset.
                GameObject result = UnityEngine.Object.Instantiate(SkillArea) as GameObject;
                if (result == null)
                {
                    Debug.Log("AddCollisionDestroy Can not find SkillArea Object named: " + SkillAreaName);
                    break;
                }
                // The prefab's own world position becomes the clone's local position under
                // ActChar, so the offset the prefab was saved with becomes an offset from ActChar;
                // rotation and scale are copied the same way.
                Vector3 prefabPosition = (SkillArea as GameObject).transform.position;

                result.transform.SetParent(ActChar.gameObject.transform);
                result.transform.localPosition = prefabPosition;
                result.transform.localRotation = (SkillArea as GameObject).transform.localRotation;
                result.transform.localScale = (SkillArea as GameObject).transform.localScale;

                CollisionDestroyTrigger result_cdt = result.AddComponent<CollisionDestroyTrigger>();
                result_cdt.myCamp = CreatorCamp;
                result_cdt.skillCaster = ActChar.gameObject;
                // Each entry becomes one target layer through Utility.ToInt, e.g. "9|12" adds 9
                // and then 12 to TargetLayers.
                foreach (string layerNumber in layerNumbers)
                {

                    result_cdt.TargetLayers.Add(Utility.ToInt(layerNumber));
                }
                break;
            // RadialBlur needs a SharedBattleCtr; without one it only logs.
            case "RadialBlur":
                SharedBattleCtr shareBC = SharedBattleCtr.GetSharedBattleCtr();
                if (shareBC == null)
                {
                    Debug.Log("Find SharedBattleCtr Failed!");
                    break;
                }
                int paraCount = info.EventParams.Count;
                float normalIntensity = 0f;
                float innerStrength = 0f;
                float outerStrength = 0f;
                float blurWidth = 0f;
                Vector2 radialCenter = Vector2.zero;
                // A fifth parameter (slot 4) is vector3 text for the blur centre rather than a
                // blur value, so it is removed from the count that picks the form below; without
                // it radialCenter stays (0, 0).
                if (info.EventParams.Count > 4)
                {
                    paraCount = paraCount - 1;
                    var tmpObjParams = info.GetEventParams<string>(4);
                    Vector3 globalPosition = Vector3.zero;
                    Vector3 offsetTP = (Vector3)OneParamet.GetParametValue(tmpObjParams, "vector3", Vector3.zero);
                    // The offset's x is mirrored when the actor does not face forward: an actor at
                    // x 10 with offset (2, 1, 0) aims at x 12 when facing forward and at x 8
                    // otherwise.
                    if (ActChar.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
                    {
                        globalPosition = ActChar.transform.position + offsetTP;
                    }
                    else
                    {
                        globalPosition = ActChar.transform.position + new Vector3(-offsetTP.x, offsetTP.y, offsetTP.z);
                    }
                    // The centre is the gate camera's viewport point minus (0.5, 0.5), so the
                    // middle of the screen maps to (0, 0) and the corners to ±0.5.
                    radialCenter = (LWeather.GetGateCamera().GetComponent<Camera>().WorldToViewportPoint(globalPosition) - new Vector3(0.5f, 0.5f, 0f));
                }
                // paraCount says how many leading blur values come from the event: 0 uses
                // intensity 1, inner 1.2, outer 0 and width 0.03, and each higher count replaces
                // one more of these in the order intensity, inner, outer, width. The assignments
                // inside the argument lists just pass those literals.
                switch (paraCount)
                {
                    case 0:
                        shareBC.RadialBlur(normalIntensity = 1f, innerStrength = 1.2f, outerStrength, blurWidth = 0.03f, radialCenter.x, radialCenter.y);
                        break;
                    case 1:
                        normalIntensity = (info.GetEventParams<float>(0));
                        shareBC.RadialBlur(normalIntensity, innerStrength = 1.2f, outerStrength, blurWidth = 0.03f, radialCenter.x, radialCenter.y);
                        break;
                    case 2:
                        normalIntensity = (info.GetEventParams<float>(0));
                        innerStrength = (info.GetEventParams<float>(1));
                        shareBC.RadialBlur(normalIntensity, innerStrength, outerStrength, blurWidth = 0.03f, radialCenter.x, radialCenter.y);
                        break;
                    case 3:
                        normalIntensity = (info.GetEventParams<float>(0));
                        innerStrength = (info.GetEventParams<float>(1));
                        outerStrength = (info.GetEventParams<float>(2));
                        shareBC.RadialBlur(normalIntensity, innerStrength, outerStrength, blurWidth = 0.03f, radialCenter.x, radialCenter.y);
                        break;
                    case 4:
                        normalIntensity = (info.GetEventParams<float>(0));
                        innerStrength = (info.GetEventParams<float>(1));
                        outerStrength = (info.GetEventParams<float>(2));
                        blurWidth = (info.GetEventParams<float>(3));
                        shareBC.RadialBlur(normalIntensity, innerStrength, outerStrength, blurWidth, radialCenter.x, radialCenter.y);
                        break;
                }
                break;
            // ForceMoveX slots: 0 and 1 movement values, 2 time, 3 a cancel flag read without a
            // count check, 4 an optional emphasis flag.
            case "ForceMoveX":
                float Move_x = info.GetEventParams<float>(0);
                float Move_y = info.GetEventParams<float>(1);
                float Move_time = info.GetEventParams<float>(2);
                bool cancelMove = info.GetEventParams<bool>(3);
                bool isEmphasis = false;
                if (info.EventParams.Count > 4)
                {
                    isEmphasis = info.GetEventParams<bool>(4);
                }
                // Area mode applies the move to every receiver that has CharCtr; otherwise
                // ActChar's CharCtr receives it.
                if (info.BaseOnArea)
                {
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        CharCtr receiverCtr = ReceiveChar[i].GetComponent<CharCtr>();
                        if (receiverCtr != null)
                        {
                            receiverCtr.SetForceMove(Move_x, Move_y, Move_time, cancelMove, CharForceMoveType.X, isEmphasis);
                        }
                    }
                }
                else
                {
                    //只对ActChar生效
                    ActChar.GetComponent<CharCtr>().SetForceMove(Move_x, Move_y, Move_time, cancelMove, CharForceMoveType.X, isEmphasis);
                }
                break;
            // ForceMoveY has an optional slot 3 that goes into SetForceMove's last argument; the
            // cancel argument is fixed to false and the move type is Y.
            case "ForceMoveY":
                float py_Move_x = info.GetEventParams<float>(0);
                float py_Move_y = info.GetEventParams<float>(1);
                float py_Move_time = info.GetEventParams<float>(2);
                bool py_cancelMove = false;
                if (info.EventParams.Count > 3)
                {
                    py_cancelMove = info.GetEventParams<bool>(3);
                }
                // Receivers without CharCtr are skipped; in non-area mode ActChar's CharCtr is
                // used directly.
                if (info.BaseOnArea)
                {
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        CharCtr receiverCtr = ReceiveChar[i].GetComponent<CharCtr>();
                        if (receiverCtr != null)
                        {
                            receiverCtr.SetForceMove(py_Move_x, py_Move_y, py_Move_time, false, CharForceMoveType.Y, py_cancelMove);
                        }
                    }
                }
                else
                {
                    //只对ActChar生效
                    ActChar.GetComponent<CharCtr>().SetForceMove(py_Move_x, py_Move_y, py_Move_time, false, CharForceMoveType.Y, py_cancelMove);
                }
                break;
            case "SkillCooldown":
                break;
            // GenerateReplisome creates a copy of a character with the settings gathered below.
            case "GenerateReplisome":
                #region 生成替身
                // Slots: 0 x offset, 1 a float passed beside it; optional 2 status text, 3 effect,
                // 4 mesh, 5 alpha flag, 6 layer (default 1), 7 extension text, 8 buffer count
                // (default 100), 9 material time (default 0.1), 10 animation speed (default 10),
                // 11 keep-life flag, 12 material name, 13 copy-other flag, each used only when
                // present and not empty.
                float replisomeX = info.GetEventParams<float>(0);
                float replisomeY = info.GetEventParams<float>(1);

                string replisomeBuff = "";
                if (info.EventParams.Count > 2 && !String.IsNullOrEmpty(info.GetEventParams<string>(2)))
                {
                    replisomeBuff = info.GetEventParams<string>(2);
                }

                string replisomeEffect = "";
                if (info.EventParams.Count > 3 && !String.IsNullOrEmpty(info.GetEventParams<string>(3)))
                {
                    replisomeEffect = info.GetEventParams<string>(3);
                }

				string replisomeMesh = "";
				if (info.EventParams.Count > 4 && !String.IsNullOrEmpty(info.GetEventParams<string>(4)))
                {
                    replisomeMesh = info.GetEventParams<string>(4);
                }

                bool alpha = false;
                if (info.EventParams.Count > 5 && !String.IsNullOrEmpty(info.GetEventParams<string>(5)))
                {
                    alpha = info.GetEventParams<bool>(5);
                }

				int replisomeLayer = 1;
				if (info.EventParams.Count > 6 && !String.IsNullOrEmpty(info.GetEventParams<string>(6)))
				{
					replisomeLayer = info.GetEventParams<int>(6);
				}

				string replisomeExtend = "";
				if (info.EventParams.Count > 7 && !String.IsNullOrEmpty(info.GetEventParams<string>(7))){
					replisomeExtend = info.GetEventParams<string>(7);
				}

                int replisomeBufferCount = 100;
                if (info.EventParams.Count > 8 && !String.IsNullOrEmpty(info.GetEventParams<string>(8)))
                {
                    replisomeBufferCount = info.GetEventParams<int>(8);
                }

                float replisomeMaterialsLastTime = 0.1f;
                if (info.EventParams.Count > 9 && !String.IsNullOrEmpty(info.GetEventParams<string>(9)))
                {
                    replisomeMaterialsLastTime = info.GetEventParams<float>(9);
                }

                float replisomeAniSpeed = 10f;
                if (info.EventParams.Count > 10 && !String.IsNullOrEmpty(info.GetEventParams<string>(10)))
                {
                    replisomeAniSpeed = info.GetEventParams<float>(10);
                }

                bool replisomeIsKeepLife = false;
                if (info.EventParams.Count > 11 && !String.IsNullOrEmpty(info.GetEventParams<string>(11)))
                {
                    replisomeIsKeepLife = info.GetEventParams<bool>(11);
                }

                string replisomeCharMaterialsName = "";
                if (info.EventParams.Count > 12 && !String.IsNullOrEmpty(info.GetEventParams<string>(12)))
                {
                    replisomeCharMaterialsName = info.GetEventParams<string>(12);
                }

                bool replisomeIsCopyOtherChar = false;
                if (info.EventParams.Count > 13 && !String.IsNullOrEmpty(info.GetEventParams<string>(13)))
                {
                    replisomeIsCopyOtherChar = info.GetEventParams<bool>(13);
                }

				// Actors whose name contains "_Goust" never create replisomes.
				if ((ActChar.name).Contains("_Goust"))
				{
					break;
				}

                if (info.BaseOnArea)
                {
                    // In area mode one receiver is picked at random as the target; Random.Range
                    // with int arguments excludes the upper bound, so three receivers give index
                    // 0, 1 or 2. The offset vector uses only x, and slot 1 is passed separately.
                    int tmpLocationIndex = UnityEngine.Random.Range(0, ReceiveChar.Count);
                    ReplisomeObj.GenerateReplisome(ActChar, ActChar.transform.position, ReceiveChar[tmpLocationIndex],
                        new Vector3(replisomeX, 0, 0), replisomeY, replisomeBuff, replisomeEffect, replisomeMesh, alpha, replisomeLayer, replisomeExtend,
						replisomeBufferCount, replisomeMaterialsLastTime, replisomeIsKeepLife, replisomeAniSpeed, replisomeCharMaterialsName, replisomeIsCopyOtherChar);
                    break;
                }
                else if (ActChar.activeInHierarchy && ActChar.GetComponent<CharCtr>() != null)
                {
                    // Without an area, ActChar copies itself, but only when it is active and has
                    // CharCtr.
                    ReplisomeObj.GenerateReplisome(ActChar, ActChar.transform.position, ActChar,
                        new Vector3(replisomeX, 0, 0), replisomeY, replisomeBuff, replisomeEffect, replisomeMesh, alpha, replisomeLayer, replisomeExtend,
						replisomeBufferCount, replisomeMaterialsLastTime, replisomeIsKeepLife, replisomeAniSpeed, replisomeCharMaterialsName, replisomeIsCopyOtherChar);
                    break;
                }
                else if (behaviour != null && behaviour.gameObject.activeInHierarchy && !behaviour.gameObject.name.Contains("_Goust"))
                {
                    // Failing that, an active behaviour object whose name lacks "_Goust" serves as
                    // both source and target, placed at ActChar's position; otherwise nothing is
                    // created.
                    ReplisomeObj.GenerateReplisome(behaviour.gameObject, ActChar.transform.position, behaviour.gameObject,
                        new Vector3(replisomeX, 0, 0), replisomeY, replisomeBuff, replisomeEffect, replisomeMesh, alpha, replisomeLayer, replisomeExtend,
						replisomeBufferCount, replisomeMaterialsLastTime, replisomeIsKeepLife, replisomeAniSpeed, replisomeCharMaterialsName, replisomeIsCopyOtherChar);
                    break;
                }
                break;
                #endregion

            // SetForward changes the facing of ActChar's CharCtr; an actor without one is left
            // alone.
            case "SetForward":
                //行动角色朝向调整
                //参数：1.指定朝向(true朝右，false朝左) 2.是否朝向玩家(优先)
                //扩展参数：无
                //例子：SetForward:true:false
                bool forwardValue = info.GetEventParams<bool>(0);
                // Slot 1 (face the player) takes priority over slot 0 and is used only when
                // present and not empty.
                bool isFacePlayer = false;
                if (info.EventParams.Count > 1 && !String.IsNullOrEmpty(info.GetEventParams<string>(1)))
                {
                    isFacePlayer = info.GetEventParams<bool>(1);
                }

                CharCtr forwardChar = ActChar.GetComponent<CharCtr>();
                if (forwardChar != null)
                {
                    if (isFacePlayer)
                    {
                        GameObject facePlayerObj = LPlayerStatus.GetCurrentPlayer();
                        // Turning toward the player needs a horizontal gap above 0.6: actor at x 5
                        // and player at x 3 give 2, so the actor turns left (false). A gap of 0.6
                        // or less leaves facing as it was, and slot 0 is not applied either.
                        if (Mathf.Abs(ActChar.transform.position.x - facePlayerObj.transform.position.x) > 0.6f)
                        {
                            if (ActChar.transform.position.x > facePlayerObj.transform.position.x)
                                forwardChar.SetCharForword(false, true, true, true);
                            else forwardChar.SetCharForword(true, true, true, true);
                            break;
                        }
                    }
                    else
                    {
                        forwardChar.SetCharForword(forwardValue, true, true, true);
                    }
                }
                break;

            // TaggerCoolingTime looks up the skill row by info.SkillID and stops when there is
            // none.
            case "TaggerCoolingTime":
                //基于左击右击的技能冷却时间修改事件
                ESkills skillModel = LBase.Get<ESkills>(info.SkillID);
                if (skillModel == null)
                {
                    break;
                }
                // A clip name containing "JN" takes the CharInstanceModel cooldown path and stops
                // there.
                if (skillModel.ClipName.Contains("JN"))
                {
                    ActChar.GetComponent<CharInstanceModel>().AddCoolingTimeOfNoMotionInfo(skillModel.ClipName, ActChar);
                    break;
                }
                // Otherwise each cast entry with this skill ID gets its cooldown recomputed by
                // CharSkillCtr and then scaled by the status percent: base 10 with percent -0.2
                // gives 10 + 10 × -0.2 = 8.
                foreach (IMRoleSkillCast skillCast in ActChar.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList)
                {
                    if (skillCast.SkillID == info.SkillID)
                    {
                        skillCast.CurrentCoolingTime = ActChar.GetComponent<CharSkillCtr>().
                                                        GetCurrentSkillCastCoolingTime(ActChar.GetComponent<CharCtr>().m_RoleName, skillCast.SkillID, skillCast.EmphasisID);
                        //赋值的同时处理技能CD百分比增减
                        skillCast.CurrentCoolingTime = skillCast.CurrentCoolingTime + skillCast.CurrentCoolingTime * Status.GetSkillCoolingTimePercent(ActChar, info.SkillID);
                    }
                }
                break;
            case "ClearDisableTime":
                ActChar.GetComponent<CharCtr>().GetCharStateParams().m_DisableLastTime = 0f;
                break;
            case "ForbidChangeForward":
                float forbidForwardTime = info.GetEventParams<float>(0);
                // Slot 0 is written straight into m_ForbidChangeForwardTime, replacing any
                // remaining value rather than adding to it.
                ActChar.GetComponent<CharCtr>().GetCharStateParams().m_ForbidChangeForwardTime = forbidForwardTime;
                break;
            // NetherImp slots: 0 character name, 1 level, 2 max count, 3 how many to spawn, 4 and
            // 5 the horizontal offset range, 6 an optional sound, 7 an optional vertical offset.
            case "NetherImp":
                //召唤角色
                string ni_name = info.GetEventParams<string>(0);
                int ni_charLevel = info.GetEventParams<int>(1);
                int ni_maxNum = info.GetEventParams<int>(2);
                // A max count of 0 is treated as 100.
                ni_maxNum = ni_maxNum == 0 ? 100 : ni_maxNum;
                int ni_count = info.GetEventParams<int>(3);
                float ni_minX = info.GetEventParams<float>(4);
                float ni_maxX = info.GetEventParams<float>(5);
                string ni_sound = info.GetEventParams<string>(6, "");
                float ni_offsetY = info.GetEventParams<float>(7, 0f);
                bool ni_isSummoned = false;
                for (int i = 0; i < ni_count; i++)
                {
                    // When the actor already has ni_maxNum or more summons under this name,
                    // DestorySummon(ni_name) is called before the new spawn instead of refusing
                    // it.
                    if (ActChar.GetComponent<CharCtr>().GetSummonNum(ni_name) >= ni_maxNum)
                    {
                        ActChar.GetComponent<CharCtr>().DestorySummon(ni_name);
                    }
                    GameObject ni_obj = LMapStatus.CreateChar(LMapStatus.GetCurrentGateController(), ni_name, null, ni_charLevel, "Born");
                    if (ni_obj == null)
                    {
                        Debug.Log("召唤角色失败！角色名：" + ni_name);
                        // A failed spawn uses return, which leaves ExecuteEvent entirely: the
                        // remaining spawns and the sound are skipped.
                        return;
                    }
                    ni_obj.transform.parent = ActChar.transform.parent;
                    ni_obj.name = ni_obj.GetComponent<CharInstanceModel>().RoleStatus.Name;
                    ni_obj.SetActive(true);
                    // The offset is random between minX and maxX and mirrored when the actor does
                    // not face forward: minX 1, maxX 3 and a draw of 2 give +2, or -2 when facing
                    // backward.
                    float ni_offsetX = UnityEngine.Random.Range(ni_minX, ni_maxX);
                    if (!ActChar.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
                    {
                        ni_offsetX = -ni_offsetX;
                    }
                    Vector3 ni_targetPos = new Vector3(ActChar.transform.position.x + ni_offsetX, ActChar.transform.position.y + ni_offsetY, ActChar.transform.position.z);
                    // The summon appears at the actor's position, is tagged "NPC" and is then sent
                    // to the offset target with MoveTo.
                    ni_obj.transform.position = ActChar.transform.position;
                    ni_obj.tag = "NPC";
                    // An AIContorller is added, enabled and started with Born() only when the
                    // created object lacks one.
                    if (ni_obj.GetComponent<AIContorller>() == null)
                    {
                        AIContorller ni_ai = ni_obj.AddComponent<AIContorller>();
                        ni_ai.enabled = true;
                        ni_ai.Born();
                    }
                    ni_obj.GetComponent<CharCtr>().IsNetherImp = true;
                    ni_obj.GetComponent<CharCtr>().InitPlayStandBy = false;
                    ni_obj.GetComponent<CharCtr>().OtherWeaponID = info.OtherWeaponID;
                    // The summon takes the actor's side before it is registered with the actor
                    // through Summon under ni_name.
                    ni_obj.GetComponent<CharInstanceModel>().RoleStatus.SideNum = ActChar.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
                    ActChar.GetComponent<CharCtr>().Summon(ni_name, ni_obj);
                    ni_obj.GetComponent<CharCtr>().MoveTo(ni_targetPos);
                    ni_isSummoned = true;
                }
                // The sound plays once after all spawns, only if at least one spawn succeeded and
                // a sound name was given.
                if (!ni_isSummoned || string.IsNullOrEmpty(ni_sound))
                {
                    break;
                }
                Sound.PlaySoundEffect(ni_sound, ActChar, true, "SoundClips/Motion/", 0f, 0f, 0f, 1f, true, false, 0f, -1f);
                break;
			// CharDead kills listed receivers, or ActChar when there is no list.
			case "CharDead":
				//单位的死亡事件
				//参数：做必须要选择
				//扩展参数：如果承载实体是怪物，则角色死亡默认为掉血为，如果需要粗暴的播放死亡动画则需要开启此项
				//血根据承载列表，如果为NULL则找InstanceModel
				if (null != ReceiveChar) {
					// Each receiver is killed through its owner's CharCtr: a CharPartCtr receiver
					// is resolved to CharObj first, and receivers with neither component are
					// skipped. ActChar is always the first CharDead argument.
					foreach (GameObject receive in ReceiveChar) {
						if (null != receive.GetComponent<CharPartCtr>())
						{
							receive.GetComponent<CharPartCtr>().CharObj.GetComponent<CharCtr>().CharDead(ActChar, Vector3.zero, 0, true);
						}
						else if (null != receive.GetComponent<CharCtr>())
						{
							receive.GetComponent<CharCtr>().CharDead(ActChar, Vector3.zero, 0, true);
						}
					}
					// A non-null list, even an empty one, ends here; ActChar itself is killed only
					// when ReceiveChar is null.
					break;
				}
				//从实例中读取模型
				ActChar.GetComponent<CharCtr>().CharDead(ActChar, Vector3.zero, 0, true);
				break;

            case "DestroySelf":
                //角色死亡事件
                //参数：无
                //扩展参数：无
                //例子：DestroySelf
                ActChar.GetComponent<CharCtr>().DestoryChar();
                break;
            case "InvisiableShader":
                //角色透明度事件
                //参数：无
                //扩展参数：无
                //例子：InvisiableShader
                break;

            // BeHead checks for only one parameter.
            case "BeHead":
                //角色吸附回弹技能
                //参数：如果参数宏预定义为空，则代表射出方向	吸附时间，吸附力量，吸附力方向，吸附目标物体的名字
                //扩展参数：无
                //例子：
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild BeHead Params");
                    break;
                }
                // Slots: 0 time, 1 power, 2 radius, 3 direction, 4 speed, 5 except-point text; the
                // values are read before the area test, and nothing happens for non-area events.
                float bh_Time = info.GetEventParams<float>(0);
                int bh_Power = info.GetEventParams<int>(1);
                float bh_Radius = info.GetEventParams<float>(2);
                int bh_Dirction = info.GetEventParams<int>(3);
                float bh_Speed = info.GetEventParams<float>(4);
                var bh_ExceptPoint = info.GetEventParams<string>(5);
                if (!info.BaseOnArea)
                {
                    break;
                }
                // BeHead runs once per receiver, with the last-receiver flag true only on the
                // final one and the full list passed along.
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    BeHead(ActChar, ReceiveChar[i], bh_Time, bh_Power, bh_Radius, bh_Dirction, bh_Speed, bh_ExceptPoint, (i == ReceiveChar.Count - 1),
                            info.SkillID, ReceiveChar);
                }
                break;
            // Obstacle slots: 0 time, 1 name, 2 continue type, 3 effect, 4 whether it can be
            // removed.
            case "Obstacle":
                //角色阻碍技能（目前记床板，障碍物）
                //参数：时间，名称加效果，障碍物类型，特效，强制移除合法性判断
                if (info.EventParams.Count < 5)
                {
                    Debug.Log("Invaild Obstacle Params");
                    break;
                }
                //暂时不基于范围
                float ob_time = info.GetEventParams<float>(0);
                string ob_Name = info.GetEventParams<string>(1);
                bool ob_ContinueType = info.GetEventParams<bool>(2);
                string ob_Effect = info.GetEventParams<string>(3);
                bool isCanRemove = info.GetEventParams<bool>(4);
                if (ActChar == null)
                {
                    // behaviour's GameObject is the second Obstacle argument on both paths, so
                    // this event needs a non-null behaviour.
                    Obstacle(behaviour.gameObject, behaviour.gameObject, ob_time, ob_Name, ob_ContinueType, ob_Effect, isCanRemove);
                }
                else
                    Obstacle(ActChar, behaviour.gameObject, ob_time, ob_Name, ob_ContinueType, ob_Effect, isCanRemove);
                break;

            // CreatGravity creates a gravity object from a character model and a part model.
            case "CreatGravity":
                //角色生成重力对象
                //参数：模型的ID（模型库里面的ID），Part的ID(Part模型库里面的ID，如果为子弹事件Part网上找)
                //       ，重力的大小, 【生成】地点，实例化模型的键值(自身传递父级或者传递子弹的父级，或者为Null时候则为场景)   ,抓取的节点的键值（需要抓取特定节点时使用）     
                if (info.EventParams.Count < 5)
                {
                    Debug.Log("Invaild CreatGravity Params");
                    break;
                }
                // Slots: 0 character model ID, 1 part model ID, 2 area name, 3 gravity magnitude,
                // 4 target point; optional 5 attach point, 6 parent point, 7 pick-up point, 8
                // status group, each null when absent.
                int cg_charModelID = info.GetEventParams<int>(0);
                int cg_charPartModelID = info.GetEventParams<int>(1);
                string cr_AddArea = info.GetEventParams<string>(2);
                float cg_M = info.GetEventParams<float>(3);
                string cg_TargetPoint = info.GetEventParams<string>(4);
                string cg_attachpoint = null;
                if (info.EventParams.Count > 5)
                {
                    cg_attachpoint = info.GetEventParams<string>(5);
                }
                string cg_ParentPoint = null;
                if (info.EventParams.Count > 6)
                {
                    cg_ParentPoint = info.GetEventParams<string>(6);
                }
                string cg_PickUpPoint = null;
                if (info.EventParams.Count > 7)
                {
                    cg_PickUpPoint = info.GetEventParams<string>(7);
                }
                string cg_StatusGroup = null;
                if (info.EventParams.Count > 8)
                {
                    cg_StatusGroup = info.GetEventParams<string>(8);
                }
                CampType cg_Camp = CampType.Player;
                GameObject cg_Obj = null;
                // With a skill caster, the attach point is found under the caster by
                // Transform.Find path and the camp comes from the caster; ActChar goes in first
                // and the caster second, with zero offsets.
                if (skillCaster != null)
                {
                    if (!string.IsNullOrEmpty(cg_attachpoint))
                    {
                        cg_Obj = skillCaster.transform.Find(cg_attachpoint).gameObject;
                    }
                    cg_Camp = skillCaster.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
                    CreatGravity(ActChar, skillCaster, cg_charModelID, cg_charPartModelID, cg_Camp, cr_AddArea, cg_TargetPoint, cg_M, cg_Obj,
                       cg_ParentPoint, cg_PickUpPoint, cg_StatusGroup, 0f, 0f, info.OtherWeaponID);

                    break;
                }
                // Without a skill caster, ActChar is the caster and null goes first; the attach
                // point is searched with Utility.FindChild and left null if absent. An ActChar
                // with no CharInstanceModel creates nothing.
                if (ActChar != null && ActChar.GetComponent<CharInstanceModel>() != null)
                {
                    if (!string.IsNullOrEmpty(cg_attachpoint))
                    {
                        Transform attachTransform = Utility.FindChild(ActChar.transform, cg_attachpoint);
                        if (attachTransform != null)
                        {
                            cg_Obj = attachTransform.gameObject;
                        }
                    }
                    cg_Camp = ActChar.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
                    CreatGravity(null, ActChar, cg_charModelID, cg_charPartModelID, cg_Camp, cr_AddArea, cg_TargetPoint, cg_M, cg_Obj,
                       cg_ParentPoint, cg_PickUpPoint, cg_StatusGroup, 0f, 0f, info.OtherWeaponID);
                }
                break;

            // ChangeMaterials slots: 0 the type text, 1 the time; optional 2 a map define, 3 a
            // sync-invisible flag, 4 a high-assist flag.
            case "ChangeMaterials":
                //角色改变材质的事件
                //参数：多少时间恢复材质 从那个层开始变换 变换的使用材质资源
                //扩展参数：角色宏预定义ID，哪些角色需要高光显示(0作为赋值基础，第一个参数为宏为Null则不启用)
                if (info.EventParams.Count < 2)
                {
                    Debug.Log("Invaild ChangeMaterials Params");
                    break;
                }
                string cm_RType = info.GetEventParams<string>(0);
                float cm_ExecuteTime = info.GetEventParams<float>(1);
                string cm_MapDefine = null;
                if (info.EventParams.Count > 2)
                {
                    cm_MapDefine = info.GetEventParams<string>(2);
                }
                bool SynInvisiableShader = false;
                if (info.EventParams.Count > 3)
                {
                    SynInvisiableShader = info.GetEventParams<bool>(3);
                }
                bool highAssistType = false;
                if (info.EventParams.Count > 4)
                {
                    highAssistType = info.GetEventParams<bool>(4);
                }
                // Non-area mode changes ActChar's own materials; area mode changes each receiver's
                // with ActChar as the source.
                if (!info.BaseOnArea)
                {
                    ChangeMaterials(ActChar, ActChar, cm_ExecuteTime, cm_MapDefine, cm_RType, SynInvisiableShader, highAssistType);
                }
                else
                {
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        ChangeMaterials(ActChar, ReceiveChar[i], cm_ExecuteTime, cm_MapDefine, cm_RType, SynInvisiableShader, highAssistType);
                    }
                }
                break;

            // ClearStatus clears either by status type or by the value in slot 1.
            case "ClearStatus":
                //角色清除身上的Buff
                //参数：清除类型	清除层数
                //扩展参数：无
                //例子：ClearStatus:1:2
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild ClearStatus Params");
                    break;
                }
                string cstr_type = info.GetEventParams<string>(0);
                int clst_layer = 0;
                if (info.EventParams.Count > 1)
                {
                    clst_layer = info.GetEventParams<int>(1);
                }

                // A type name that is neither empty nor "None" is parsed with Enum.Parse, which
                // throws for a name not in StatusFuncType; entries of that type are then cleared
                // from each receiver in area mode, or from ActChar.
                if ((!string.IsNullOrEmpty(cstr_type)) && cstr_type != StatusFuncType.None.ToString())
                {
                    //粗略的清除处理，调用每个目标的清除方法
                    StatusFuncType statusType = (StatusFuncType)Enum.Parse(typeof(StatusFuncType), cstr_type);
                    if (info.BaseOnArea)
                    {
                        for (int i = 0; i < ReceiveChar.Count; i++)
                        {
                            Status.ClearCurrentStatusFuncEventList(statusType, ReceiveChar[i]);
                        }
                    }
                    else
                    {
                        Status.ClearCurrentStatusFuncEventList(statusType, ActChar);
                    }
                    break;
                }
                else
                {
                    // Without a usable type name, slot 1 is passed to ClearCurrentStatus as its
                    // first argument; a value of 0 or less clears nothing.
                    if (clst_layer <= 0)
                        break;
                    if (info.BaseOnArea)
                    {
                        for (int i = 0; i < ReceiveChar.Count; i++)
                        {
                            Status.ClearCurrentStatus(clst_layer, ReceiveChar[i]);
                        }
                    }
                    else
                    {
                        Status.ClearCurrentStatus(clst_layer, ActChar);
                    }
                    break;

                }
            // IgnoreCharCollision passes slot 0 seconds to IgnoreCharCollider on each receiver
            // that has CharCtr, or on ActChar outside area mode.
            case "IgnoreCharCollision":
                //角色穿越事件
                //参数：穿越的时间
                //扩展参数：无
                //例子：IgnoreCharCollision: 0.2
                float ignoreTime = info.GetEventParams<float>(0);
                if (info.BaseOnArea)
                {
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        if (ReceiveChar[i].GetComponent<CharCtr>() != null)
                        {
                            ReceiveChar[i].GetComponent<CharCtr>().IgnoreCharCollider(ignoreTime);
                        }
                    }
                }
                else
                {
                    if (ActChar.GetComponent<CharCtr>() != null)
                    {
                        ActChar.GetComponent<CharCtr>().IgnoreCharCollider(ignoreTime);
                    }
                }
                break;
            // RandomStatus adds one status picked from a '|' list.
            case "RandomStatus":
                //角色随机添加状态事件
                //参数：状态类型1|状态类型2|状态类型3|...
                //扩展参数：无
                //例子：RandomStatus:1|2|3|4
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild RandomStatus Params");
                    break;
                }
                var randomStatus = info.GetEventParams<string>(0);
                if (string.IsNullOrEmpty(randomStatus))
                {
                    break;
                }
                // Each receiver draws independently: "1|2|3" gives each one status 1, 2 or 3,
                // since int Random.Range excludes its upper bound and every index stays reachable.
                var tmpStatuList = randomStatus.Split('|');
                if (info.BaseOnArea)
                {
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        int tmpListIndex = UnityEngine.Random.Range(0, tmpStatuList.Length);
                        int tmpStatusType = Utility.ToInt(tmpStatuList[tmpListIndex]);
                        Status.AddStatusToChar(ActChar, ReceiveChar[i], tmpStatusType, info.SkillID);
                    }
                }
                else
                {
                    int tmpListIndex = UnityEngine.Random.Range(0, tmpStatuList.Length);
                    int tmpStatusType = Utility.ToInt(tmpStatuList[tmpListIndex]);
                    Status.AddStatusToChar(ActChar, ActChar, tmpStatusType, info.SkillID);
                }
                break;
            // Every cast entry of ActChar is reset to zero cooldown, with no filter by skill.
            case "ClearAllSkillCoolingTime":
                //清除角色所有技能的冷却时间
                foreach (IMRoleSkillCast skillCast in ActChar.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList)
                {
                    skillCast.CurrentCoolingTime = 0;
                }
                break;
            // DamageHigherHpObjects needs two parameters and works only for area events.
            case "DamageHigherHpObjects":
                //高于给定生命比例对象进行伤害
                if (info.EventParams.Count < 2)
                {
                    Debug.Log("Invaild DamageHigherHpObjects Params");
                    break;
                }
                // Slot 0 is an HP fraction and slot 1 the amount; only receivers whose HP is
                // strictly above LifeLimit × fraction are hit. With fraction 0.5 and LifeLimit
                // 1000, HP 600 is hit and HP 500 is not.
                var per = info.GetEventParams<float>(0);
                var damage = info.GetEventParams<int>(1);
                if (!info.BaseOnArea)
                {
                    break;
                }
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    var instance = ReceiveChar[i].GetComponent<CharInstanceModel>();
                    if (instance != null && instance.RoleStatus.CurHP > instance.RoleStatus.FightAttribute.LifeLimit * per)
                    {
                        // There is no invincibility check here, and receivers without a model on
                        // the object itself are skipped.
                        HPChange(ActChar, ReceiveChar[i], i == ReceiveChar.Count - 1, damage, 0, info.SkillID, hittype: "Blade", hitvalue: "Default#Default");
                    }
                }
                break;
            case "GraspTheCastBegin":
                //抓取
                GraspTheCastBegin(info, ActChar, ReceiveChar);
                break;
            // GraspTheCastEnd slots: 0 interrupt strength, 1 throw distance, 2 throw time, 3
            // motion name.
            case "GraspTheCastEnd":
                //抓取

                int interruptForce = info.GetEventParams<int>(0);
                float throwDistance = info.GetEventParams<float>(1);
                float throwMoveTime = info.GetEventParams<float>(2);
                string motionName = info.GetEventParams<string>(3);
                // Optional slots 4 to 6 give a disable time, an attack-forward name (default
                // "None") and a reflect-forward flag, each used only when not empty.
                float disableTime = 0;
                if (info.EventParams.Count > 4 && !string.IsNullOrEmpty(info.GetEventParams<string>(4)))
                {
                    disableTime = info.GetEventParams<float>(4);
                }
                string attackForward = "None";
                if (info.EventParams.Count > 5 && !string.IsNullOrEmpty(info.GetEventParams<string>(5)))
                {
                    attackForward = info.GetEventParams<string>(5);
                }
                bool isReflectForward = false;
                if (info.EventParams.Count > 6 && !string.IsNullOrEmpty(info.GetEventParams<string>(6)))
                {
                    isReflectForward = info.GetEventParams<bool>(6);
                }

                ActChar.GetComponent<CharCtr>().GraspTheCastEnd(ActChar, motionName, interruptForce, throwDistance, throwMoveTime, disableTime, attackForward, isReflectForward);
                break;
            case "BoundingBoxChange":
                //Boss被破头部骨骼的碰撞体大小变换事件
                float bbcX = info.GetEventParams<float>(0);
                float bbcY = info.GetEventParams<float>(1);
                ActChar.GetComponent<CharCtr>().SetBoundingBox(bbcX, bbcY);
                break;
            // ChangePosition moves ActChar relative to a named object, or to an absolute point.
            case "ChangePosition":
                //角色位置更改事件
                //参数：基准点名称
                //扩展：目标位置
                var referName = info.GetEventParams<string>(0);
                var tmpPosParams = info.GetEventParams<string>(1);
                // Slot 1 is vector3 text converted by OneParamet.GetParametValue with Vector3.zero
                // as its default.
                Vector3 targetPos = (Vector3)OneParamet.GetParametValue(tmpPosParams, "vector3", Vector3.zero);
                if (!string.IsNullOrEmpty(referName))
                {
                    var refer = GameObject.Find(referName);
                    if (refer == null)
                    {
                        Debug.Log("没找到ChangePosition的相对目标对象" + referName);
                        break;
                    }
                    // Against a character only x changes: the offset is added when the reference
                    // faces forward and subtracted otherwise, then ActChar turns opposite to the
                    // reference. A reference at x 10 facing forward with offset x 2 puts ActChar
                    // at x 12, facing backward.
                    if (refer.GetComponent<CharCtr>() != null)
                    {
                        float tmpPosX = 0;
                        if (refer.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
                        {
                            tmpPosX = refer.transform.position.x + targetPos.x;
                        }
                        else
                        {
                            tmpPosX = refer.transform.position.x - targetPos.x;
                        }
                        ActChar.transform.position = new Vector3(tmpPosX, ActChar.transform.position.y,
                            ActChar.transform.position.z);

                        ActChar.GetComponent<CharCtr>().SetCharForword(!refer.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, true, false);
                    }
                    else
                    {
                        // Against a non-character object the whole offset is added in world space.
                        ActChar.transform.position = refer.transform.position + targetPos;
                    }
                }
                else
                {
                    // With no reference name the offset itself is used as an absolute position.
                    ActChar.transform.position = targetPos;
                }
                break;
            // BlackScreen starts the scene transition window for slot 0 seconds.
            case "BlackScreen":
                //角色胜利快速开场实现的基础
                //参数：设定的屏幕黑起时间
                //扩展参数：无
                //例子：BlackScreen:5
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild BlackScreen Params");
                    break;
                }
                float blackTime = info.GetEventParams<float>(0);
                // Only a layer-8 actor whose m_CanBlack is still true qualifies.
                if (ActChar == null || ActChar.layer != 8 || !ActChar.GetComponent<CharCtr>().GetCharStateParams().m_CanBlack)
                {
                    break;
                }

                // Clearing m_CanBlack makes this fire once until something sets the flag again.
                ActChar.GetComponent<CharCtr>().GetCharStateParams().m_CanBlack = false;

                AppUI.GetWindow<SceneTransitionWindow>("").Show(blackTime);

                // The current clip and its normalized time on Animator layer 0 are stored with the
                // black time, so the actor's state holds where the action stopped.
                ActChar.GetComponent<CharCtr>().GetCharStateParams().m_BlackStopAction = ActChar.GetComponent<CharCtr>().GetCurrentPlayingAnimationClip();

                AnimatorStateInfo actorStateInfo = ActChar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

                ActChar.GetComponent<CharCtr>().GetCharStateParams().m_BlackStopTime = actorStateInfo.normalizedTime;
                ActChar.GetComponent<CharCtr>().GetCharStateParams().m_BlackTime = blackTime;

                break;
            // FindNearestTargetToMove needs three parameters.
            case "FindNearestTargetToMove":
                //移动到最近的一个目标身边
                if (info.EventParams.Count < 3)
                {
                    Debug.Log("Invaild FindNearestTargetToMove Params");
                    break;
                }
                // LastTime is the TimeScaleChange section's variable, reused through the shared
                // switch scope. Slots: 0 the second SetForceMove value, 1 move time, 2 stop flag;
                // optional 3 a DirectionType name (default "None"), 4 emphasis, 5 also move
                // vertically.
                LastTime = info.GetEventParams<float>(0);
                float ForceMoveTime = info.GetEventParams<float>(1);
                bool stopMove = info.GetEventParams<bool>(2);
                string dirAroundType = "None";
                if (info.EventParams.Count > 3 && !string.IsNullOrEmpty(info.GetEventParams<string>(3)))
                {
                    dirAroundType = info.GetEventParams<string>(3);
                }

                bool isEmphasisMove = false;
                if (info.EventParams.Count > 4 && !string.IsNullOrEmpty(info.GetEventParams<string>(4)))
                {
                    isEmphasisMove = info.GetEventParams<bool>(4);
                }

                bool isMoveY = false;
                if (info.EventParams.Count > 5 && !string.IsNullOrEmpty(info.GetEventParams<string>(5)))
                {
                    isMoveY = info.GetEventParams<bool>(5);
                }

                if (!info.BaseOnArea || ReceiveChar.Count == 0)
                {
                    break;
                }
                // Slot 3 text must name a DirectionType member, since Enum.Parse throws otherwise.
                DirectionType tmpDirType = (DirectionType)Enum.Parse(typeof(DirectionType), dirAroundType);
                GameObject tmpNearestObj = null;
                float tmpDistance = Vector3.Distance(ActChar.transform.position, ReceiveChar[0].transform.position);
                CharCtr actorCtr = ActChar.GetComponent<CharCtr>();
                bool tmpIsForword = actorCtr.GetCharStateParams().IsCharForword;
                // GetNearestCharObj picks the target; a part object is resolved to its owner's
                // model.
                tmpNearestObj = GetNearestCharObj(ActChar, ReceiveChar);
                if (tmpNearestObj == null)
                {
                    break;
                }

                CharInstanceModel nearestModel = tmpNearestObj.GetComponent<CharInstanceModel>();
                if (nearestModel == null)
                {
                    nearestModel = tmpNearestObj.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
                }
                // A target at 0 HP or below stops the event.
                if (nearestModel.RoleStatus.CurHP <= 0)
                {
                    break;
                }
                Vector3 tmpTargetPos = tmpNearestObj.transform.position;
                Vector3 toTarget = new Vector3(tmpTargetPos.x - ActChar.transform.position.x,
                    tmpTargetPos.y - ActChar.transform.position.y, tmpTargetPos.z - ActChar.transform.position.z);
                // The actor first turns to face the target.
                if (tmpIsForword && toTarget.x < 0)
                {
                    actorCtr.SetCharForword(false, true, true, true);
                }
                else if (!tmpIsForword && toTarget.x > 0)
                {
                    actorCtr.SetCharForword(true, true, true, true);
                }
                // Turning is then barred for the move time.
                actorCtr.GetCharStateParams().m_ForbidChangeForwardTime = ForceMoveTime;

                // The move stops 1.5 short of the target: a target 5 units right gives 3.5, one 5
                // units left gives -3.5, passed as 3.5 because the actor already faces that way.
                if (toTarget.x > 0)
                {
                    toTarget.x = toTarget.x - 1.5f;
                }
                else
                {
                    toTarget.x = toTarget.x + 1.5f;
                }
                actorCtr.SetForceMove(Mathf.Abs(toTarget.x), LastTime, ForceMoveTime, stopMove, CharForceMoveType.X, isEmphasisMove);
                // The vertical move uses the raw y gap and 0 as its second value.
                if (isMoveY)
                {
                    actorCtr.SetForceMove(toTarget.y, 0f, ForceMoveTime, stopMove, CharForceMoveType.Y, isEmphasisMove);
                }
                break;
            case "ObstacleOnBossPart":
                //Boos障碍物碰撞事件
                //参数：每次伤害几率，霸体识别NAME
                if (info.EventParams.Count < 2)
                {
                    Debug.Log("Invaild ObstacleOnBossPart Params");
                    break;
                }
                // Slot 0 is a per-hit HP fraction and slot 1 an end name, both passed to
                // ObstacleOnBossPart with ActChar.
                var oobp_hpPer = info.GetEventParams<float>(0);
                var endName = info.GetEventParams<string>(1);
                ObstacleOnBossPart(ActChar, oobp_hpPer, endName);
                break;
            // Slot 0 lists skill IDs to keep as plain text; every other skill of ActChar has its
            // cooldown set to 0.
            case "ClearOtherSkillCoolingTime":
                //歌姬召唤专用
                var remain = info.GetEventParams<string>(0);
                foreach (var _skill in ActChar.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList)
                {
                    if (!string.IsNullOrEmpty(remain))
                    {
                        // The test is a substring match: "1012" keeps skill 1012 but also skills
                        // 1, 2, 10, 12 and 101. An empty slot clears every cooldown.
                        if (remain.Contains(_skill.SkillID.ToString()))
                        {
                            continue;
                        }
                    }
                    _skill.CurrentCoolingTime = 0;
                }
                break;

            // BeHeadOnTolerance is area-only: each receiver gets the integer slot 0 and float slot
            // 1.
            case "BeHeadOnTolerance":
                //Boss有容忍度的被头
                //参数：杀死方式（ID）容忍度名称
                if (info.EventParams.Count < 2)
                {
                    Debug.Log("Invaild BeHeadOnTolerance Params");
                    break;
                }
                var bhot_ID = info.GetEventParams<int>(0);
                var bhot_Tolerance = info.GetEventParams<float>(1);
                if (!info.BaseOnArea)
                {
                    break;
                }
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    BeHeadOnTolerance(ActChar, ReceiveChar[i], bhot_ID, bhot_Tolerance);
                }
                break;
            case "BeHeadOnToleranceAndLife":
                //Boss有容忍度的被头 容忍度再获得大技能后重储存
                //参数：杀死方式（ID）容忍度名称
                if (info.EventParams.Count < 2)
                {
                    Debug.Log("Invaild BeHeadOnTolerance Params");
                    break;
                }
                var _bhotal_ID = info.GetEventParams<int>(0);
                var _bhotal_BossID = info.GetEventParams<float>(1);
                if (!info.BaseOnArea)
                {
                    break;
                }
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    // The call takes the float slot 1 before the integer slot 0.
                    BeHeadOnToleranceAndLife(ActChar, ReceiveChar[i], _bhotal_BossID, _bhotal_ID);
                }
                break;

            case "ExchangeHPAndMP":
                //互换血和蓝
                CharInstanceModel actorInstanceModel = ActChar.GetComponent<CharInstanceModel>();
                if (actorInstanceModel != null)
                {
                    double tempMPNow = actorInstanceModel.RoleStatus.CurMP;
                    // HP is cast to float before dividing so the fraction is not truncated to 0.
                    float hpPercent = (float)actorInstanceModel.RoleStatus.CurHP / actorInstanceModel.RoleStatus.FightAttribute.LifeLimit;
                    float mpPercent = (float)actorInstanceModel.RoleStatus.CurMP / actorInstanceModel.RoleStatus.FightAttribute.EnergyLimit;
                    // MP below 10% counts as 10%, so HP never drops below a tenth of LifeLimit.
                    // Example: LifeLimit 1000, HP 400, EnergyLimit 200, MP 10 give hpPercent 0.4,
                    // mpPercent 0.05 raised to 0.1, new HP 100, new MP 80.
                    if (mpPercent < 0.1f)
                        mpPercent = 0.1f;
                    actorInstanceModel.RoleStatus.CurHP = (int)(actorInstanceModel.RoleStatus.FightAttribute.LifeLimit * mpPercent);
                    actorInstanceModel.RoleStatus.CurMP = actorInstanceModel.RoleStatus.FightAttribute.EnergyLimit * hpPercent;
                    // The MP change is reported to Status as consumption; in the example it is
                    // (int)(10 − 80) = −70, a gain.
                    int consumeMP = (int)(tempMPNow - actorInstanceModel.RoleStatus.CurMP);
                    Status.TriggerMoreEnergyConsume(actorInstanceModel.gameObject, consumeMP, false, consumeMP);
                }
                break;
            case "ClearDebufferStatus":
                //清除DEBUFFER状态
                if (info.GetEventParams<bool>(0))
                {
                    //清除所有debuffer
                    Status.ClearAllDebuffer(ActChar);
                    break;
                }
                // When slot 0 is false, slot 1 lists StatusFuncType names split by '|'; for each
                // name, every matching status on ActChar is cleared by its model ID.
                var statusTypesText = info.GetEventParams<string>(1);
                if (string.IsNullOrEmpty(statusTypesText))
                {
                    break;
                }
                var statusTypeNames = statusTypesText.Split('|');
                for (int i = 0; i < statusTypeNames.Length; i++)
                {
                    // Enum.Parse throws on a name that is not a StatusFuncType member.
                    StatusFuncType type = (StatusFuncType)Enum.Parse(typeof(StatusFuncType), statusTypeNames[i]);
                    var debuffers = Status.GetCharStatusInfo(type, ActChar);
                    foreach (var statusInfo in debuffers)
                    {
                        Status.ClearCurrentStatus(statusInfo.MoldeID, ActChar);
                    }
                }
                break;
            case "PauseMissleMove":
                //停止移动
                float pauseTime = info.GetEventParams<float>(0);
                GameObjectBase missileBase = ActChar.GetComponent<GameObjectBase>();
                if (missileBase == null)
                {
                    break;
                }
                EGameObject missileInfo = missileBase.GetMissleInfo();
                // Pausing applies only to a GameObjectBase whose missile info is a boomerang or
                // moves with MoveWay.Follow.
                if (missileInfo == null || (!missileInfo.IsBoomerang && missileBase.GetMissleInfo().MoveWay != MoveWay.Follow))
                {
                    break;
                }
                // Slot 0 becomes PauseMoveTime, replacing any earlier value.
                missileBase.PauseMoveTime = pauseTime;
                break;
            case "Occoecatio":
                break;
            case "Flicker":
                break;
            case "AddStatusBaseOnHP":
                //HP判断添加BUFF
                //debuff#0-50#1|500#10-90#3
                string hpStatusRules = info.GetEventParams<string>(0);

                if (string.IsNullOrEmpty(hpStatusRules))
                {
                    break;
                }
                // Rules are '|'-separated, each "low-high#statusID", compared with the HP fraction
                // CurHP / LifeLimit. "0-0.5#101|0.5-1#102" with HP 300 of 1000 gives 0.3, matching
                // the first rule and adding 101. The first match ends the search, so exactly 0.5
                // takes 101.
                string[] hpRuleList = (hpStatusRules.Split('|'));
                if (info.BaseOnArea)
                {
                    for (int i = 0; i < ReceiveChar.Count; i++)
                    {
                        CharInstanceModel receiverModel = ReceiveChar[i].GetComponent<CharInstanceModel>();
                        if (receiverModel != null)
                        {
                            // In area mode each receiver's own fraction is tested, but the
                            // matching status is added to ActChar as both source and target, once
                            // per matching receiver.
                            float tmpRecHpPer = (float)receiverModel.RoleStatus.CurHP / (float)receiverModel.RoleStatus.FightAttribute.LifeLimit;
                            for (int j = 0; j < hpRuleList.Length; j++)
                            {
                                string hpRule = hpRuleList[j];

                                // A rule lacking '#' or '-' is logged and skipped while the search
                                // goes on.
                                if ((hpRule.Contains("#")) && (hpRule.Contains("-")))
                                {
                                    string[] ruleParts = hpRule.Split('#');
                                    string[] tmpHpString = ruleParts[0].Split('-');
                                    string tmpAddBuffer = ruleParts[1];
                                    if ((Utility.ToFloat(tmpHpString[0]) <= tmpRecHpPer) && (Utility.ToFloat(tmpHpString[1]) >= tmpRecHpPer))
                                    {
                                        Status.AddStatusToChar(ActChar, ActChar, Utility.ToInt(tmpAddBuffer), info.SkillID);
                                        break;
                                    }
                                }
                                else
                                {
                                    Debug.Log("AddStatusBaseOnHP 格式书写错误！");
                                }
                            }
                        }
                    }
                }
                else
                {
                    CharInstanceModel actorModel = ActChar.GetComponent<CharInstanceModel>();
                    if (actorModel != null)
                    {
                        float tmpActHpPer = (float)actorModel.RoleStatus.CurHP / (float)actorModel.RoleStatus.FightAttribute.LifeLimit;
                        for (int j = 0; j < hpRuleList.Length; j++)
                        {
                            string hpRule = hpRuleList[j];
                            if ((hpRule.Contains("#")) && (hpRule.Contains("-")))
                            {
                                string[] ruleParts = hpRule.Split('#');
                                string[] tmpHpString = ruleParts[0].Split('-');
                                string tmpAddBuffer = ruleParts[1];
                                if ((Utility.ToFloat(tmpHpString[0]) <= tmpActHpPer) && (Utility.ToFloat(tmpHpString[1]) >= tmpActHpPer))
                                {

                                    Status.AddStatusToChar(ActChar, ActChar, Utility.ToInt(tmpAddBuffer), info.SkillID);
                                    break;
                                }
                            }
                            else
                            {
                                Debug.Log("AddStatusBaseOnHP 格式书写错误！");
                            }
                        }
                    }
                }
                break;
            case "WarpGatePlayerGo":
                LMapStatus.WarpGatePlayerGo();
                break;
            case "PlayerVisable":
                // PlayerVisable changes the current player's visibility regardless of ActChar.
                var playerVisible = info.GetEventParams<bool>(0);
                LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().Visable(playerVisible);
                break;
            case "SelfVisable":
                var tmpVisibleTag = info.GetEventParams<bool>(0);
                ActChar.GetComponent<CharCtr>().Visable(tmpVisibleTag);
                break;
            case "ExcuteOtherSkill":
                //执行其他角色的技能
                //辅助类释放
                //参数：执行的技能，触发角色名字，延时时间 ,任务目标（可选）
                var skillID = info.GetEventParams<int>(0);
                var charName = info.GetEventParams<string>(1);
                var delay = info.GetEventParams<float>(2);
                // Slots: 0 skill ID, 1 launcher name, 2 delay seconds, 3 a rate read with 1 as its
                // fallback argument.
                float other_exRate = info.GetEventParams<float>(3, 1);

                // A skill ID of 0 or less does nothing.
                if (skillID <= 0)
                {
                    break;
                }
                GameObject launcher = null;
                //不基于范围
                if (!info.BaseOnArea)
                {
                    // Without an area, an empty name means ActChar launches; otherwise
                    // GameObject.Find must locate an active object of that name or the event
                    // stops.
                    if (string.IsNullOrEmpty(charName))
                    {
                        launcher = ActChar;
                    }
                    else
                    {
                        launcher = GameObject.Find(charName);
                        if (launcher == null)
                        {
                            break;
                        }
                    }
                }
                else//基于范围
                {
                    if (string.IsNullOrEmpty(charName))
                    {
                        launcher = ActChar;
                    }
                    else
                    {
                        // In area mode the launcher is the first receiver whose name contains the
                        // text, skipping names containing "_Caster" and replisomes; with no match
                        // the event stops.
                        for (var i = 0; i < ReceiveChar.Count; i++)
                        {
                            if ((ReceiveChar[i].name).Contains("_Caster"))
                            {
                                continue;
                            }
                            if ((ReceiveChar[i]).GetComponent<ReplisomeObj>() != null)
                            {
                                continue;
                            }
                            if (ReceiveChar[i].name.Contains(charName))
                            {
                                launcher = ReceiveChar[i];
                                break;
                            }
                        }
                    }
                }
                if (!launcher)
                {
                    break;
                }
                // A positive delay runs ExcuteOtherSkill as a coroutine on behaviour, which then
                // must not be null; otherwise the skill runs at once.
                if (delay > 0)
                {
                    behaviour.StartCoroutine(ExcuteOtherSkill(launcher, skillID, delay, other_exRate));
                    break;
                }
                ExcuteOneOtherSkill(launcher, skillID, other_exRate);

                break;
            case "ExcutePowerStorageSkill":
                //根据蓄力帧数执行对应的技能
                //参数：帧数,技能|帧数,技能...，触发角色名字，延时时间
                var skillIDs = info.GetEventParams<string>(0).Split('|');
                // Slot 0 holds "frames,skillID" pairs split by '|'; other slots mean the same as
                // in ExcuteOtherSkill.
                var charNames = info.GetEventParams<string>(1);
                var delays = info.GetEventParams<float>(2);
                float powerStorage_exRate = info.GetEventParams<float>(3, 1);

                var frameSkillList = new List<IntKeyValue>();
                // Pairs without a comma are ignored.
                foreach (var frameSkillText in skillIDs)
                {
                    if (frameSkillText.IndexOf(',') == -1)
                        continue;
                    var frameSkillPair = frameSkillText.Split(',');
                    frameSkillList.Add(new IntKeyValue(Utility.ToInt(frameSkillPair[0]), Utility.ToInt(frameSkillPair[1])));
                }

                // Charged frames are Time.frameCount minus the actor's PowerStorage value.
                var chargedFrames = Time.frameCount - ActChar.GetComponent<CharCtr>().PowerStorage;
                // The pair with the largest frame threshold not above that count wins:
                // "10,1001|30,1002" with 25 frames gives 1001, with 40 gives 1002, and with 5
                // nothing fires.
                var toRelease = frameSkillList.OrderByDescending(entry => entry.Key).FirstOrDefault(entry => entry.Key <= chargedFrames);
                if (toRelease == null) break;
                var skillId = toRelease.Value;

                if (skillId <= 0)
                {
                    break;
                }
                // Launcher resolution repeats ExcuteOtherSkill's rules.
                GameObject skillLauncher = null;
                //不基于范围
                if (!info.BaseOnArea)
                {
                    if (string.IsNullOrEmpty(charNames))
                    {
                        skillLauncher = ActChar;
                    }
                    else
                    {
                        skillLauncher = GameObject.Find(charNames);
                        if (skillLauncher == null)
                        {
                            break;
                        }
                    }
                }
                else//基于范围
                {
                    if (string.IsNullOrEmpty(charNames))
                    {
                        skillLauncher = ActChar;
                    }
                    else
                    {
                        for (var i = 0; i < ReceiveChar.Count; i++)
                        {
                            if ((ReceiveChar[i].name).Contains("_Caster"))
                            {
                                continue;
                            }
                            if ((ReceiveChar[i]).GetComponent<ReplisomeObj>() != null)
                            {
                                continue;
                            }
                            if (ReceiveChar[i].name.Contains(charNames))
                            {
                                skillLauncher = ReceiveChar[i];
                                break;
                            }
                        }
                    }
                }
                if (!skillLauncher)
                {
                    break;
                }
                // A positive delay schedules the cast as a coroutine on behaviour, as in
                // ExcuteOtherSkill.
                if (delays > 0)
                {
                    behaviour.StartCoroutine(ExcuteOtherSkill(skillLauncher, skillId, delays, powerStorage_exRate));
                    break;
                }
                ExcuteOneOtherSkill(skillLauncher, skillId, powerStorage_exRate);

                break;
            // Non-area removes ActChar's effects; area removes them from each receiver with
            // CharCtr.
            case "RemoveSelfAllEffect":
                //移除角色身上所有客户端特效
                if (!info.BaseOnArea)
                {
                    ActChar.GetComponent<CharCtr>().RemoveAllEffect();
                    break;
                }
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    CharCtr receiverCtr = ReceiveChar[i].GetComponent<CharCtr>();
                    if (receiverCtr == null)
                    {
                        continue;
                    }
                    receiverCtr.RemoveAllEffect();
                }
                break;
            // Slot 0 is an effect type number passed to RemoveEffectByType.
            case "RemoveSelfEffectByType":
                //根据特效类型移除角色身上的客户端特效
                var effectType = info.GetEventParams<int>(0);
                if (!info.BaseOnArea)
                {
                    ActChar.GetComponent<CharCtr>().RemoveEffectByType(effectType);
                    break;
                }
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    CharCtr receiverCtr = ReceiveChar[i].GetComponent<CharCtr>();
                    if (receiverCtr == null)
                    {
                        continue;
                    }
                    receiverCtr.RemoveEffectByType(effectType);
                }
                break;
            // ExcuteCharSkill uses ExcuteOtherSkill's slot layout.
            case "ExcuteCharSkill":
                var charSkillId = info.GetEventParams<int>(0);
                var roleName = info.GetEventParams<string>(1);
                var charSkillDelay = info.GetEventParams<float>(2);
                var charSkill_exRate = info.GetEventParams<float>(3, 1f);

                // Slot 1 is a role name matched exactly against CharCtr.m_RoleName, and every
                // match casts, not just the first.
                if (charSkillId <= 0)
                {
                    break;
                }
                var guys = new List<GameObject>();
                //不基于范围
                if (!info.BaseOnArea)
                {
                    // Without an area, every layer-8 object in the current gate's allObjList with
                    // that role name is collected.
                    foreach (var gateObj in LMapStatus.GetCurrentGateController().allObjList.Values)
                    {
                        if (gateObj.layer != 8) continue;
                        var guyCtr = gateObj.GetComponent<CharCtr>();
                        if (guyCtr == null) continue;
                        if (guyCtr.m_RoleName != roleName) continue;
                        guys.Add(gateObj);
                    }
                }
                else//基于范围
                {
                    //检索场景元素来计算
                    for (var i = 0; i < ReceiveChar.Count; i++)
                    {
                        // In area mode receivers named with "_Caster", replisomes and objects
                        // without CharCtr are skipped.
                        if ((ReceiveChar[i].name).Contains("_Caster"))
                        {
                            continue;
                        }
                        if ((ReceiveChar[i]).GetComponent<ReplisomeObj>() != null)
                        {
                            continue;
                        }
                        var guyCtr = ReceiveChar[i].GetComponent<CharCtr>();
                        if (guyCtr == null)
                        {
                            continue;
                        }
                        if (guyCtr.m_RoleName != roleName)
                        {
                            continue;
                        }
                        guys.Add(ReceiveChar[i]);
                    }
                }
                if (guys.Count == 0)
                {
                    break;
                }
                // With a delay, LazyExcuteAllCharSkill runs as a coroutine on behaviour.
                if (charSkillDelay > 0)
                {
                    behaviour.StartCoroutine(LazyExcuteAllCharSkill(guys, charSkillId, charSkillDelay, charSkill_exRate));
                    break;
                }
                ExcuteAllCharSkill(guys, charSkillId, charSkill_exRate);
                break;
            case "CheckMoveAddBuffer":
                //检查移动的迷雾惩罚
                Status.CheckMoveAddStatus(ActChar);
                break;
            // Slot 0 is a mass and slot 1 an integer time, both passed to ChangeMass.
            case "ChangeCharMass":
                float _chcMass = info.GetEventParams<float>(0);
                int _chcTime = info.GetEventParams<int>(1);
                ActChar.GetComponent<CharCtr>().ChangeMass(_chcMass, _chcTime);
                break;
            case "TurnOffRobotBall":
                //停止机械师子弹
                string _robEffect = info.GetEventParams<string>(0);
                // Turning off works on the current player's ball, not on ActChar.
                GameObject _player = LPlayerStatus.GetCurrentPlayer();
                GameObject _robBall = _player.GetComponent<PlayerController>().GetRobotBall();
                if (_robBall != null)
                {
                    // The effect position is read before the ball is deactivated, so the optional
                    // effect plays where the ball stood.
                    Vector3 effectPos = new Vector3(0f, 0f, 0f) + _robBall.transform.position;
                    _player.GetComponent<PlayerController>().ActiveRobotBall(false);
                    if (!string.IsNullOrEmpty(_robEffect))
                    {
                        Effect.PlayEffectByWorldPos(_robEffect, effectPos, ActChar, true, true, info.SkillID);
                    }
                }
                break;
            case "TurnOnRobotBall":
                //恢复机械师子弹
                string _oRobEffect = info.GetEventParams<string>(0);
                GameObject _t_player = LPlayerStatus.GetCurrentPlayer();
                _t_player.GetComponent<PlayerController>().ActiveRobotBall(true);
                GameObject _t_robBall = _t_player.GetComponent<PlayerController>().GetRobotBall();
                if (_t_robBall != null)
                {
                    // Turning on re-enables the ball first, then places it at the player's
                    // position plus (-0.5, 2, 0).
                    _t_robBall.transform.position = new Vector3(_t_player.transform.position.x - 0.5f, _t_player.transform.position.y + 2f, _t_player.transform.position.z);

                    if (!string.IsNullOrEmpty(_oRobEffect))
                    {
                        Effect.PlayEffectByWorldPos(_oRobEffect, _t_robBall.transform.position, ActChar, true, true, info.SkillID);
                    }
                }
                break;
            case "ObstacleBaseOnSide":
                if (info.EventParams.Count < 4)
                {
                    Debug.Log("Invaild ObstacleBaseOnSide Params");
                    break;
                }
                // ObstacleBaseOnSide slots: 0 time, 1 name, 2 continue type, 3 border flag;
                // optional 4 revise flag, 5 effect, 6 a second effect text, 7 ban time, 8 revise
                // distance, 9 animation name.
                var _obsTime = info.GetEventParams<float>(0);
                string _obsName = info.GetEventParams<string>(1);
                bool _obsContinueType = info.GetEventParams<bool>(2);
                bool _isBorder = info.GetEventParams<bool>(3);
                bool _isRevise = false;
                if (info.EventParams.Count > 4 && !string.IsNullOrEmpty(info.GetEventParams<string>(4)))
                {
                    _isRevise = info.GetEventParams<bool>(4);
                }
                string _obsEffect = "";
                if (info.EventParams.Count > 5 && !string.IsNullOrEmpty(info.GetEventParams<string>(5)))
                {
                    _obsEffect = info.GetEventParams<string>(5);
                }
                string _obsEfects = "";
                if (info.EventParams.Count > 6 && !string.IsNullOrEmpty(info.GetEventParams<string>(6)))
                {
                    _obsEfects = info.GetEventParams<string>(6);
                }
                float _bebanTime = 0;
                if (info.EventParams.Count > 7 && !string.IsNullOrEmpty(info.GetEventParams<string>(7)))
                {
                    _bebanTime = info.GetEventParams<float>(7);
                }
                float _obsRevDis = 0;
                if (info.EventParams.Count > 8 && !string.IsNullOrEmpty(info.GetEventParams<string>(8)))
                {
                    _obsRevDis = info.GetEventParams<float>(8);
                }
                string _obsAniName = "";
                if (info.EventParams.Count > 9 && !string.IsNullOrEmpty(info.GetEventParams<string>(9)))
                {
                    _obsAniName = info.GetEventParams<string>(9);
                }
                string _reStatusStr = "";
                // Slot 10 is status text read whenever present, even if empty.
                if (info.EventParams.Count > 10)
                {
                    _reStatusStr = info.GetEventParams<string>(10);
                }
                if (ActChar == null)
                {
                    ObstacleBaseOnSide(behaviour.gameObject, behaviour.gameObject, _obsTime, _obsContinueType, _obsName, _isBorder, _isRevise, _obsEffect, _obsEfects,
                                            _obsAniName, _bebanTime, _obsRevDis, _reStatusStr);
                }
                else
                {
                    ObstacleBaseOnSide(ActChar, behaviour.gameObject, _obsTime, _obsContinueType, _obsName, _isBorder, _isRevise, _obsEffect, _obsEfects,
                                            _obsAniName, _bebanTime, _obsRevDis, _reStatusStr);
                }
                break;
            case "CopyAllDebufferOnArea":
                if (!info.BaseOnArea)
                {
                    break;
                }
                // The dictionary keeps, per status model ID, the highest m_AddBufferCount on any
                // receiver; the list keeps IDs in first-seen order.
                Dictionary<int, int> _copyDebufferListDic = new Dictionary<int, int>();
                List<int> _copyDebufferKyeList = new List<int>();
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    GameObject receiverObj = null;
                    // Part receivers are resolved to their owner; missing or inactive owners are
                    // skipped.
                    if (ReceiveChar[i].GetComponent<CharPartCtr>() != null)
                    {
                        receiverObj = ReceiveChar[i].GetComponent<CharPartCtr>().CharObj;
                    }
                    else
                    {
                        receiverObj = ReceiveChar[i];
                    }
                    if (receiverObj == null)
                    {
                        continue;
                    }
                    if (receiverObj.activeInHierarchy == false)
                    {
                        continue;
                    }
                    for (int j = 0; j < receiverObj.GetComponent<CharInstanceModel>().m_CharStatusResList.Count; j++)
                    {
                        CharStatusRes charStatus = receiverObj.GetComponent<CharInstanceModel>().m_CharStatusResList[j];
                        // Only statuses whose model name contains "ZT_" followed by ActChar's role
                        // name are copied.
                        if (!(charStatus.GetModel().Name).Contains("ZT_" + ActChar.GetComponent<CharCtr>().m_RoleName))
                        {
                            continue;
                        }
                        // Two receivers carrying model 7 with counts 2 and 5 give dict[7] = 5 and
                        // list [7].
                        if (!_copyDebufferListDic.ContainsKey(charStatus.MoldeID))
                        {
                            _copyDebufferListDic.Add(charStatus.MoldeID, charStatus.m_AddBufferCount);
                        }
                        else if (_copyDebufferListDic[charStatus.MoldeID] < charStatus.m_AddBufferCount)
                        {
                            _copyDebufferListDic[charStatus.MoldeID] = charStatus.m_AddBufferCount;
                        }
                        if (!_copyDebufferKyeList.Contains(charStatus.MoldeID))
                        {
                            _copyDebufferKyeList.Add(charStatus.MoldeID);
                        }
                    }
                }
                // Copying happens only when behaviour is an area detection object; its
                // CopyStatusBaseAreaCtr is added once and reused.
                if (behaviour.GetComponent<AreaDetectionCtr>() == null)
                {
                    break;
                }
                if (behaviour.gameObject.GetComponent<CopyStatusBaseAreaCtr>() == null)
                {
                    behaviour.gameObject.AddComponent<CopyStatusBaseAreaCtr>();
                }
                behaviour.gameObject.GetComponent<CopyStatusBaseAreaCtr>().CopyStatusToObj(ReceiveChar, _copyDebufferListDic, _copyDebufferKyeList, ActChar, info.SkillID);
                break;
            case "ShadowDance":
                //趁虚而入（主技能）
                if (!info.BaseOnArea)
                {
                    break;
                }
                string efecName = info.GetEventParams<string>(0);
                // Slots used: 0 '#'-separated effect names, 1 damage, 2 a value passed as
                // HPChange's percent, 4 interrupt strength, 5 status ID.
                int shadowDanceDamage = info.GetEventParams<int>(1);
                float shadowDanceHitTimeSpan = info.GetEventParams<float>(2);
                string shadowDanceHitTimeSpanSkillID = info.GetEventParams<string>(3);
                int shadowDanceInvBreakSpellTimes = info.GetEventParams<int>(4);
                int shadowDanceBuffID = info.GetEventParams<int>(5);

                List<GameObject> rushInList = new List<GameObject>();
                // Candidates are whole characters not Invincible whose roleEntity allows main-body
                // hits, or parts with a positive CurrentScale whose owner is not Invincible.
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    if (ReceiveChar[i].GetComponent<CharPartCtr>() == null)
                    {
                        if ((ReceiveChar[i].GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.Invincible) == false)
                            && (ReceiveChar[i].GetComponent<CharCtr>().roleEntity.MainBodyCanBeHit == true))
                        {
                            rushInList.Add(ReceiveChar[i]);
                        }
                    }
                    else if ((ReceiveChar[i].GetComponent<CharPartCtr>().CurrentScale > 0)
                        && (ReceiveChar[i].GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.Invincible) == false))
                    {
                        rushInList.Add(ReceiveChar[i]);
                    }
                }

                if ((ReceiveChar == null) || (rushInList.Count <= 0))
                {
                    break;
                }

                // Effect names are handed out round-robin: "A#B" with three targets gives A, B, A.
                string[] shadowDanceEffList = efecName.Split('#');
                int shadowDanceEffIndex = 0;
                for (int i = 0; i < rushInList.Count; i++)
                {
                    GameObject _tmpReceiveGameObj = rushInList[i];
                    if (_tmpReceiveGameObj == null)
                    {
                        continue;
                    }
                    efecName = shadowDanceEffList[shadowDanceEffIndex];
                    shadowDanceEffIndex++;
                    if (shadowDanceEffIndex == shadowDanceEffList.Length)
                    {
                        shadowDanceEffIndex = 0;
                    }
                    GameObject tempShadowDanceEffObj = Effect.PlayEffectByBindObj(efecName, _tmpReceiveGameObj, false, true, null, 3, info.SkillID);
                    // Random.Range(-1, 1) with ints returns -1 or 0, so the side is -1 or +1 with
                    // equal odds.
                    float effectSide = UnityEngine.Random.Range(-1, 1);
                    if (effectSide >= 0)
                    {
                        effectSide = 1;
                    }
                    else effectSide = -1;
                    // The effect is shifted 1.2 units to that side and turned 180 degrees on the
                    // +1 side.
                    float _shadowLastTime = tempShadowDanceEffObj.GetComponent<EffectCtr>().lasttime;
                    tempShadowDanceEffObj.transform.position += new Vector3(effectSide * 1.2F, 0, 0);
                    if (effectSide < 0)
                    {
                        tempShadowDanceEffObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                    }
                    else
                    {
                        tempShadowDanceEffObj.transform.localEulerAngles = new Vector3(0, 180, 0);
                    }

                    // Damage and the shadow-dance trigger happen only when damage or the percent
                    // value is positive; a caster object from GetCasterObj is moved onto the
                    // target first.
                    if ((shadowDanceDamage > 0) || (shadowDanceHitTimeSpan > 0))
                    {
                        HPChange(ActChar, _tmpReceiveGameObj, true, shadowDanceDamage, shadowDanceHitTimeSpan, info.SkillID);
                        GameObject tempShadowDanceObj = GetCasterObj(ActChar, "ShadowDance", 14);
                        tempShadowDanceObj.transform.position = _tmpReceiveGameObj.transform.position;
                        Status.TriggerShadowDanceEvent(ActChar, tempShadowDanceObj);
                    }
                    if (shadowDanceInvBreakSpellTimes > 0)
                    {
                        // A positive slot 4 interrupts with a fixed resistance ratio of 0.5 and
                        // notification on.
                        Interuption(ActChar, _tmpReceiveGameObj, shadowDanceInvBreakSpellTimes, 0.5F, true, true, false, 0, 0);
                    }
                    if (shadowDanceBuffID > 0)
                    {
                        Status.AddStatusToChar(ActChar, _tmpReceiveGameObj, shadowDanceBuffID, info.SkillID);
                    }
                    // JumpOneSkillChr is cleared after each target.
                    ActChar.GetComponent<CharCtr>().GetCharStateParams().JumpOneSkillChr = false;
                }
                break;
            case "CancelForceMove":
                ActChar.GetComponent<CharCtr>().CancelForceMove(true, true);
                break;
            case "VisiableShader":
                if (ActChar != null && ActChar.GetComponent<CharCtr>() != null &&
                    ActChar.GetComponent<CharCtr>().GetCharStateParams().m_InvisiableShaderTime > 0)
                {
                    ActChar.GetComponent<CharCtr>().GetCharStateParams().m_InvisiableShaderTime = 0F;
                    ActChar.GetComponent<CharCtr>().VisiableSkinnedMesh();
                }
                break;
            case "ClearMissile":
                //清除位移技释放的子弹
                GameObjectBase[] objectBases = GameObject.FindObjectsOfType(typeof(GameObjectBase)) as GameObjectBase[];
                if (objectBases.Length == 0 || info.BaseOnArea)
                {
                    break;
                }
                for (int i = 0; i < objectBases.Length; i++)
                {
                    if (objectBases[i].SkillCaster == null)
                    {
                        continue;
                    }
                    // A missile is removed when its SkillCaster is ActChar or shares ActChar's
                    // role name; isInterrupt is set before the destroy call.
                    if (objectBases[i].SkillCaster == ActChar || objectBases[i].SkillCaster.GetComponent<CharCtr>().roleEntity.RoleName ==
                                                                ActChar.GetComponent<CharCtr>().roleEntity.RoleName)
                    {
                        objectBases[i].isInterrupt = true;
                        Utility.Destroy(objectBases[i].gameObject);
                    }
                }
                break;
            case "AbsorbReplisome":           
                int _HPSuckFirstEffectId = info.GetEventParams<int>(0);
                string _HPSuckSecondEffFile = "";
                if (info.EventParams.Count > 1)
                {
                    _HPSuckSecondEffFile = info.GetEventParams<string>(1);
                }

                // Slot 0 is a status ID, optional slot 1 an effect name.
                List<GameObject> _HPSuckReplisomeList = ActChar.GetComponent<CharInstanceModel>().GetSpecialReplisomeList();
                for (int i = 0; i < _HPSuckReplisomeList.Count; i++)
                {
                    // Replisomes closer than 12 units end with LifeTime 0, and the status is added
                    // once per replisome absorbed.
                    if (Vector3.Distance(_HPSuckReplisomeList[i].transform.position, ActChar.transform.position) < 12)
                    {
                        _HPSuckReplisomeList[i].GetComponent<ReplisomeObj>().LifeTime = 0f;
                        //获取BUFF
                        Status.AddStatusToChar(ActChar, ActChar, _HPSuckFirstEffectId, info.SkillID);
                    }
                }
                // The effect plays once when the actor has any special replisomes, even if none
                // were close enough.
                if (_HPSuckReplisomeList.Count > 0 && !String.IsNullOrEmpty(_HPSuckSecondEffFile))
                {                 
                    Effect.PlayEffectByBindObj(_HPSuckSecondEffFile, ActChar, true, true, null, 1, info.SkillID);
                }
                break;
            case "TimeShift":
                // The position comes from CharCtr.GetVec, with z then forced to 0.
                ActChar.transform.position = ActChar.GetComponent<CharCtr>().GetVec();
                ActChar.transform.position = new Vector3(ActChar.transform.position.x , ActChar.transform.position.y, 0);
                ActChar.GetComponent<CharCtr>().GetTimeShiftStaus();
                break;
            case "MoveAroundBack":
                //角色移到身后
                if (!info.BaseOnArea || ReceiveChar.Count == 0)
                {
                    break;
                }

                // _mabFacingFactor is -1 when the target faces right and 1 when it faces left; the
                // goal x lies 1.5 behind the target.
                int _mabFacingFactor = 0;
                GameObject nearestTarget = GetNearestCharObj(ActChar, ReceiveChar);
                if (nearestTarget == null)
                {
                    break;
                }
                bool _mabIsSwap = false;
                float _mabToX = 0;
                // A part target is resolved to its owner's CharCtr.
                CharCtr _mabActCtrl = nearestTarget.GetComponent<CharCtr>();
                if (_mabActCtrl == null)
                {
                    _mabActCtrl = nearestTarget.GetComponent<CharPartCtr>().CharObj.GetComponent<CharCtr>();
                }
                // When isPlayRurnTurn() reports true, the target's facing is taken as reversed.
                bool _mabNearestFacingRight = _mabActCtrl.GetCharStateParams().IsCharForword;
                if (_mabActCtrl.isPlayRurnTurn())
                {
                    _mabNearestFacingRight = !_mabNearestFacingRight;
                }

                // Actor at x 0, target at x 5 facing right: the goal is x 3.5 on the actor's side,
                // no swap. Facing left: goal x 6.5 past the target, so _mabIsSwap is true.
                if (ActChar.transform.position.x < nearestTarget.transform.position.x)
                {
                    if (_mabNearestFacingRight)
                    {
                        _mabFacingFactor = -1;
                        _mabToX = nearestTarget.transform.position.x - 1.5f;
                    }
                    else
                    {
                        _mabFacingFactor = 1;
                        _mabIsSwap = true;
                        _mabToX = nearestTarget.transform.position.x + 1.5f;
                    }
                }
                else
                {
                    if (_mabNearestFacingRight)
                    {
                        _mabFacingFactor = -1;
                        _mabIsSwap = true;
                        _mabToX = nearestTarget.transform.position.x - 1.5f;
                    }
                    else
                    {
                        _mabFacingFactor = 1;
                        _mabToX = nearestTarget.transform.position.x + 1.5f;
                    }
                }

                RaycastHit _mabCastHit = new RaycastHit();
                _mabCastHit = default(RaycastHit);
                Ray _mabRay = new Ray();

                // 射线起点和终点，从脚部上移到碰撞盒的高度
                var _mabOrigin = ActChar.transform.position + Vector3.up * ActChar.GetComponent<BoxCollider>().size.y;
                // The target point is lifted to the target's collider height when it has a
                // BoxCollider; the ray length is the distance between the two points.
                var _mabTarget = new Vector3(_mabToX, nearestTarget.transform.position.y, nearestTarget.transform.position.z);
                if (nearestTarget.GetComponent<BoxCollider>() != null)
                {
                    _mabTarget = new Vector3(_mabToX, nearestTarget.transform.position.y, nearestTarget.transform.position.z) + Vector3.up * nearestTarget.GetComponent<BoxCollider>().size.y;
                }

                _mabRay.origin = _mabOrigin;
                _mabRay.direction = _mabTarget - _mabOrigin;
                bool _mabCastHitFlag = false;
                if (ActChar.tag == "Player")
                {
                    _mabCastHitFlag = Physics.Raycast(_mabRay, out _mabCastHit, Vector3.Distance(_mabTarget, _mabOrigin), 16785409);// 16785409 表示第0、12、24层
                }
                else
                {
                    _mabCastHitFlag = Physics.Raycast(_mabRay, out _mabCastHit, Vector3.Distance(_mabTarget, _mabOrigin), 1);//表示第0个layer                                        
                }
                // With a clear path the actor stops forced movement and velocity, jumps to the
                // goal, gains interrupt invincibility for 0.7 and takes the target's facing.
                if (!_mabCastHitFlag)//ray无碰撞物体时返回false
                {
                    ActChar.GetComponent<CharCtr>().CancelForceMove(true, true);//中断强制移动
                    ActChar.GetComponent<Rigidbody>().velocity = Vector3.zero;//表示停止
                    // Only against a whole close-range character is the target's y used; otherwise
                    // the actor keeps its height.
                    if (_mabActCtrl.roleEntity != null && _mabActCtrl.roleEntity.ActivityRange == ActivityRange.Close
                        && nearestTarget.GetComponent<CharPartCtr>() == null)
                    {
                        ActChar.transform.position = new Vector3(_mabToX, nearestTarget.transform.position.y, ActChar.transform.position.z);
                    }
                    else ActChar.transform.position = new Vector3(_mabToX, ActChar.transform.position.y, ActChar.transform.position.z);
                    ActChar.GetComponent<CharCtr>().AddInterruptInvincibleStatus(false, 0.7f);//中断的无敌状态
                    ActChar.GetComponent<CharCtr>().SetCharForword(_mabNearestFacingRight, false, false);//给出转身动作，因为表现和转动方向相关，所以要直接传递方向
                    break;
                }

                // A blocked path when the actor would not cross the target leaves the actor in
                // place.
                if (!_mabIsSwap)
                {
                    break;
                }

                // tempAllLength adds actor-to-obstacle and obstacle-to-target x distances minus
                // actor-to-target; it is 0 when the obstacle lies between them on x, and then
                // nothing happens.
                float _mabCastLength = Mathf.Abs(_mabCastHit.collider.transform.position.x - nearestTarget.transform.position.x);
                float _mabHitLength = Mathf.Abs(ActChar.transform.position.x - nearestTarget.transform.position.x);
                float tempAllLength = Mathf.Abs(ActChar.transform.position.x - _mabCastHit.collider.transform.position.x) + _mabCastLength - _mabHitLength;
                if (tempAllLength == 0)
                {
                    break;
                }
                ActChar.GetComponent<CharCtr>().CancelForceMove(true, true);//中断强制移动
                ActChar.GetComponent<Rigidbody>().velocity = Vector3.zero;//表示停止               
                // Otherwise the actor is placed 0.8 from the target: actor at 0, target at 5
                // facing left (factor 1) gives x 4.2.
                _mabToX = nearestTarget.transform.position.x - (_mabFacingFactor * 0.8F);
                // The actor turns toward the target: in the example 4.2 is left of a left-facing
                // target, so it faces right.
                if (((_mabToX > nearestTarget.transform.position.x) && _mabNearestFacingRight) || ((_mabToX < nearestTarget.transform.position.x) && !_mabNearestFacingRight))
                {
                    ActChar.GetComponent<CharCtr>().SetCharForword(!_mabNearestFacingRight, false, false);
                }
                else
                {
                    ActChar.GetComponent<CharCtr>().SetCharForword(_mabNearestFacingRight, false, false);
                }
                ActChar.transform.position = new Vector3(_mabToX, ActChar.transform.position.y, ActChar.transform.position.z);                
                ActChar.GetComponent<CharCtr>().AddInterruptInvincibleStatus(false, 0.7f);//添加无敌状态
                break;
            case "AddHP":
                //范围内目标回血
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild HPChange Params in GameObject: " + ActChar.name);
                    break;
                }
                if (!info.BaseOnArea)
                {
                    break;
                }
                // Slot 0 is the amount and slot 1 the percent; slots 4 and 5 give the random
                // range, 1 each by default.
                int addHP_num = info.GetEventParams<int>(0);
                float addHP_percent = info.GetEventParams<float>(1);
                // Slots 2 and 3 are optional; when missing, hit type is Blade and hit value is
                // Default#Default.
                string addHP_hitType = info.EventParams.Count > 2 ? info.EventParams[2].ToString() : "Blade";
                string addHP_hitValue = info.EventParams.Count > 3 ? info.EventParams[3].ToString() : "";
                if (string.IsNullOrEmpty(addHP_hitValue))
                {
                    addHP_hitValue = "Default#Default";
                }
                float addHP_randomA = 1f;
                if (info.EventParams.Count > 4)
                    addHP_randomA = info.GetEventParams<float>(4);
                float addHP_randomB = 1f;
                if (info.EventParams.Count > 5)
                    addHP_randomB = info.GetEventParams<float>(5);
                // A null entry ends the loop, entries without a model are skipped, and there is no
                // invincibility check.
                for (int i = 0; i < ReceiveChar.Count; i++)
                {
                    if (ReceiveChar[i] == null)
                    {
                        break;
                    }
                    if (CharCtr.GetCharInstanceModel(ReceiveChar[i]) == null)
                    {
                        continue;
                    }
                    // behaviour's GameObject is AddHP's last argument, so behaviour must be set.
                    AddHP(ActChar, ReceiveChar[i], i == ReceiveChar.Count - 1, addHP_num, addHP_percent, info.SkillID,
                        UnityEngine.Random.Range(addHP_randomA, addHP_randomB), addHP_hitType, addHP_hitValue, behaviour.gameObject);
                }
                break;
            case "NetherImp2":
                //按技能事件召唤角色
                string ni2_name = info.GetEventParams<string>(0);
                // Slots: 0 name, 2 max count (0 means 100), 3 count, 4 and 5 x range, optional 6
                // sound, 7 fill-up, 8 y offset, 9 count-by-name, 10 to 15 further values.
                int ni2_maxNum = info.GetEventParams<int>(2);
                if (ni2_maxNum == 0)
                {
                    ni2_maxNum = 100;
                }
                int ni2_count = info.GetEventParams<int>(3);
                float ni2_minX = info.GetEventParams<float>(4);
                float ni2_maxX = info.GetEventParams<float>(5);
                string ni2_sound = "";
                if (info.EventParams.Count > 6)
                {
                    ni2_sound = info.GetEventParams<string>(6);
                }
                bool ni2_isFillUp = false;
                if (info.EventParams.Count > 7)
                {
                    ni2_isFillUp = info.GetEventParams<bool>(7);
                }
                float ni2_offsetY = 0f;
                if (info.EventParams.Count > 8 && !string.IsNullOrEmpty(info.GetEventParams<string>(8)))
                {
                    ni2_offsetY = info.GetEventParams<float>(8);
                }
                bool ni2_isCountByName = false;
                if (info.EventParams.Count > 9 && !string.IsNullOrEmpty(info.GetEventParams<string>(9)))
                {
                    ni2_isCountByName = info.GetEventParams<bool>(9);
                }
                string ni2_param10Text = null;
                if (info.EventParams.Count > 10)
                {
                    ni2_param10Text = info.GetEventParams<string>(10);
                }
                // The level comes from the global difficulty, not from slot 1.
                int ni2_difficulty = SingletonBase<StatusManager>.Instance.GStatus.DifficultyLevel;
                int ni2_param10Value = 0;
                Utility.TryToInt(ni2_param10Text, out ni2_param10Value);
                float ni2_param11Value = 0f;
                if (info.EventParams.Count > 11)
                {
                    Utility.TryToFloat(info.GetEventParams<string>(11), out ni2_param11Value);
                }
                float ni2_param12Value = 0f;
                if (info.EventParams.Count > 12)
                {
                    Utility.TryToFloat(info.GetEventParams<string>(12), out ni2_param12Value);
                }
                float ni2_param13Value = 0f;
                if (info.EventParams.Count > 13)
                {
                    Utility.TryToFloat(info.GetEventParams<string>(13), out ni2_param13Value);
                }
                bool ni2_param14Flag = false;
                if (info.EventParams.Count > 14)
                {
                    Utility.TryToBool(info.GetEventParams<string>(14), out ni2_param14Flag);
                }
                bool ni2_param15Flag = info.GetEventParams<bool>(15, false);
                bool ni2_isSummoned = false;
                // Summons are counted under skill ID, event frame ID and name: skill 12, frame 3,
                // "Imp" gives "12_3_Imp".
                string ni2_key = string.Concat(info.SkillID, "_", info.EventFrameID, "_", ni2_name);
                if (ni2_isFillUp)
                {
                    int ni2_numByName = ActChar.GetComponent<CharCtr>().GetSummonObjNumByName(ni2_name);
                    int ni2_numByKey = ActChar.GetComponent<CharCtr>().GetSummonObjNum(ni2_key);
                    // Fill-up by key: count 3 with 1 alive spawns 2. By name: max 5 with 1 alive
                    // needs 4, capped at count 3.
                    int ni2_needNum = ni2_isCountByName ? ni2_maxNum - ni2_numByName : ni2_count - ni2_numByKey;
                    if (ni2_needNum > 0)
                    {
                        if (ni2_needNum > ni2_count)
                        {
                            ni2_needNum = ni2_count;
                        }
                        for (int i = 0; i < ni2_needNum; i++)
                        {
                            NetherImp(ActChar, ni2_key, ni2_name, ni2_difficulty, ni2_minX, ni2_maxX, ni2_offsetY, ni2_param10Value,
                                ni2_param11Value, ni2_param12Value, ni2_param13Value, ni2_param14Flag, ni2_param15Flag);
                            ni2_isSummoned = true;
                        }
                    }
                }
                else
                {
                    // Without fill-up, spawning stops once the key's total reaches the max.
                    for (int i = 0; i < ni2_count; i++)
                    {
                        if (ActChar.GetComponent<CharCtr>().GetSummonObjNum(ni2_key) >= ni2_maxNum)
                        {
                            break;
                        }
                        NetherImp(ActChar, ni2_key, ni2_name, ni2_difficulty, ni2_minX, ni2_maxX, ni2_offsetY, ni2_param10Value,
                            ni2_param11Value, ni2_param12Value, ni2_param13Value, ni2_param14Flag, ni2_param15Flag);
                        ni2_isSummoned = true;
                    }
                }
                if (!ni2_isSummoned || string.IsNullOrEmpty(ni2_sound))
                {
                    break;
                }
                Sound.PlaySoundEffect(ni2_sound, ActChar, true, "SoundClips/Motion/", 0f, 0f, 0f, 1f, true, false, 0f, -1f);
                break;
            case "PlayObstacleEffect":
                //障碍物触发特效
                if (info.EventParams.Count < 3)
                {
                    Debug.Log(string.Concat("Invaild PlayObstacleEffect Params in GameObject: ", info.SkillID, "_", info.EventFrameID));
                    break;
                }
                // Slots: 0 pool area name, 1 effect name, 2 lifetime.
                string poe_areaName = info.GetEventParams<string>(0);
                string poe_effectName = info.GetEventParams<string>(1);
                float poe_lifeTime = info.GetEventParams<float>(2);
                // The caster is ActChar, falling back to behaviour's object.
                GameObject poe_caster = ActChar == null ? behaviour.gameObject : ActChar;
                // An existing TriggerObstacleEffectCtr anywhere below the caster blocks a new one.
                if (poe_caster.GetComponentInChildren<TriggerObstacleEffectCtr>() != null)
                {
                    break;
                }
                GameObject poe_obj = SkillAreaPoolManager.Create(poe_areaName);
                // World position and local angles are read before parenting and reapplied as local
                // values, so the preset offset becomes relative to the caster.
                Vector3 poe_localPos = poe_obj.transform.position;
                Vector3 poe_localEuler = poe_obj.transform.localEulerAngles;
                poe_obj.transform.SetParent(poe_caster.transform);
                poe_obj.transform.localPosition = poe_localPos;
                poe_obj.transform.localEulerAngles = poe_localEuler;
                TriggerObstacleEffectCtr poe_trigger = poe_obj.GetComponent<TriggerObstacleEffectCtr>();
                if (poe_trigger == null)
                {
                    poe_trigger = poe_obj.AddComponent<TriggerObstacleEffectCtr>();
                }
                AreaDetectionCtr poe_area = poe_obj.GetComponent<AreaDetectionCtr>();
                if (poe_area)
                {
                    // Any AreaDetectionCtr on the pooled object is disabled.
                    poe_area.enabled = false;
                }
                poe_trigger.Caster = poe_caster;
                poe_trigger.EffectName = poe_effectName;
                poe_trigger.m_LifeTime = poe_lifeTime;
                break;
            case "NPCGravity":
                //NPC生成重力对象（带偏移）
                if (info.EventParams.Count < 5)
                {
                    Debug.Log("Invaild NPCGravity Params");
                    break;
                }
                // Like CreatGravity, but slots 5 and 6 are x and y offsets, shifting the optional
                // slots to 7 to 10.
                int npg_charModelID = info.GetEventParams<int>(0);
                int npg_charPartModelID = info.GetEventParams<int>(1);
                string npg_AddArea = info.GetEventParams<string>(2);
                float npg_M = info.GetEventParams<float>(3);
                string npg_TargetPoint = info.GetEventParams<string>(4);
                float npg_OffsetX = info.GetEventParams<float>(5);
                float npg_OffsetY = info.GetEventParams<float>(6);
                string npg_attachpoint = null;
                if (info.EventParams.Count > 7)
                {
                    npg_attachpoint = info.GetEventParams<string>(7);
                }
                string npg_ParentPoint = null;
                if (info.EventParams.Count > 8)
                {
                    npg_ParentPoint = info.GetEventParams<string>(8);
                }
                string npg_PickUpPoint = null;
                if (info.EventParams.Count > 9)
                {
                    npg_PickUpPoint = info.GetEventParams<string>(9);
                }
                string npg_StatusGroup = null;
                if (info.EventParams.Count > 10)
                {
                    npg_StatusGroup = info.GetEventParams<string>(10);
                }
                CampType npg_Camp = CampType.Player;
                GameObject npg_Obj = null;
                if (skillCaster != null)
                {
                    if (!string.IsNullOrEmpty(npg_attachpoint))
                    {
                        npg_Obj = skillCaster.transform.Find(npg_attachpoint).gameObject;
                    }
                    npg_Camp = skillCaster.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
                    CreatGravity(ActChar, skillCaster, npg_charModelID, npg_charPartModelID, npg_Camp, npg_AddArea, npg_TargetPoint, npg_M, npg_Obj,
                       npg_ParentPoint, npg_PickUpPoint, npg_StatusGroup, npg_OffsetX, npg_OffsetY, info.OtherWeaponID);
                    break;
                }
                if (ActChar != null && ActChar.GetComponent<CharInstanceModel>() != null)
                {
                    if (!string.IsNullOrEmpty(npg_attachpoint))
                    {
                        Transform npg_Tran = Utility.FindChild(ActChar.transform, npg_attachpoint);
                        if (npg_Tran != null)
                        {
                            npg_Obj = npg_Tran.gameObject;
                        }
                    }
                    npg_Camp = ActChar.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
                    CreatGravity(null, ActChar, npg_charModelID, npg_charPartModelID, npg_Camp, npg_AddArea, npg_TargetPoint, npg_M, npg_Obj,
                       npg_ParentPoint, npg_PickUpPoint, npg_StatusGroup, npg_OffsetX, npg_OffsetY, info.OtherWeaponID);
                }
                break;
            case "LifeEquality":
                /*
			 * 命生命值平等事件结合
			 * 输入参数：1.自身不包括的对象名称 2.生命均等职能特效选物体名称 3.减少生命百分比，如果为0代表没有上限
			 * 例：LifeEquality:1#GG_DmxTyh*3|GG_DmxTyh*3[GG_DmxTyh]:0.7
			 */
                //现阶段不处理Part类型的关系，如果血量均分只针对整体
                if (info.EventParams.Count < 1)
                {
                    Debug.Log("Invaild LifeEquality Params");
                    break;
                }
                var tmpLifeExceptName = info.GetEventParams<string>(0);
                string tmpLifeName = "";
                if (info.EventParams.Count > 1)
                {
                    tmpLifeName = info.GetEventParams<string>(1);
                }
                float tmpLosePer = 0;
                if (info.EventParams.Count > 2)
                {
                    tmpLosePer = info.GetEventParams<float>(2);
                }
                if (string.IsNullOrEmpty(tmpLifeExceptName))
                {
                    break;
                }
                // Candidates are active NPC- and Player-tagged objects except ActChar.
                List<GameObject> tmpLifeObjList = new List<GameObject>();
                GameObject[] tmpObjList_NPC = GameObject.FindGameObjectsWithTag("NPC");
                GameObject[] tmpObjList_PLAYER = GameObject.FindGameObjectsWithTag("Player");
                tmpLifeObjList.AddRange(tmpObjList_NPC);
                tmpLifeObjList.AddRange(tmpObjList_PLAYER);
                tmpLifeObjList.Remove(ActChar);
                if (tmpLifeObjList.Count <= 0)
                {
                    break;
                }
                // An object is a target when its name contains a '#' piece of slot 0, lacks
                // "_Caster", has HP above 0 and shares ActChar's side.
                string[] tmpNameList = tmpLifeExceptName.Split('#');
                List<GameObject> tmpTargetList = new List<GameObject>();
                for (int i = 0; i < tmpNameList.Length; i++)
                {
                    var tmpTargetName = tmpNameList[i];
                    if (string.IsNullOrEmpty(tmpTargetName))
                    {
                        continue;
                    }
                    for (int j = 0; j < tmpLifeObjList.Count; j++)
                    {
                        if (!((tmpLifeObjList[j].name).Contains("_Caster")) && tmpLifeObjList[j]
                            && tmpLifeObjList[j].name.Contains(tmpTargetName))
                        {
                            if (tmpLifeObjList[j].GetComponent<CharInstanceModel>().RoleStatus.CurHP <= 0)
                            {
                                continue;
                            }
                            if (tmpLifeObjList[j].GetComponent<CharInstanceModel>().RoleStatus.SideNum != ActChar.GetComponent<CharInstanceModel>().RoleStatus.SideNum)
                            {
                                continue;
                            }
                            tmpTargetList.Add(tmpLifeObjList[j]);
                        }
                    }
                }
                //如果存在接收对象
                if (tmpTargetList.Count > 0)
                {
                    // With targets, a LifeConnectionCtr is added and initialised once; with none,
                    // an existing one is destroyed.
                    if (ActChar.GetComponent<LifeConnectionCtr>() != null)
                    {
                        break;
                    }
                    ActChar.AddComponent<LifeConnectionCtr>();
                    ActChar.GetComponent<LifeConnectionCtr>().Init(ActChar, tmpTargetList, tmpLifeName, tmpLosePer);
                }
                else
                {
                    if (ActChar.GetComponent<LifeConnectionCtr>() == null)
                    {
                        break;
                    }
                    Utility.Destroy(ActChar.GetComponent<LifeConnectionCtr>());
                }
                break;
            case "ExcuteAINextCommand":
                ActChar.GetComponent<AIContorller>().imNPC.DoAiNextCommand();
                break;
            case "DialogTrigger":
                break;
            case "BreakObject":
                break;
            case "AreaEventTrigger":
                //按顺序触发其他事件
                if (!info.BaseOnArea)
                {
                    break;
                }
                // Slot 0 is a comma list of event IDs with a trailing comma trimmed; int.Parse
                // throws on non-numeric text.
                string aet_ids = info.GetEventParams<string>(0).TrimEnd(',');
                List<EModelEvents> aet_events = new List<EModelEvents>();
                foreach (string aet_idText in aet_ids.Split(','))
                {
                    // IDs without a model row are logged as errors and skipped.
                    EModelEvents aet_event = LBase.Get<EModelEvents>(int.Parse(aet_idText));
                    if (aet_event == null)
                    {
                        Debug.LogError(string.Format("{0} skill {1} AreaEventTrigger not find event id:{2}", ActChar.gameObject.name, info.SkillID, aet_idText));
                    }
                    else
                    {
                        aet_events.Add(aet_event);
                    }
                }
                // Events run sorted by IndexID, not list order: IDs 5,3 with IndexIDs 2 and 1 run
                // 3, then 5.
                foreach (EModelEvents aet_event in aet_events.OrderBy(modelEvent => modelEvent.IndexID))
                {
                    // Each runs with the same receivers and actor, carrying this event's area
                    // settings and weapon ID.
                    ExecuteEvent(new SkillEventAnalysisInfo(info.SkillID, aet_event) { AreaParams = info.AreaParams, BaseOnArea = info.BaseOnArea, OtherWeaponID = info.OtherWeaponID },
                        ReceiveChar, ActChar, behaviour, skillCaster, collider);
                }
                break;
            case "MoveToTargetPosition":
                //移动到目标对象的相对位置
                string mtp_referName = info.GetEventParams<string>(0);
                // Slots: 0 reference name, 1 vector3 offset, 2 move time, 3 second SetForceMove
                // value, 4 stop flag.
                Vector3 mtp_offset = (Vector3)OneParamet.GetParametValue(info.GetEventParams<string>(1), "vector3", Vector3.zero);
                float mtp_forceMoveTime = 0f;
                Utility.TryToFloat(info.GetEventParams<string>(2), out mtp_forceMoveTime);
                float mtp_lastTime = 0f;
                Utility.TryToFloat(info.GetEventParams<string>(3), out mtp_lastTime);
                bool mtp_stopMove = false;
                Utility.TryToBool(info.GetEventParams<string>(4), out mtp_stopMove);
                if (string.IsNullOrEmpty(mtp_referName))
                {
                    break;
                }
                GameObject mtp_refer = GameObject.Find(mtp_referName);
                if (mtp_refer == null)
                {
                    Debug.Log("没找到TargetPosition的相对目标对象" + mtp_referName);
                    break;
                }
                Vector3 mtp_targetPos = Vector3.zero;
                if (mtp_refer.GetComponent<CharCtr>() != null)
                {
                    float mtp_posX = 0f;
                    // Against a character the offset x follows ActChar's facing: reference at 10,
                    // offset 2, facing forward gives 8, otherwise 12.
                    if (ActChar.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
                    {
                        mtp_posX = mtp_refer.transform.position.x - mtp_offset.x;
                    }
                    else
                    {
                        mtp_posX = mtp_refer.transform.position.x + mtp_offset.x;
                    }
                    mtp_targetPos = new Vector3(mtp_posX, ActChar.transform.position.y, ActChar.transform.position.z);
                }
                else
                {
                    mtp_targetPos = mtp_refer.transform.position + mtp_offset;
                }
                // ActChar faces the target, is barred from turning for the move time, and moves by
                // the absolute x gap.
                Vector3 mtp_moveDir = mtp_targetPos - ActChar.transform.position;
                if (mtp_moveDir.x < 0f)
                {
                    ActChar.GetComponent<CharCtr>().SetCharForword(false, true, true, true);
                }
                else if (mtp_moveDir.x > 0f)
                {
                    ActChar.GetComponent<CharCtr>().SetCharForword(true, true, true, true);
                }
                ActChar.GetComponent<CharCtr>().GetCharStateParams().m_ForbidChangeForwardTime = mtp_forceMoveTime;
                ActChar.GetComponent<CharCtr>().SetForceMove(Mathf.Abs(mtp_moveDir.x), mtp_lastTime, mtp_forceMoveTime, mtp_stopMove, CharForceMoveType.X, true, false);
                // A non-zero y gap adds a separate vertical move.
                if (mtp_moveDir.y != 0f)
                {
                    ActChar.GetComponent<CharCtr>().SetForceMove(mtp_moveDir.y, 0f, mtp_forceMoveTime, mtp_stopMove, CharForceMoveType.Y, true, false);
                }
                break;
            case "ChangeMass":
                //把碰撞销毁区域转换成带重力的父物体
                float cms_mass = info.GetEventParams<float>(0);
                // The first CollisionDestroyTrigger under ActChar is cloned to become a physics
                // parent of ActChar.
                CollisionDestroyTrigger cms_trigger = ActChar.GetComponentInChildren<CollisionDestroyTrigger>();
                if (cms_trigger == null)
                {
                    break;
                }
                // The clone takes ActChar's name without "(Clone)" plus "_Gravity", its position
                // and unit scale.
                GameObject cms_gravityObj = UnityEngine.Object.Instantiate<GameObject>(cms_trigger.gameObject);
                cms_gravityObj.name = ActChar.name.Replace("(Clone)", "") + "_Gravity";
                cms_gravityObj.transform.position = ActChar.transform.position;
                cms_gravityObj.transform.localScale = Vector3.one;
                ActChar.transform.parent = cms_gravityObj.transform;
                // The clone loses the trigger, gets a solid collider and a slot-0-mass Rigidbody
                // with gravity, on layer 22.
                Utility.Destroy(cms_gravityObj.GetComponent<CollisionDestroyTrigger>());
                cms_gravityObj.GetComponent<Collider>().isTrigger = false;
                cms_gravityObj.GetComponent<Rigidbody>().mass = cms_mass;
                cms_gravityObj.GetComponent<Rigidbody>().useGravity = true;
                cms_gravityObj.GetComponent<Rigidbody>().isKinematic = false;
                cms_gravityObj.layer = 22;
                if (cms_gravityObj.GetComponent<BoxCollider>() != null)
                {
                    // A BoxCollider takes the trigger's scale, centred half its height up: scale y
                    // 2 gives center y 1.
                    cms_gravityObj.GetComponent<BoxCollider>().size = cms_trigger.transform.localScale;
                    cms_gravityObj.GetComponent<BoxCollider>().center = new Vector3(0f, cms_trigger.transform.localScale.y / 2f, 0f);
                }
                // The original trigger is re-centred and loses its Rigidbody.
                cms_trigger.transform.localPosition = Vector3.zero;
                if (cms_trigger.GetComponent<Rigidbody>() != null)
                {
                    Utility.Destroy(cms_trigger.GetComponent<Rigidbody>());
                }
                break;
            case "ChangEffectToStay":
                string stayEffectName = info.GetEventParams<string>(0);
                if (ActChar && ActChar.GetComponent<CharCtr>() != null)
                {
                    ActChar.GetComponent<CharCtr>().RemoveEffectToStay(stayEffectName);
                }
                break;
            case "ControllCutoff":
                // CutoffCtr is added only once, and only to objects with CharCtr.
                if (ActChar && ActChar.GetComponent<CharCtr>() != null && ActChar.GetComponent<CutoffCtr>() == null)
                {
                    ActChar.AddComponent<CutoffCtr>();
                }
                break;
            case "ChangeCharPartScale":
                //修改指定身体部位的伤害比例
                string ccps_partNames = info.GetEventParams<string>(0);
                float ccps_lastTime = info.GetEventParams<float>(1);
                float ccps_scale = info.GetEventParams<float>(2);
                // Slot 0 holds '#'-separated part names, 1 a time, 2 a scale above 0; !(scale > 0)
                // also rejects NaN.
                if (!ActChar || ActChar.GetComponent<CharCtr>() == null || string.IsNullOrEmpty(ccps_partNames) || !(ccps_scale > 0f))
                {
                    break;
                }
                // Each child CharPartCtr whose entity name is listed gets the new scale.
                string[] ccps_partNameList = ccps_partNames.Split('#');
                foreach (CharPartCtr ccps_part in ActChar.GetComponentsInChildren<CharPartCtr>())
                {
                    if (ccps_partNameList.Contains(ccps_part.CharPartEntity.Name))
                    {
                        ccps_part.ChangePartDamageScale(ccps_scale, ccps_lastTime);
                    }
                }
                break;
            case "SetMissileForward":
                //子弹朝向调整
                if (ActChar.GetComponent<GameObjectBase>() == null)
                {
                    break;
                }
                // With slot 0 true, StartForward flips and slot 1 is ignored; otherwise slot 1
                // sets it.
                bool smf_isReverse = info.GetEventParams<bool>(0);
                bool smf_forward = info.GetEventParams<bool>(1);
                if (smf_isReverse)
                {
                    ActChar.GetComponent<GameObjectBase>().StartForward = !ActChar.GetComponent<GameObjectBase>().StartForward;
                }
                else
                {
                    ActChar.GetComponent<GameObjectBase>().StartForward = smf_forward;
                }
                // Yaw becomes 0 when forward and 180 otherwise.
                if (ActChar.GetComponent<GameObjectBase>().StartForward)
                {
                    ActChar.transform.eulerAngles = new Vector3(ActChar.transform.eulerAngles.x, 0f, ActChar.transform.eulerAngles.z);
                    break;
                }
                ActChar.transform.eulerAngles = new Vector3(ActChar.transform.eulerAngles.x, 180f, ActChar.transform.eulerAngles.z);
                break;
            case "CameraNotPlayerYSpeed":
                float ignoreYSpeedTime = info.GetEventParams<float>(0);
                LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().SetIgnorePlayerYSpeedLastTime(ignoreYSpeedTime);
                break;
            case "CreateCharPart":
                //动态创建身体部位
                string ccp_name = info.GetEventParams<string>(0);
                // Slots 0 to 12 fill an ECharPart in order: name, damage scale, max life, bone,
                // part box, material, be-hit effect, no-landing flag, two skill ID texts,
                // lifetime, block-enemy, hit-destroy.
                float ccp_damageScale = info.GetEventParams<float>(1);
                float ccp_maxLife = info.GetEventParams<float>(2);
                string ccp_boneNode = info.GetEventParams<string>(3);
                string ccp_partBox = info.GetEventParams<string>(4);
                string ccp_materialType = info.GetEventParams<string>(5);
                string ccp_behitEffect = info.GetEventParams<string>(6);
                bool ccp_isNotTriggerLanding = info.GetEventParams<bool>(7);
                string ccp_hitSelfSkillID = info.GetEventParams<string>(8);
                string ccp_hitTargetSkillID = info.GetEventParams<string>(9);
                float ccp_lifeTime = info.GetEventParams<float>(10);
                bool ccp_blockEnemy = info.GetEventParams<bool>(11);
                bool ccp_hitDestroy = info.GetEventParams<bool>(12);
                ECharPart ccp_entity = new ECharPart()
                {
                    Name = ccp_name,
                    DamageScale = ccp_damageScale,
                    MaxLife = ccp_maxLife,
                    BoneNode = ccp_boneNode,
                    PartBox = ccp_partBox,
                    MaterialType = ccp_materialType,
                    BehitEffect = ccp_behitEffect,
                    IsNotTriggerLanding = ccp_isNotTriggerLanding,
                    HitSelfSkillID = ccp_hitSelfSkillID,
                    HitTargetSkillID = ccp_hitTargetSkillID,
                    LifeTime = ccp_lifeTime,
                    BlockEnemy = ccp_blockEnemy,
                    HitDestroy = ccp_hitDestroy
                };
                Transform ccp_bone = null;
                // An empty bone name uses ActChar's root; a missing named bone cancels the event.
                if (!string.IsNullOrEmpty(ccp_boneNode))
                {
                    ccp_bone = Utility.FindChild(ActChar.transform, ccp_boneNode);
                    if (ccp_bone == null)
                    {
                        Debug.Log("对象" + ActChar.name + " 找不到身体部位骨骼节点" + ccp_boneNode);
                        break;
                    }
                }
                else
                {
                    ccp_bone = ActChar.transform;
                }
                GameObject ccp_partObj = UnityEngine.Object.Instantiate<GameObject>(SkillAreaPoolManager.GetTemplate(ccp_partBox));
                // SetParent with false keeps the template's local values under the bone.
                ccp_partObj.transform.SetParent(ccp_bone, false);
                ccp_partObj.name = ccp_name;
                ccp_partObj.SetActive(true);
                // DestroyImmediate removes template CharPartCtr components at once, so the only
                // one left is the new one.
                foreach (CharPartCtr ccp_oldPart in ccp_partObj.GetComponentsInChildren<CharPartCtr>())
                {
                    UnityEngine.Object.DestroyImmediate(ccp_oldPart);
                }
                CharPartCtr ccp_partCtr = ccp_partObj.AddComponent<CharPartCtr>();
                ccp_partCtr.CharObj = ActChar.gameObject;
                ccp_partCtr.Init(ccp_entity);
                break;
            case "DestroyObject":
                string destroyName = info.GetEventParams<string>(0);
                // GameObject.Find returns only active objects; a missing one is logged as a
                // warning.
                GameObject destroyObj = GameObject.Find(destroyName);
                if (destroyObj == null)
                {
                    Debug.LogWarning("DestroyObject not find obj:" + destroyName);
                    break;
                }
                Utility.Destroy(destroyObj);
                break;
            case "BeginStory":
                int storyID = info.GetEventParams<int>(0);
                float storyDelay = info.GetEventParams<float>(1);
                // The story ID is stored; delay 0 begins at once, otherwise BeginStory runs by
                // name through Invoke.
                SharedBattleCtr.GetSharedBattleCtr().BeginStoryID = storyID;
                if (storyDelay == 0f)
                {
                    SharedBattleCtr.GetSharedBattleCtr().BeginStory();
                    break;
                }
                SharedBattleCtr.GetSharedBattleCtr().Invoke("BeginStory", storyDelay);
                break;
            case "BossBattleEnd":
                int bossBattleParam = info.GetEventParams<int>(0);
                // Slot 1 must be a LicenseType member name, since Enum.Parse throws otherwise.
                LicenseType bossLicenseType = (LicenseType)Enum.Parse(typeof(LicenseType), info.GetEventParams<string>(1));
                LMapStatus.GetCurrentGateController().BossBattleEnd(bossLicenseType, bossBattleParam);
                break;
            case "SetSkillCast":
                info.GetEventParams<string>(0);
                break;
        }
    }
}
