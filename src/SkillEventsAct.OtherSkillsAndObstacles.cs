/*
 * Carries out side effects of skill events. It can re-cast a skill on one character or on a list
 * of characters, either at once or after a delay, behind a single probability roll. It also picks
 * the nearest hittable target, summons nether creatures onto the caster's side, and finds where a
 * launcher's attack meets a target using raycasts. Other methods run execute-style kills based on
 * HP and Tolerance, and build obstacle colliders from boss parts or SkillArea prefabs. Every
 * method is static and works on GameObjects through their components. Ongoing behaviour is handed
 * to attached components such as NetherCharStateCtr, LifeTimeCtr, PlayerStopCtr, SkillObstacleCtr
 * and ObstacleBaseOnSideCtr.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 释放技能时技能附带事件
/// </summary>
public partial class SkillEventsAct
{
    /// <summary>
    /// 其他技能行动协程
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="skillID">Skill I.</param>
    /// <param name="lazyTime">Lazy time.</param>
    static IEnumerator ExcuteOtherSkill(GameObject obj, int skillID, float lazyTime, float executionProbability)
    {
        // WaitForSeconds runs on scaled game time, and the coroutine has to be started by a
        // MonoBehaviour through StartCoroutine. The probability roll happens after the wait, not
        // when the coroutine is scheduled.
        yield return new WaitForSeconds(lazyTime);
        ExcuteOneOtherSkill(obj, skillID, executionProbability);
    }

    /// <summary>
    /// 释放一个技能
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="skillID">Skill I.</param>
    public static void ExcuteOneOtherSkill(GameObject obj, int skillID, float executionProbability)
    {
        // The integer Random.Range excludes its maximum, so the roll is 1..100. With
        // executionProbability 0.3 the threshold is 30: rolls 31..100 return early, so 30 of 100
        // outcomes cast. A value of 1 or more always casts, and 0 never does, because the lowest
        // roll is 1.
        if (UnityEngine.Random.Range(1, 101) > executionProbability * 100) return;
        // Searches the caster's own cast list for the skill, taking the first entry if the ID
        // appears more than once. The object must carry CharInstanceModel, CharSkillCtr and
        // CharCtr.
        IMRoleSkillCast skill = obj.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList.FirstOrDefault(s => s.SkillID == skillID);
        if (skill != null)
        {
            // A skill found in the cast list is broken into with that entry's CommandID and the
            // sixth flag set. The cast uses the character's current facing.
            obj.GetComponent<CharSkillCtr>().SkillBreak(skillID, obj.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, 0, false, false, true, skill.CommandID, false, false);
        }
        else
        {
            // A skill missing from the cast list is cast with command 0 and the fourth flag set
            // instead. Apart from that, the arguments match the branch above.
            obj.GetComponent<CharSkillCtr>().SkillBreak(skillID, obj.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, 0, true, false, false, 0, false, false);
        }

    }

    /// <summary>
    /// 所有角色延迟执行技能
    /// </summary>
    /// <param name="objList">Object list.</param>
    /// <param name="skillID">Skill I.</param>
    /// <param name="lazyTime">Lazy time.</param>
    static IEnumerator LazyExcuteAllCharSkill(List<GameObject> objList, int skillID, float lazyTime, float executionProbability)
    {
        yield return new WaitForSeconds(lazyTime);
        ExcuteAllCharSkill(objList, skillID, executionProbability);
    }

    /// <summary>
    /// 所有角色执行技能
    /// </summary>
    /// <param name="objList">Obj list.</param>
    /// <param name="skillID">Skill I.</param>
    static void ExcuteAllCharSkill(List<GameObject> objList, int skillID, float executionProbability)
    {
        // One roll covers the whole list, so either every character in objList casts or none does.
        // The characters are not rolled one by one.
        if (UnityEngine.Random.Range(1, 101) > executionProbability * 100) return;
        // An empty list does nothing after the roll. Each entry repeats the same lookup and the
        // same two-way SkillBreak choice as ExcuteOneOtherSkill.
        foreach (GameObject obj in objList)
        {
            IMRoleSkillCast skill = obj.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList.FirstOrDefault(s => s.SkillID == skillID);
            if (skill != null)
            {
                obj.GetComponent<CharSkillCtr>().SkillBreak(skillID, obj.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, 0, false, false, true, skill.CommandID, false, false);
            }
            else
            {
                obj.GetComponent<CharSkillCtr>().SkillBreak(skillID, obj.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, 0, true, false, false, 0, false, false);
            }
        }
    }

    /// <summary>
    /// 获取最近角色
    /// </summary>
    /// <param name="ActChar">Act char.</param>
    /// <param name="ReceiveChar">Receive char.</param>
    static GameObject GetNearestCharObj(GameObject ActChar, List<GameObject> ReceiveChar)
    {
        //取最近的距离
        GameObject NearestCharObj = null;
        // This value is never read before the first candidate is stored, because the null check
        // below handles the first candidate. The method returns null when the list is empty or
        // every entry is skipped.
        float NearestCharDis = 0;
        for (int i = 0; i < ReceiveChar.Count; i++)
        {
            // Objects with CharPartCtr count as body parts. They are skipped only when
            // CurrentScale is 0, and they bypass the invincibility and move-state checks applied
            // to whole characters.
            if (ReceiveChar[i].GetComponent<CharPartCtr>() != null)
            {
                if (ReceiveChar[i].GetComponent<CharPartCtr>().CurrentScale == 0)
                {
                    //如果龙头退出则不操作
                    continue;
                }
            }
            else
            {
                // A whole character needs CharCtr and CharInstanceModel. A character is skipped if
                // its role entity marks the main body as unhittable.
                CharCtr charCtr=ReceiveChar[i].GetComponent<CharCtr>();
                //能被攻击到的部位
                if (charCtr.roleEntity != null && !charCtr.roleEntity.MainBodyCanBeHit) continue;
                // Invincible characters and characters in any move state are also left out as
                // candidates.
                if (ReceiveChar[i].GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.Invincible) ||
                    charCtr.GetCharStateParams().MoveState.HaveMoveState()) continue;
            }
            // Distance is measured between transform positions, not collider centres.
            float dis = Vector3.Distance(ActChar.transform.position, ReceiveChar[i].transform.position);
            if (NearestCharObj == null)
            {
                NearestCharObj = ReceiveChar[i];
                NearestCharDis = dis;
            }
            else
            {
                // The comparison is strict, so the earliest candidate in the list wins a tie. For
                // example, distances 5, 3, 3 return the second object.
                if (dis < NearestCharDis)
                {
                    NearestCharObj = ReceiveChar[i];
                    NearestCharDis = dis;
                }
            }
        }
        return NearestCharObj;
    }

    /// <summary>
    /// 死灵怪
    /// </summary>
    /// <param name="ActChar">Act char.</param>
    /// <param name="key">Key.</param>
    /// <param name="roleName">Role name.</param>
    /// <param name="level">Level.</param>
    /// <param name="isPlayerAttack">是否玩家发动攻击</param>
    /// <param name="damagePer">DamagePer.</param>
    /// <param name="attackPer">AttackPer.</param>
    /// <param name="lifeTime">LifeTime.</param>
    /// <param name="isCharDeadDeadNetherImp">Is char dead dead nether imp.</param>
    static void NetherImp(GameObject ActChar, string key, string roleName, int level, float minJL, float maxJL, float offsetY, int newFightAction, float lifeTime, float attackPer, float damagePer, bool isPlayerAttack, bool isCharDeadDeadNetherImp)
    {
        // Creates the summoned role in the current gate controller with the "Born" entry. A failed
        // creation is logged and leaves the caster unchanged.
        GameObject nps = LMapStatus.CreateChar(LMapStatus.GetCurrentGateController(), roleName, null, level, "Born");
        if (nps == null)
        {
            Debug.Log("召唤角色失败！角色名：" + roleName);
            return;
        }
        // The summon shares the caster's parent, so it lives in the same part of the hierarchy.
        nps.transform.parent = ActChar.transform.parent;
        nps.name =nps.GetComponent<CharInstanceModel>().RoleStatus.Name;
        nps.SetActive(true);
        // The float Random.Range includes both ends. The offset is negated when the caster faces
        // backward, so the summon always appears in front. For example, with minJL 2, maxJL 4, a
        // roll of 3 and a backward-facing caster at x 10, the summon lands at x 7.
        float jlDis = UnityEngine.Random.Range(minJL, maxJL);
        if (!ActChar.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
        {
            jlDis = -jlDis;
        }
        // The role's ActivityRange decides the height: Air roles get the extra offsetY, and ground
        // roles keep the caster's y.
        ERole role = LObjectIndex.GetRoleByRoleName(roleName);
        //特殊处理牛头人BOSS，攻击点要远点
        if (roleName == "Monster_Minotaur_3")
        {
            // This one role name is placed at z -20, while every other summon uses z 0. The
            // Air/ground height rule is the same in both branches.
            if (role.ActivityRange == SpaceRange.Air)
            {
                nps.transform.position = new Vector3(ActChar.transform.position.x + jlDis, ActChar.transform.position.y + offsetY, -20);
            }
            else
            {
                nps.transform.position = new Vector3(ActChar.transform.position.x + jlDis, ActChar.transform.position.y, -20);
            }
        }
        else
        {
            if (role.ActivityRange == SpaceRange.Air)
            {
                nps.transform.position = new Vector3(ActChar.transform.position.x + jlDis, ActChar.transform.position.y + offsetY, 0);
            }
            else
            {
                nps.transform.position = new Vector3(ActChar.transform.position.x + jlDis, ActChar.transform.position.y, 0);
            }
        }
        // The NPC tag makes the summon visible to tag-based searches, such as the one in
        // ObstacleBaseOnSide.
        nps.tag = "NPC";
        nps.GetComponent<CharCtr>().InitPlayStandBy = false;
        AIContorller ai = nps.GetComponent<AIContorller>();
        // AI is set up only when the summon lacks AIContorller. If the role already has one,
        // newFightAction and isCharDeadDeadNetherImp are not applied and Born is not called here.
        if (ai == null)
        {
            ai = nps.AddComponent<AIContorller>();
            ai.CurrentFightActionID = newFightAction;
            ai.enabled = true;
            ai.IsCharDeadDeadNetherImp = isCharDeadDeadNetherImp;
            ai.Born();
        }
        // Applied whether or not the AI was just added, so a summon never shows the boss health
        // bar.
        ai.ShowBossBloodVolume = false;
        nps.GetComponent<CharInstanceModel>().RoleStatus.SideNum = ActChar.GetComponent<CharInstanceModel>().RoleStatus.SideNum;             //变成和释放者一样的阵营
        // Registers the summon with the caster under the given key.
        ActChar.GetComponent<CharCtr>().SummonObj(key, nps);
        nps.GetComponent<CharCtr>().IsNetherImp = true;                                 //标记为是死灵系怪物
        //如果存在生存时间、伤害、攻击的加成系数则执行加成逻辑
        if (lifeTime > 0 || attackPer > 0 || damagePer > 0 || isPlayerAttack)
        {
            // The extra component is added only when some bonus is positive or isPlayerAttack is
            // set; negative values alone do not add it. A zero lifetime becomes Int32.MaxValue, so
            // a summon with only attack or damage bonuses still gets a large lifetime value
            // instead of zero.
            if (lifeTime == 0) lifeTime = Int32.MaxValue;
            // The component is added once and then all four fields are written, so an existing
            // NetherCharStateCtr is overwritten with the new values.
            if (nps.GetComponent<NetherCharStateCtr>() == null) nps.AddComponent<NetherCharStateCtr>();
            nps.GetComponent<NetherCharStateCtr>().m_LifeTime = lifeTime;
            nps.GetComponent<NetherCharStateCtr>().m_AttackPer = attackPer;
            nps.GetComponent<NetherCharStateCtr>().m_DamagePer = damagePer;
            nps.GetComponent<NetherCharStateCtr>().IsPlayerAttack = isPlayerAttack;
        }
    }

    /// <summary>
    /// 获取碰撞点
    /// </summary>
    /// <returns>The hit point.</returns>
    /// <param name="launcher">Launcher.</param>
    /// <param name="targeter">Targeter.</param>
    /// <param name="layerMask">Layer mask.</param>
    public static Vector3 GetHitPoint(GameObject launcher, GameObject targeter, int layerMask, GameObject skillArea)
    {
        // Vector3.zero means "not found yet". A real contact at the world origin cannot be told
        // apart from this and falls through to the next strategy.
        Vector3 hitPoint = Vector3.zero;
        if (skillArea != null)
        {
            // The four points are the midpoints of the skill area's local unit square edges, in
            // world space, so they follow its position, rotation and scale. With scale (4,2,1) at
            // the origin and no rotation, p1 is (-2,0,0), p3 is (2,0,0), p2 is (0,1,0) and p4 is
            // (0,-1,0).
            Vector3 p1 = skillArea.transform.TransformPoint(new Vector3(-0.5f, 0, 0));    //x轴左边点
            Vector3 p2 = skillArea.transform.TransformPoint(new Vector3(0, 0.5f, 0));    //y轴上边的点
            Vector3 p3 = skillArea.transform.TransformPoint(new Vector3(0.5f, 0, 0));    //x轴右边点
            Vector3 p4 = skillArea.transform.TransformPoint(new Vector3(0, -0.5f, 0));     //y轴下边的点
            List<Vector3> allHitPoints = new List<Vector3>();
            // Each axis is cast in both directions because a raycast reports a collider only where
            // the ray enters it. Casting from both ends records the target's surface on both of
            // its sides.
            RaycastHit[] hit1 = Physics.RaycastAll(p1, Vector3.Normalize(p3 - p1), Vector3.Distance(p1, p3), layerMask);
            RaycastHit[] hit2 = Physics.RaycastAll(p3, Vector3.Normalize(p1 - p3), Vector3.Distance(p1, p3), layerMask);
            RaycastHit[] hit3 = Physics.RaycastAll(p2, Vector3.Normalize(p4 - p2), Vector3.Distance(p2, p4), layerMask);
            RaycastHit[] hit4 = Physics.RaycastAll(p4, Vector3.Normalize(p2 - p4), Vector3.Distance(p2, p4), layerMask);
            // Only hits on the collider whose GameObject is exactly targeter are kept; colliders
            // on the target's children do not count.
            for (int i = 0; i < hit1.Length; i++)
            {
                if (hit1[i].collider.gameObject == targeter)
                {
                    allHitPoints.Add(hit1[i].point);
                }
            }
            for (int i = 0; i < hit2.Length; i++)
            {
                if (hit2[i].collider.gameObject == targeter)
                {
                    allHitPoints.Add(hit2[i].point);
                }
            }
            for (int i = 0; i < hit3.Length; i++)
            {
                if (hit3[i].collider.gameObject == targeter)
                {
                    allHitPoints.Add(hit3[i].point);
                }
            }
            for (int i = 0; i < hit4.Length; i++)
            {
                if (hit4[i].collider.gameObject == targeter)
                {
                    allHitPoints.Add(hit4[i].point);
                }
            }
            // Among the collected contacts, the one closest to the launcher's transform is chosen.
            // The -1 start value works because distances are never negative.
            if (allHitPoints.Count > 0)
            {
                float length = -1;
                foreach (Vector3 item in allHitPoints)
                {
                    float tempLength = Vector3.Distance(launcher.transform.position, item);
                    if (length == -1)
                    {
                        length = tempLength;
                        hitPoint = item;
                    }
                    else if (tempLength < length)
                    {
                        length = tempLength;
                        hitPoint = item;
                    }
                }
            }
        }
        // This fallback applies when there is no skill area or no contact was found. The ray
        // starts at the launcher's collider middle, and its length is the distance between the two
        // collider middles. Its direction, however, comes from the transform positions.
        if (hitPoint == Vector3.zero)
        {
            Vector3 launcherMiddle = AreaDetectionCtr.GetColliderMiddle(launcher);
            Vector3 targeterMiddle = AreaDetectionCtr.GetRealColliderMiddle(launcher, targeter);
            Vector3 direct = Vector3.Normalize(targeter.transform.position - launcher.transform.position);
            RaycastHit[] hits = Physics.RaycastAll(launcherMiddle, direct, Vector3.Distance(launcherMiddle, targeterMiddle), layerMask);
            // Takes the first matching entry of the hit array and stops looking.
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject == targeter)
                {
                    hitPoint = hits[i].point;
                    break;
                }
            }
        }
        // The last fallback returns the target's collider middle as computed for this launcher, so
        // a point is always returned.
        if (hitPoint == Vector3.zero)
        {
            hitPoint = AreaDetectionCtr.GetRealColliderMiddle(launcher, targeter);
        }
        return hitPoint;
    }

    /// <summary>
    /// 物件即将被撞飞
    /// </summary>
    /// <param name="Launcher">Launcher.</param>
    /// <param name="Receiver">Receiver.</param>
    /// <param name="scale">Scale.</param>
    /// <param name="torlence">Torlence.</param>
    /// <param name="damageAdd">DamageAdd.</param>
    /// <param name="hpChange">HpChange.</param>
    /// <param name="hpScale">HpScale.</param>
    /// <param name="type">Type.</param>
    /// <param name="isLast">是否需要使用awake确保生效</param>
    public static void BeHead(GameObject Launcher, GameObject Receiver, float scale, int torlence, float damageAdd, int hpChange, float hpScale, string type, bool isLast, int skillID, List<GameObject> AllObjs)
    {
        // A receiver without CharInstanceModel is ignored. Below the HP fraction scale, damage
        // gets a bonus of (scale − hpPer) × damageAdd. For example, scale 0.5, HP 200 of 1000
        // (0.2) and damageAdd 100 give a bonus of 30. A LifeLimit of 0 makes hpPer infinite or
        // NaN, so the comparison fails and the plain branch runs.
        CharInstanceModel receiverChar = Receiver.GetComponent<CharInstanceModel>();
        if (receiverChar != null)
        {
            //当前血量百分比
            float hpPer = ((float)receiverChar.RoleStatus.CurHP) / receiverChar.RoleStatus.FightAttribute.LifeLimit;
            //判断当前值与指定值，高于则不升空
            if (hpPer < scale)
            {
                //根据差值计算一个补偿
                float append = Mathf.Abs(hpPer - scale) * damageAdd;
                //伤害计算（必须有伤害）
                HPChange(Launcher, Receiver, isLast, hpChange, hpScale, skillID, 1, type, "Default#Default",null, AllObjs, append);
                // HP is read again after the damage call, because HPChange may have changed it.
                // Knockdown plays only when the receiver survived.
                if (Receiver.GetComponent<CharInstanceModel>().RoleStatus.CurHP > 0)
                {
                    //根据条件触发状态（倒地）
                    Receiver.GetComponent<CharCtr>().PlayAnimator("Knockdown");

                }
            }
            else
            {
                // At or above the threshold, the same damage is applied with no bonus and no
                // knockdown.
                HPChange(Launcher, Receiver, isLast, hpChange, hpScale, skillID, 1, type, "Default#Default",null, AllObjs);
            }
        }
    }

    /// <summary>
    /// 低于强韧度的对象直接秒杀
    /// </summary>
    /// <param name="Launcher">Launcher.</param>
    /// <param name="Receiver">Receiver.</param>
    public static void BeHeadOnTolerance(GameObject Launcher, GameObject Receiver, int limit, float scale)
    {
        // Only receivers with CharInstanceModel are considered.
        CharInstanceModel receiverChar = Receiver.GetComponent<CharInstanceModel>();
        if (receiverChar != null)
        {
            // A limit of 0 makes the threshold relative to the receiver's own Tolerance. With
            // Tolerance 80 and scale 1.5 the threshold is 120, so the receiver qualifies. A scale
            // of 1 or less can never qualify a receiver with non-negative Tolerance, because the
            // check below is strict.
            float TolermaceLimit = limit;
            if (TolermaceLimit == 0)
            {
                TolermaceLimit = scale * receiverChar.RoleStatus.FightAttribute.Tolerance;
            }
            //判断强韧值
            if (receiverChar.RoleStatus.FightAttribute.Tolerance < TolermaceLimit && receiverChar.RoleStatus.SideNum != CampType.NonStandPoint)//满足条件
            {
                // Receivers on the NonStandPoint side are excluded by the check above. For a
                // qualifying receiver, forced movement is cancelled and the running skill ended
                // before the kill, so neither continues on the target.
                Receiver.GetComponent<CharCtr>().CancelForceMove(true, true);
                Receiver.GetComponent<CharSkillCtr>().OnSkillEnds();
                // A receiver holding the DeadTagger status is not killed directly. Instead the
                // status is triggered with a -10000000 value and handles the outcome itself.
                if (receiverChar.IsHaveCurrentStatus(StatusFuncType.DeadTagger))
                {
                    List<System.Object> statusValue = new List<System.Object>();
                    statusValue.Add(-10000000);
                    Status.TriggerStatus(StatusFuncType.DeadTagger, Receiver, Receiver, statusValue);
                }
                else
                {
                    // A receiver whose AI has HP step events loses its full LifeLimit through
                    // ChangeCurHP instead of going through CharDead.
                    AIContorller receiverAi = Receiver.GetComponent<AIContorller>();
                    if(receiverAi !=null && receiverAi.HPStepEvents!=null && receiverAi.HPStepEvents.Count > 0)
                    {
                        //如果是第一阶段的BOSS则直接减血，并且不允许秒杀
                        receiverChar.RoleStatus.ChangeCurHP(-receiverChar.RoleStatus.FightAttribute.LifeLimit);
                    }
                    else
                    {
                        // Any other receiver dies at once, with Launcher recorded as the killer
                        // and a zero vector passed to CharDead.
                        Receiver.GetComponent<CharCtr>().CharDead(Launcher, Vector3.zero);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 当防御值低于某个值同时生命百分比低于某个值时秒杀
    /// </summary>
    /// <param name="Launcher">Launcher.</param>
    /// <param name="Receiver">Receiver.</param>
    /// <param name="lifePer">Life per.</param>
    /// <param name="torlence">Torlence.</param>
    public static void BeHeadOnToleranceAndLife(GameObject Launcher, GameObject Receiver, float lifePer, int torlence)
    {
        CharInstanceModel receiverChar = Receiver.GetComponent<CharInstanceModel>();
        if (receiverChar != null)
        {
            // lifePer is capped at 1. All three conditions are strict. For example, HP 200 of 1000
            // (0.2) is below lifePer 0.3, and Tolerance 40 is below torlence 50, so the receiver
            // qualifies unless its side is NonStandPoint.
            lifePer = Mathf.Min(1, lifePer);
            if (receiverChar.RoleStatus.CurHP / (float)receiverChar.RoleStatus.FightAttribute.LifeLimit < lifePer && receiverChar.RoleStatus.FightAttribute.Tolerance < torlence && receiverChar.RoleStatus.SideNum != CampType.NonStandPoint)//满足条件
            {
                Receiver.GetComponent<CharCtr>().CancelForceMove(true, true);
                // From here the kill follows the same path as BeHeadOnTolerance: cancel movement,
                // end the skill, then DeadTagger, HP drain or CharDead.
                Receiver.GetComponent<CharSkillCtr>().OnSkillEnds();
                //死亡拦截
                if (receiverChar.IsHaveCurrentStatus(StatusFuncType.DeadTagger))
                {
                    List<System.Object> statusValue = new List<System.Object>();
                    statusValue.Add(-10000000);
                    Status.TriggerStatus(StatusFuncType.DeadTagger, Receiver, Receiver, statusValue);
                }
                else
                {
                    AIContorller receiverAi = Receiver.GetComponent<AIContorller>();
                    if (receiverAi != null && receiverAi.HPStepEvents != null && receiverAi.HPStepEvents.Count > 0)
                    {
                        //如果是第一阶段的BOSS则直接减血，并且不允许秒杀
                        receiverChar.RoleStatus.ChangeCurHP(-receiverChar.RoleStatus.FightAttribute.LifeLimit);
                    }
                    else
                    {
                        Receiver.GetComponent<CharCtr>().CharDead(Launcher, Vector3.zero);
                    }
                }
            }
        }
    }

    /// <summary>
    /// BOSS身上零件自动生成障碍
    /// </summary>
    /// <param name="Launcher">Launcher.</param>
    /// <param name="time">Time.</param>
    /// <param name="PointInfo">Point info.</param>
    public static void ObstacleOnBossPart(GameObject Launcher, float time, string PointInfo)
    {
        // Names are split on '#' and compared exactly with part GameObject names. An empty
        // PointInfo gives a single empty name.
        string[] PointInfos = PointInfo.Split(new char[] { '#' });
        // GetComponentsInChildren includes the launcher itself and, by default, skips inactive
        // objects.
        CharPartCtr[] parts = Launcher.GetComponentsInChildren<CharPartCtr>();
        if (parts.Length != 0)
        {
            //判断是否是障碍点
            for (int i = 0; i < parts.Length; i++)
            {
                if (PointInfos.Contains(parts[i].gameObject.name))
                {
                    //查找是否存在障碍
                    Transform t = parts[i].gameObject.transform.parent.transform.Find(parts[i].gameObject.name + "_Obs");
                    if (t == null)
                    {
                        //创建一个障碍
                        GameObject Obj = (GameObject)GameObject.Instantiate(parts[i].gameObject);
                        Obj.name = parts[i].gameObject.name + "_Obs";
                        Obj.transform.parent = parts[i].gameObject.transform.parent;
                        Obj.transform.position = parts[i].gameObject.transform.position;
                        Obj.transform.localRotation = parts[i].gameObject.transform.localRotation;
                        Obj.transform.localScale = parts[i].gameObject.transform.localScale;
                        Obj.GetComponent<Collider>().isTrigger = false;
                        if (Obj.GetComponent<CharPartCtr>() != null)
                        {
                            Utility.Destroy(Obj.GetComponent<CharPartCtr>());
                        }
                        if (Obj.GetComponent<PlayerStopCtr>() == null)
                        {
                            Obj.AddComponent<PlayerStopCtr>();
                        }
                        Obj.GetComponent<PlayerStopCtr>().isCharPart = true;
                        // The lifetime is written only when LifeTimeCtr is newly added. A
                        // LifeTimeCtr inherited from the part keeps its existing m_LifeTime.
                        if (Obj.GetComponent<LifeTimeCtr>() == null)
                        {
                            Obj.AddComponent<LifeTimeCtr>().m_LifeTime = time;
                        }

                    }
                    else
                    {
                        // For an existing obstacle, the lifetime is reset to time, so calling
                        // again extends its life.
                        if (t.GetComponent<LifeTimeCtr>() == null)
                        {
                            t.gameObject.AddComponent<LifeTimeCtr>().m_LifeTime = time;
                        }
                        else
                        {
                            t.GetComponent<LifeTimeCtr>().m_LifeTime = time;
                        }
                        if (t.GetComponent<PlayerStopCtr>() == null)
                        {
                            t.gameObject.AddComponent<PlayerStopCtr>();
                            // isCharPart is set only on a newly added PlayerStopCtr; an existing
                            // one is left as it is.
                            t.GetComponent<PlayerStopCtr>().isCharPart = true;
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// 创建障碍
    /// </summary>
    /// <param name="ActChar">Act char.</param>
    /// <param name="Launcher">Launcher.</param>
    /// <param name="time">Time.</param>
    /// <param name="sphere">Sphere.</param>
    /// <param name="isClearMissle">If set to <c>true</c> is clear missle.</param>
    /// <param name="name">Name.</param>
    /// <param name="isFollow">If set to <c>true</c> is follow.</param>
    public static void Obstacle(GameObject ActChar, GameObject Launcher, float time, string sphere, bool isClearMissle, string name, bool isFollow)
    {
        // Stays 0 unless isClearMissle is set.
        float clearMissleDis = 0;

        // GameObject.Find returns only active objects. When an area with this name is already
        // active, it is reused and the placement below is skipped; only Init runs again.
        GameObject SkillArea = GameObject.Find(name + "(Clone)");

        if (SkillArea == null)
        {
            SkillArea = GameObject.Instantiate(RENNETIXResource.Load("Prefabs/SkillArea/" + name)) as GameObject;
            SkillArea.name = name + "(Clone)";
            SkillArea.layer = (int)LayerID.AttackSkillPoint;
            if (isFollow)
            {
                // After parenting, the world position still equals the prefab's position. Writing
                // it to localPosition turns the prefab position into an offset from the launcher.
                SkillArea.transform.parent = Launcher.transform;
                SkillArea.transform.localPosition = SkillArea.transform.position;
            }
            else
            {
                // The prefab's x offset is mirrored by the launcher's facing, while the base
                // position is ActChar's. With ActChar at x 10 and prefab x 3, the area lands at 13
                // when facing forward and 7 otherwise.
                int direct = -1;//是否需要反向（true反向,false正向）
                if (Launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
                {
                    direct = 1;
                }
                SkillArea.transform.localPosition = new Vector3(ActChar.transform.position.x + direct * SkillArea.transform.position.x, ActChar.transform.position.y + SkillArea.transform.position.y, SkillArea.transform.position.z);
            }
        }
        GameObject SkillSphere = null;
        if (!String.IsNullOrEmpty(sphere))
        {
            // The sphere is reused by name as well. If it is neither found nor loadable, it simply
            // stays null.
            SkillSphere = GameObject.Find(sphere + "(Clone)");
            if (SkillSphere == null)
            {
                UnityEngine.Object obj = RENNETIXResource.Load("Prefabs/SkillArea/" + sphere);
                if (obj != null)
                {
                    SkillSphere = GameObject.Instantiate(obj) as GameObject;
                }
            }
        }
        if (SkillArea == null)
        {
            Debug.Log("Don't find SkillArea:" + name);
            return;
        }

        //技能范围
        if (SkillSphere != null)
        {
            // Reused and new spheres alike are renamed, placed at ActChar's x with their own y
            // offset, and given a solid collider.
            SkillSphere.name = sphere + "(Clone)";
            SkillSphere.layer = (int)LayerID.SkillSpherePoint;
            SkillSphere.transform.localPosition = new Vector3(ActChar.transform.position.x, ActChar.transform.position.y + SkillSphere.transform.position.y, SkillSphere.transform.position.z);
            SkillSphere.GetComponent<Collider>().isTrigger = false;
        }

        // For missile clearing, the radius is half the area's local x scale; for example, scale 6
        // gives 3. The collider's trigger state is left unchanged in that case. Otherwise the area
        // is made solid.
        if (isClearMissle)
        {
            clearMissleDis = SkillArea.transform.localScale.x / 2;
        }
        else
        {
            SkillArea.GetComponent<Collider>().isTrigger = false;
        }

        // Player-launched areas get no PlayerStopCtr.
        if (Launcher.tag != "Player")
        {
            //给SkillArea添加阻挡机制
            if (SkillArea.GetComponent<PlayerStopCtr>() == null)
            {
                SkillArea.AddComponent<PlayerStopCtr>();
            }
        }
        if (SkillArea.GetComponent<SkillObstacleCtr>() == null)
        {
            SkillArea.AddComponent<SkillObstacleCtr>();
        }
        // Init runs on every call, so a reused area is reinitialised with the current launcher,
        // time and sphere.
        SkillArea.GetComponent<SkillObstacleCtr>().Init(clearMissleDis, Launcher, time, isClearMissle, SkillSphere);
    }

    /// <summary>
    /// 将放置物体，按角色方向分类
    /// </summary>
    /// <param name="ActChar"></param>
    /// <param name="Launcher"></param>
    /// <param name="time"></param>
    /// <param name="isClearMissle"></param>
    /// <param name="name"></param>
    /// <param name="isFollow"></param>
    /// <param name="isMirror"></param>
    /// <param name="frontEvent"></param>
    /// <param name="backEvent"></param>
    public static void ObstacleBaseOnSide(GameObject ActChar, GameObject Launcher, float time, bool isClearMissle, string name, bool isFollow, bool isMirror, string frontEvent, string backEvent, string skillIDs, float fCoolTime, float bCoolTime, string destoryEvent)
    {
        #region 加载预制体

        // Unlike Obstacle, this always creates a new area. It builds a solid root plus two
        // children copied from the same prefab: a trigger carrying ObstacleBaseOnSideCtr and a
        // solid blocker.
        GameObject skillAreaPrefab = RENNETIXResource.Load("Prefabs/SkillArea/" + name) as GameObject;
        if (skillAreaPrefab == null)
        {
            Debug.Log("Don't find SkillArea:" + name);
            return;
        }
        GameObject SkillArea = GameObject.Instantiate(skillAreaPrefab);
        SkillArea.name = name + "(Clone)";
        SkillArea.layer = (int)LayerID.AttackSkillPoint;
        SkillArea.GetComponent<Collider>().isTrigger = false;

        #endregion

        #region 设置位置

        if (isFollow)
        {
            // The area follows ActChar rather than Launcher, using the prefab position as its
            // local offset. Collisions with Launcher are paired through
            // Utility.PhysicsIgnoreCollosion.
            SkillArea.transform.parent = ActChar.transform;
            SkillArea.transform.localPosition = skillAreaPrefab.transform.position;
            Utility.PhysicsIgnoreCollosion(SkillArea, Launcher);
        }
        else
        {
            // Uses the same facing-based mirroring of the prefab's x offset as Obstacle.
            int direct = -1;
            if (Launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
            {
                direct = 1;
            }
            SkillArea.transform.localPosition = new Vector3(ActChar.transform.position.x + direct * skillAreaPrefab.transform.position.x, ActChar.transform.position.y + skillAreaPrefab.transform.position.y, skillAreaPrefab.transform.position.z);
        }

        #endregion

        #region 设置镜面层级

        // This is a snapshot of the active NPC- and Player-tagged objects at call time. Characters
        // that appear later are not handled by the loop below.
        GameObject[] npcs = GameObject.FindGameObjectsWithTag("NPC");
        GameObject[] chars = GameObject.FindGameObjectsWithTag("Player");
        List<GameObject> objs = npcs.ToList();
        objs.AddRange(chars);
        int layer = 0;//层级
        // Both child copies go on the stop layer matching the launcher's tag: PlayerStopPoint for
        // Player, NPCStopPoint otherwise.
        if (Launcher.tag == "Player")
        {
            layer = (int)LayerID.PlayerStopPoint;
        }
        else
        {
            layer = (int)LayerID.NPCStopPoint;
        }
        #endregion


        #region 镜面创建的镜面精灵

        //创建镜面
        GameObject skillFrontArea = GameObject.Instantiate(skillAreaPrefab);
        // This trigger copy sits at the root's origin, and its controller receives the event,
        // skill ID, cooldown and destroy settings.
        skillFrontArea.GetComponent<Collider>().isTrigger = true;
        skillFrontArea.transform.parent = SkillArea.transform;
        skillFrontArea.transform.localPosition = Vector3.zero;
        skillFrontArea.layer = layer;

        // The controller is added only when the prefab lacks it; Init runs either way.
        if(skillFrontArea.GetComponent<ObstacleBaseOnSideCtr>()==null)
        {
            skillFrontArea.AddComponent<ObstacleBaseOnSideCtr>();
        }
        skillFrontArea.GetComponent<ObstacleBaseOnSideCtr>().Init(ActChar, Launcher, time, layer, isClearMissle, isMirror, frontEvent, backEvent, skillIDs, fCoolTime, bCoolTime, isFollow, destoryEvent);

        #endregion

        #region 生成碰撞体，阻止进入

        // A solid copy on the same stop layer, placed at the root's origin.
        GameObject SkillArea2 = GameObject.Instantiate(skillAreaPrefab);
        SkillArea2.GetComponent<Collider>().isTrigger = false;
        SkillArea2.layer = layer;
        SkillArea2.transform.parent = SkillArea.transform;
        SkillArea2.transform.localPosition = Vector3.zero;

        for (int i = 0; i < objs.Count; i++)
        {
            // Every snapshot object with a Collider is paired with SkillArea2 through
            // Utility.PhysicsIgnoreCollosion.
            if (objs[i].GetComponent<Collider>() != null)
            {
                Utility.PhysicsIgnoreCollosion(objs[i], SkillArea2);
            }
            CharInstanceModel charInstance = objs[i].GetComponent<CharInstanceModel>();
            // Objects without CharInstanceModel get no further handling.
            if (charInstance == null)
                continue;
            // Characters that are exempt are paired with the root area, and all their
            // PlayerStopCtr and CharPartCtr children are paired with both the root and SkillArea2.
            // A character is exempt if it has InvalidMirror status, an unhittable main body, or
            // the Plant species. When roleEntity is null, only the status check applies.
            if (charInstance.IsHaveCurrentStatus(StatusFuncType.InvalidMirror) || (charInstance.GetComponent<CharCtr>().roleEntity != null && (!charInstance.GetComponent<CharCtr>().roleEntity.MainBodyCanBeHit || charInstance.GetComponent<CharCtr>().roleEntity.Species==SpeciesType.Plant)))
            {
                Utility.PhysicsIgnoreCollosion(SkillArea, charInstance.gameObject);
                foreach(var item in charInstance.gameObject.GetComponentsInChildren<PlayerStopCtr>())
                {
                    Utility.PhysicsIgnoreCollosion(SkillArea, item.gameObject);
                    Utility.PhysicsIgnoreCollosion(item.gameObject, SkillArea2);
                }
                foreach (var item in charInstance.gameObject.GetComponentsInChildren<CharPartCtr>())
                {
                    Utility.PhysicsIgnoreCollosion(SkillArea, item.gameObject);
                    Utility.PhysicsIgnoreCollosion(item.gameObject, SkillArea2);
                }
            }
        }
        #endregion
    }

}
