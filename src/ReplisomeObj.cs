/*
 * Turns a newly created character into a temporary clone of a target character that plays skills
 * on its own and then removes itself. The static GenerateReplisome rolls against a creation
 * percent, creates the character through the map, adds this component and fills its fields before
 * Unity runs Start. Start copies the target's role status, places and faces the clone, picks its
 * material and first skill by ReplisomeType, and builds BaseFightAttribute from the target's level
 * table, equipment and live stats. Update then runs a per-type state machine driven by the
 * animator state and the WaitTime, isStart and isEnd fields, leading to DestoryObj. DestoryObj
 * unregisters the clone from its launcher and hands the character back to the pool.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ReplisomeObj : MonoBehaviour
{
    /// <summary>
    /// Character being copied; Start reads its status, facing, skills and break-skill state, and
    /// Update reads its statuses each frame.
    /// </summary>
    public GameObject Target;

    /// <summary>
    /// Seconds left. Update counts it down only for type 4 and for types other than 1, 2 and 4. It
    /// can be raised once by a launcher bonus, and GenerateReplisome zeroes it on one of the
    /// player's clones.
    /// </summary>
    public float LifeTime;

    /// <summary>
    /// Its x is added to the spawn x. GenerateReplisome has already mirrored x when the target
    /// faced left.
    /// </summary>
    public Vector3 BornOffset;

    public string BornEffect;
    /// <summary>
    /// The instance started from this name is kept in PersistEffectObj so that DestoryObj can end
    /// it.
    /// </summary>
    public string PersistEffect;

    public string DisappearEffect;

    /// <summary>
    /// When isRealMove is set, ChangeForward switches this on or off by the distance to the chosen
    /// enemy.
    /// </summary>
    public bool IsCanMove = false;

    /// <summary>
    /// A '#'-separated list of skill codes that Start splits into skills. For a clone of the
    /// current player an empty value is replaced by one of two codes, chosen by the target's
    /// m_FloatPara.
    /// </summary>
    public string DefaultSkill;

    private GameObject PersistEffectObj = null;
    /// <summary>
    /// Character that created the clone. It keeps the replisome list, supplies the side for type 3,
    /// and feeds the bonuses read through Status.GetReplisomeState.
    /// </summary>
    public GameObject ReplisomeLauncher;

    public string TargetRoleName;

    /// <summary>
    /// Start and Update also branch on values 3 and 4. Any value other than 1, 2 and 4 is removed
    /// only by the LifeTime countdown.
    /// </summary>
    public int ReplisomeType = 1;//1魔分身2影子

    /// <summary>
    /// When the watched motion ends, true makes the clone wait 0.5 s, and false removes it at once.
    /// Start forces it to true for type 2.
    /// </summary>
    public bool isExcuteEndMotion;

    /// <summary>
    /// Only for type 3: copies the current player's attack onto the AI clone.
    /// </summary>
    public bool isPlayerAttack = false;

    /// <summary>
    /// Only for type 4. It is cleared when the first listed skill is ranged, and it selects between
    /// the two clone materials.
    /// </summary>
    public bool isNearAttackReplisome = true;

    public string ChangeAttackType;

    /// <summary>
    /// Base value that GetAttackPer adds the launcher's bonus to.
    /// </summary>
    float attackDeratePer = 0f;

    float damagePer = 0f;

    /// <summary>
    /// Clip name of the skill now playing. Update compares the animator state with it and with its
    /// "_End" variant.
    /// </summary>
    string CurrentMotion;

    /// <summary>
    /// A '#'-separated list of skill codes. It is tested with a substring check against the whole
    /// string.
    /// </summary>
    string NotExcuteSkills;

    /// <summary>
    /// Rebuilt by FindNearEnemy every frame for types other than 2; null when no enemy qualifies.
    /// </summary>
    GameObject AttackTarget = null;
    /// <summary>
    /// Supplies the spawn x (plus BornOffset.x) and an upper limit for the spawn y.
    /// </summary>
    Vector3 BehavierPosition;

    IMRoleAttribute BaseFightAttribute;

    /// <summary>
    /// Codes from DefaultSkill. skillIndex is the next one to play, and ExcuteNextSkill wraps it to
    /// 0 after the last.
    /// </summary>
    string[] skills = null;
    int skillIndex = 0;

    /// <summary>
    /// While positive, Update only watches for the "_End" motion and returns early. It is 2 s for a
    /// type 2 clone of a broken "CS" skill.
    /// </summary>
    float WaitTime = 1f;

    /// <summary>
    /// isStart is true while a started motion is watched for completion. Once isEnd is set, the
    /// clone is removed when its End motion reaches 85% or another state is playing.
    /// </summary>
    bool isStart = false;
    bool isEnd = false;

    /// <summary>
    /// Type 2 only: tells the first sighting of the End motion during WaitTime apart from the
    /// second, which sets isEnd.
    /// </summary>
    bool isExcuteSkill = false;

    Animator ani = null;
    AnimatorStateInfo aniState;

    /// <summary>
    /// Fixed copy of the requested movability. ChangeForward changes IsCanMove only when this is
    /// set.
    /// </summary>
    bool isRealMove = false;

    /// <summary>
    /// Makes sure the launcher's life-time bonus is added only once.
    /// </summary>
    bool isAddTime = false;

    /// <summary>
    /// Set while CharCtr reports an interrupt, so that the skill cycle restarts from the first code
    /// on the first frame after it ends.
    /// </summary>
    bool isInterrupt = false;
    /// <summary>
    /// Needs Target, ReplisomeLauncher, DefaultSkill and BehavierPosition, which GenerateReplisome
    /// sets on the same frame before Start runs.
    /// </summary>
    void Start()
    {
        var rm = GetComponent<CharInstanceModel>();
        var cc_1 = GetComponent<CharCtr>();
        var cc_2 = Target.GetComponent<CharCtr>();

        // The JSON round trip gives the clone its own IMRole object. Later changes to its name,
        // side, HP and attack are made on that object and not on the target's RoleStatus.
        var str = JsonConvert.SerializeObject(Target.GetComponent<CharInstanceModel>().RoleStatus);
        rm.RoleStatus = JsonConvert.DeserializeObject<IMRole>(str);
        var originalName = cc_1.m_RoleName;
        gameObject.name = gameObject.name + "_Goust";

        // Example: with BehavierPosition (4, 3), launcher y 1 and BornOffset.x -2, the clone
        // spawns at (2, 1, 0). Type 3 overrides this further down.
        gameObject.transform.position = new Vector3(BornOffset.x + BehavierPosition.x, Mathf.Min(ReplisomeLauncher.transform.position.y, BehavierPosition.y), 0);
        cc_1.GetCharStateParams().m_ClimbingPara = 0;

        cc_1.GetCharStateParams().m_ClimbingPara = 0;

        // The clone faces the same way as the target. Type 2 instead uses the facing recorded when
        // the target's skill was broken.
        cc_1.GetCharStateParams().IsCharForword = cc_2.GetCharStateParams().IsCharForword;
        if (ReplisomeType == 2)
        {
            isExcuteEndMotion = true;
            cc_1.GetCharStateParams().IsCharForword = cc_2.GetCharStateParams().BreakSkillForward;
        }
        // A rotation of 0 or 180 degrees about Y mirrors the model to match the facing flag.
        if (cc_1.GetCharStateParams().IsCharForword)
        {
            gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
        }
        // Clears the invisibility timer and shows the meshes before the material swap further
        // down.
        cc_1.GetCharStateParams().m_InvisiableShaderTime = 0;
        cc_1.VisiableSkinnedMesh();
        // A clone of the current player loses its PlayerController component and falls back to a
        // default skill code.
        if (Target.name == LPlayerStatus.CurrentPlayer)
        {
            if (gameObject.GetComponent<PlayerController>() != null)
            {
                Utility.Destroy(gameObject.GetComponent<PlayerController>());
            }

            if (string.IsNullOrEmpty(DefaultSkill))
            {
                if (cc_2.GetCharStateParams().m_FloatPara > 0)
                {
                    // While the target's m_FloatPara is above zero, the clone is kept off gravity
                    // and gets the other default code.
                    cc_1.SetUseGravity(false);
                    DefaultSkill = "10041";
                }
                else
                {
                    DefaultSkill = "10014";
                }
            }
        }

        // For example, "A#B" gives ["A", "B"], and a value with no '#' gives a single entry.
        skills = DefaultSkill.Split(new char[] { '#' });
        skillIndex = 0;

        // Destroys every EffectCtr object found under the clone.
        foreach (var effect in gameObject.transform.GetComponentsInChildren<EffectCtr>())
        {
            Utility.Destroy(effect.gameObject);
        }
        cc_1.IgnoreCharCollider(100.0f);

        // Type 3 becomes an AI-driven NPC on the launcher's side. An existing AIContorller is
        // reused; otherwise one is added and its action model loaded.
        if (ReplisomeType == 3)
        {
            AIContorller ai = gameObject.GetComponent<AIContorller>();
            if (ai == null)
            {
                ai = gameObject.AddComponent<AIContorller>();
                ai.imNPC.LoadActionModel(ai, TargetRoleName);
                gameObject.tag = "NPC";
            }
            // Type 3 ignores BehavierPosition. It spawns beside the launcher at BornOffset.x and
            // takes the launcher's side.
            gameObject.transform.position = ReplisomeLauncher.transform.position + new Vector3(BornOffset.x, 0, 0);
            rm.RoleStatus.SideNum = ReplisomeLauncher.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
            ai.GetComponent<CharInstanceModel>().RoleStatus.SideNum = ReplisomeLauncher.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
            if (isPlayerAttack)
            {
                ai.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Attack = LPlayerStatus.GetCurrentPlayerStatus().FightAttribute.Attack;
            }
        }
        rm.RoleStatus.Name = this.gameObject.name;
        // Material swap. Types 1 and 2 use the role name plus "_fensheng", and type 4 uses one of
        // two shared materials chosen by the attack distance of the first listed skill.
        if (ReplisomeType == 1 || ReplisomeType == 2 || ReplisomeType == 4)
        {
            //mat替换.
            var matName = originalName + "_fensheng";
            if (ReplisomeType == 4)
            {
                if (LObjectIndex.GetSkillByCode(skills[skillIndex].ToInt()).AttackDistance == AttackDistanceType.Far)
                {
                    isNearAttackReplisome = false;
                }

                if (isNearAttackReplisome)
                {
                    matName = "jinzhan_fenshen";
                }
                else
                {
                    matName = "yuancfengshen";
                }
            }
            cc_1.UpdateAllSkinnedMesh(matName, 1000.0f);
        }
        {
            // Chooses the first skill. Type 1 takes the first listed code, type 2 may reuse the
            // target's broken skill, and type 4 takes the first listed code.
            ESkills curSkill = null;
            if (ReplisomeType == 1)
            {
                // Type 1 advances skillIndex here, so the first listed code is consumed.
                curSkill = RandomSkill();
            }
            else if (ReplisomeType == 2 || ReplisomeType == 4)
            {
                var originalBreakSkillName = cc_2.GetCharStateParams().BreakSkillName;
                // A broken skill whose clip name contains "CS" is resolved by its clip name. An
                // End clip is mapped back to its base clip.
                if (ReplisomeType == 2 && !string.IsNullOrEmpty(originalBreakSkillName) && originalBreakSkillName.Contains("CS"))
                {
                    curSkill = LObjectIndex.GetSkillByClipName(originalBreakSkillName);
                    if (originalBreakSkillName.Contains("End"))
                    {
                        // Only the exact "_End" suffix is removed, so a base name ending in one of
                        // its letters keeps them.
                        curSkill = LObjectIndex.GetSkillByClipName(originalBreakSkillName.EndsWith("_End") ? originalBreakSkillName.Substring(0, originalBreakSkillName.Length - "_End".Length) : originalBreakSkillName);
                    }
                    // Four fixed codes are appended to the exclusions. If the resolved break
                    // skill's code appears in the list, the first listed default skill is used
                    // instead.
                    if (string.IsNullOrEmpty(NotExcuteSkills))
                    {
                        NotExcuteSkills = "30031#30041#30051#30061";
                    }
                    else
                    {
                        NotExcuteSkills += "#30031#30041#30051#30061";
                    }
                    if (!string.IsNullOrEmpty(NotExcuteSkills))
                    {
                        if (NotExcuteSkills.Contains(curSkill.GetSkillCode().ToString()))
                        {
                            curSkill = LObjectIndex.GetSkillByCode(skills[skillIndex].ToInt());
                        }
                    }
                }
                else
                {
                    curSkill = LObjectIndex.GetSkillByCode(skills[skillIndex].ToInt());
                }
            }
            // When no skill resolves, nothing is played and isStart stays false.
            if (curSkill != null)
            {
                if (ReplisomeType == 1)
                {
                    GetComponent<CharCtr>().PlayAnimator(curSkill.ClipName);
                }
                else if (ReplisomeType == 2 || ReplisomeType == 4)
                {
                    var originalName_ = cc_2.GetCharStateParams().BreakSkillName;
                    if (ReplisomeType == 2 && !string.IsNullOrEmpty(originalName_) && originalName_.Contains("CS"))
                    {

                        // Clearing the target's BreakSkillName makes a further type 2
                        // GenerateReplisome on this target return early until a new break is
                        // recorded.
                        WaitTime = 2f;
                        GetComponent<CharCtr>().PlayAnimator(curSkill.ClipName, 0, 0);
                        cc_2.GetCharStateParams().BreakSkillName = null;
                        cc_2.GetCharStateParams().BreakSkillFrame = 0;
                        GetComponent<CharSkillCtr>().SetInSkill(true);

                    }
                    else if (ReplisomeType == 2)
                    {
                        // isExcuteSkill is preset so that the first End motion seen during
                        // WaitTime sets isEnd at once.
                        isExcuteSkill = true;
                        GetComponent<CharCtr>().PlayAnimator(curSkill.ClipName, 0, 0);
                        GetComponent<CharSkillCtr>().SetInSkill(true);
                    }
                    else
                    {
                        // Type 4 starts through ExcuteNextSkill, which plays the same first code
                        // and advances skillIndex.
                        ExcuteNextSkill();
                    }
                }

                CurrentMotion = curSkill.ClipName;
                isStart = true;
            }
            // Cached for Update, which fetches it again if it is null.
            ani = this.GetComponent<Animator>();
            cc_1.RemoveAllEffect();
            if (!string.IsNullOrEmpty(BornEffect))
            {
                Effect.PlayEffectByBindObj(BornEffect, this.gameObject, true);
            }
            if (!string.IsNullOrEmpty(PersistEffect))
            {
                PersistEffectObj = Effect.PlayEffectByBindObj(PersistEffect, this.gameObject, true);
            }


            // Base attributes start from the level-table row that matches the target's level, with
            // HP raised by the clone's OtherAddHPLimit.
            IMRole targetRole = Target.GetComponent<CharInstanceModel>().RoleStatus;
            EFightRoleAttribute targetAttr = null;
            targetAttr = LObjectIndex.GetFightRoleAttributeByTypeAndOwnerID(ModelType.Role, targetRole.RoleID);
            var role = LPlayerStatus.GetBaseInfo(targetRole.RoleID);
            var npc = Target.GetComponent<AIContorller>();
            List<ERoleLevel> levelList = null;
            // An NPC target with a growth model uses that model's level table. Any other target
            // uses the level list from its base info.
            if (npc != null && !string.IsNullOrWhiteSpace(npc.GrowthModel))
            {
                levelList = LObjectIndex.ListRoleLevelByModelName(npc.GrowthModel);
            }
            else
            {
                levelList = role.LevelModelList;
            }

            var model = levelList.FirstOrDefault(c => c.Level == targetRole.Level);
            targetAttr.LifeLimit = model.HPMax + rm.RoleStatus.OtherAddHPLimit;
            targetAttr.Attack = model.BaseAttack;
            targetAttr.Defend = model.BaseDefend;
            targetAttr.Tolerance = model.Tolerance;
            targetAttr.Sunder = model.Sunder;

            // Equipment attributes are summed, passed through Status.TriggerEquipmentAdd and then
            // added to the level values.
            EFightRoleAttribute equipmentAttr = new EFightRoleAttribute();
            foreach (var one in targetRole.EquipmentList)
            {
                equipmentAttr += one.Attribute.ConvertToEntity();
            }
            equipmentAttr = Status.TriggerEquipmentAdd(Target, equipmentAttr);

            targetAttr += equipmentAttr;
            BaseFightAttribute = targetAttr.ConvertToStatus();

            // These five stats are replaced by the target's live values. Only the other fields
            // keep the level-plus-equipment result.
            BaseFightAttribute.Attack = targetRole.FightAttribute.Attack;
            BaseFightAttribute.Defend = targetRole.FightAttribute.Defend;
            BaseFightAttribute.LifeLimit = targetRole.FightAttribute.LifeLimit;
            BaseFightAttribute.CriticalStrikeOdds = targetRole.FightAttribute.CriticalStrikeOdds;
            BaseFightAttribute.Critical = targetRole.FightAttribute.Critical;

            // If the target carries the status with model ID 267, attack is divided by 1 plus
            // rate. For example, AttackPerent 0.1 with 3 stacks turns 1000 into (int)(1000 / 1.3)
            // = 769. With no scale row the rate stays 1, so attack is halved.
            var Scap = Target.GetComponent<CharInstanceModel>().m_CharStatusResList.FirstOrDefault(s => s.MoldeID == 267);
            if (Scap != null)
            {
                float rate = 1f;
                var sOperation = LBase.ListAll<EStatusAttributeScale>().FirstOrDefault(s => s.OwnerID == 267);
                if (sOperation != null)
                {
                    rate = sOperation.AttackPerent * Scap.m_AddBufferCount;
                }
                BaseFightAttribute.Attack = (int)(BaseFightAttribute.Attack / (rate + 1));

                rm.RoleStatus.FightAttribute.Attack = BaseFightAttribute.Attack;
            }

            BaseFightAttribute.AttackScale = 0;
            // Life limit is scaled by 1 plus the launcher's replisome state 3. For example, 0.5
            // turns 2000 into 3000, and HP is then filled to that limit.
            rm.RoleStatus.FightAttribute.LifeLimit = (int)(rm.RoleStatus.FightAttribute.LifeLimit * (Status.GetReplisomeState(ReplisomeLauncher, 3) + 1f));
            rm.RoleStatus.CurHP = rm.RoleStatus.FightAttribute.LifeLimit;
            rm.RoleStatus.CurMP = 100;
            BaseFightAttribute.LifeLimit = rm.RoleStatus.FightAttribute.LifeLimit;
            // Registration with the launcher pairs with RemoveReplisome in DestoryObj.
            // GenerateReplisome reads this list when it counts the player's clones.
            ReplisomeLauncher.GetComponent<CharInstanceModel>().AddReplisome(this.gameObject);


            cc_1.ChangeToSelfController();

            // Passive status 201 is added to the clone when the target has an
            // AllEnemyTriggerInArea status.
            if (Target.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.AllEnemyTriggerInArea))
            {
                Status.AddStatusForPassiveSkill(gameObject, 201);
            }
        }
    }

    /// <summary>
    /// Returns the skill at skillIndex and moves the index on only when the code resolves.
    /// </summary>
    ESkills RandomSkill()
    {
        var skill = LObjectIndex.GetSkillByCode(skills[skillIndex].ToInt());
        if (skill != null)
        {
            skillIndex++;
        }
        return skill;
    }

    /// <summary>
    /// Wraps to the first code after the last one. For example, with two codes and index 2, it
    /// plays the first code and leaves index 1. An unresolved code plays nothing and leaves the
    /// index unchanged.
    /// </summary>
    public void ExcuteNextSkill()
    {
        if (skillIndex == skills.Length)
        {
            skillIndex = 0;
        }
        var ran = LObjectIndex.GetSkillByCode(skills[skillIndex].ToInt());
        if (ran != null)
        {
            // Effects of the previous motion are removed before the next clip is played from its
            // start.
            GetComponent<CharSkillCtr>().RemoveSkillEffect(CurrentMotion);
            CurrentMotion = ran.ClipName;
            GetComponent<CharCtr>().PlayAnimator(ran.ClipName, 0, 0);
            GetComponent<CharSkillCtr>().SetInSkill(true);
            skillIndex++;
        }
    }
    /// <summary>
    /// Builds AttackTarget from the Player and NPC tagged objects on a different, non-neutral side
    /// that are not Invincible and lie within 10 units. Each needs a clear ray on layers 0 and 24,
    /// and the nearest one wins. The clone is tagged like its target but is dropped by the side
    /// check.
    /// </summary>
    private void FindNearEnemy()
    {
        GameObject[] enemies1 = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] enemies2 = GameObject.FindGameObjectsWithTag("NPC");
        List<GameObject> allEnems = new List<GameObject>(enemies1);
        allEnems.AddRange(enemies2);
        if (allEnems.Count == 0)
        {
            AttackTarget = null;
            return;
        }
        List<GameObject> closestEnemies = new List<GameObject>();
        for (int i = 0; i < allEnems.Count; i++)
        {
            // Objects whose names contain "Caster" are never considered.
            if (!allEnems[i].name.Contains("Caster"))
            {
                if (allEnems[i].GetComponent<CharInstanceModel>() == null || allEnems[i].GetComponent<CharCtr>() == null)
                    continue;
                if (allEnems[i].GetComponent<CharCtr>() != null && allEnems[i].GetComponent<CharCtr>().roleEntity != null)
                {
                    // When the main body cannot be hit, visible body parts (CurrentScale > 0) are
                    // tested instead. The first part that passes the range checks decides for the
                    // whole character.
                    if (!allEnems[i].GetComponent<CharCtr>().roleEntity.MainBodyCanBeHit)
                    {
                        var ps = allEnems[i].GetComponentsInChildren<CharPartCtr>();
                        for (int j = 0; j < ps.Length; j++)
                        {
                            if (ps[j].CurrentScale > 0 && allEnems[i].GetComponent<CharInstanceModel>().RoleStatus.SideNum != CampType.NonStandPoint
                                && allEnems[i].GetComponent<CharInstanceModel>().RoleStatus.SideNum != this.gameObject.GetComponent<CharInstanceModel>().RoleStatus.SideNum && !allEnems[i].GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.Invincible)
                                && Vector3.Distance(this.gameObject.transform.position, ps[j].gameObject.transform.position) < 10)
                            {
                                var startPoint = AreaDetectionCtr.GetColliderMiddle(this.gameObject);
                                var targetPoint = AreaDetectionCtr.GetColliderMiddle(ps[j].gameObject);
                                var dir = Vector3.Normalize(targetPoint - startPoint);
                                var dis = Vector3.Distance(targetPoint, startPoint);
                                // The part is kept if nothing blocks the ray or if the first hit's
                                // name contains "_Obs". Any other hit discards the character.
                                if (!Physics.Raycast(new Ray() { origin = startPoint, direction = dir }, out RaycastHit hitInfo, dis, (1 << 24) | 1))
                                {
                                    closestEnemies.Add(ps[j].gameObject);
                                    break;
                                }
                                else if (hitInfo.collider.gameObject.name.Contains("_Obs"))
                                {
                                    closestEnemies.Add(ps[j].gameObject);
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (allEnems[i].GetComponent<CharInstanceModel>().RoleStatus.SideNum != CampType.NonStandPoint
                                && allEnems[i].GetComponent<CharInstanceModel>().RoleStatus.SideNum != this.gameObject.GetComponent<CharInstanceModel>().RoleStatus.SideNum && !allEnems[i].GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.Invincible)
                                && Vector3.Distance(this.gameObject.transform.position, allEnems[i].gameObject.transform.position) < 10)
                        {

                            var startPoint = AreaDetectionCtr.GetColliderMiddle(this.gameObject);
                            var targetPoint = AreaDetectionCtr.GetColliderMiddle(allEnems[i].gameObject);
                            var dir = Vector3.Normalize(targetPoint - startPoint);
                            var dis = Vector3.Distance(targetPoint, startPoint);
                            // Unlike the part check, any hit here discards the character.
                            if (!Physics.Raycast(new Ray() { origin = startPoint, direction = dir }, dis, (1 << 24) | 1))
                            {
                                closestEnemies.Add(allEnems[i].gameObject);

                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("error :" + allEnems[i].name);
                }

            }
        }
        // Picks the smallest distance from the clone to each candidate's position, which is the
        // part's position for part candidates.
        GameObject enemyGo = null;
        if (closestEnemies.Count > 0)
        {
            float distance = 0f;
            for (int i = 0; i < closestEnemies.Count; i++)
            {
                var dist = Vector3.Distance(this.gameObject.transform.position, closestEnemies[i].transform.position);
                if (enemyGo == null)
                {
                    distance = dist;
                    enemyGo = closestEnemies[i];
                }
                else if (dist < distance)
                {
                    distance = dist;
                    enemyGo = closestEnemies[i];
                }
            }
        }

        if (enemyGo != null)
        {
            AttackTarget = enemyGo;
            return;
        }
        AttackTarget = null;
        return;
    }

    /// <summary>
    /// The clone turns toward the target only when the horizontal gap is over 0.8. For example,
    /// target x 5 and clone x 4.5 give a gap of 0.5, so the clone keeps its facing and, with
    /// isRealMove, stops moving.
    /// </summary>
    void ChangeForward()
    {
        FindNearEnemy();
        if (AttackTarget != null && AttackTarget.activeInHierarchy)
        {
            if (Mathf.Abs(AttackTarget.transform.position.x - this.gameObject.transform.position.x) > 0.8f)
            {
                if (isRealMove)
                {
                    IsCanMove = true;
                }

                if (AttackTarget.transform.position.x > this.gameObject.transform.position.x)
                {
                    this.gameObject.GetComponent<CharCtr>().SetCharForword(true, true, false, true);
                }
                else
                {
                    this.gameObject.GetComponent<CharCtr>().SetCharForword(false, true, false, true);
                }
            }
            else
            {
                if (isRealMove)
                {
                    IsCanMove = false;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }

        if (ani == null)
        {
            ani = this.gameObject.GetComponent<Animator>();
        }

        // Clears the Hide status events on the clone every frame.
        Status.ClearCurrentStatusFuncEventList(StatusFuncType.Hide, this.gameObject);

        // A launcher whose name contains "_Caster" has its LifeTimeCtr pushed back to 10 whenever
        // it falls to 1 or below. DestoryObj sets it to 1 when the clone goes.
        if (ReplisomeLauncher.name.Contains("_Caster"))
        {
            if (ReplisomeLauncher.GetComponent<LifeTimeCtr>().m_LifeTime <= 1)
            {
                ReplisomeLauncher.GetComponent<LifeTimeCtr>().m_LifeTime = 10;
            }
        }

        // Refreshed every frame, and reset to empty when the target lacks the status.
        if (Target.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.ChangeAttackType))
        {
            ChangeAttackType = (string)Status.TriggerStatusByReturnValue(StatusFuncType.ChangeAttackType, Target);
        }
        else
        {
            ChangeAttackType = "";
        }

        // Type 2 keeps the facing it was given in Start.
        if (ReplisomeType != 2)
        {
            ChangeForward();
        }

        // The bonus is added on the first frame it is positive and never again.
        if (!isAddTime)
        {
            float addTime = Status.GetReplisomeAddTime(ReplisomeLauncher, this.gameObject);
            if (addTime > 0)
            {
                LifeTime = LifeTime + addTime;
                isAddTime = true;
            }
        }

        if (ReplisomeType == 1 || ReplisomeType == 2 || ReplisomeType == 4)
        {

            aniState = ani.GetCurrentAnimatorStateInfo(0);

            // Once an Ukemi recovery passes 60%, the skill cycle restarts from the first code and
            // Update returns.
            if (aniState.IsName("Ukemi") && aniState.normalizedTime >= 0.6f)
            {
                this.GetComponent<CharCtr>().IgnoreCharCollider(100.0f);
                isStart = true;
                WaitTime = 0f;
                skillIndex = 0;
                ExcuteNextSkill();
                return;
            }

            // While interrupted, the rest of the frame is skipped and skillIndex is reset. The
            // next frame without an interrupt plays the first code.
            if (this.gameObject.GetComponent<CharCtr>().IsInterrupt())
            {
               
                    WaitTime = 0f;
                    isInterrupt = true;
                    this.GetComponent<CharCtr>().IgnoreCharCollider(100.0f);
                    skillIndex = 0;
                    return;
                
            }

            if (isInterrupt)
            {
                isInterrupt = false;
                isStart = true;
                ExcuteNextSkill();
            }

            // Type 4 uses a life countdown on top of its skill cycle.
            if (ReplisomeType == 4)
            {
                LifeTime -= Time.deltaTime;
                if (LifeTime <= 0)
                {
                    DestoryObj();
                }
            }
            // During WaitTime, Update looks for the End variant of the current clip. For example,
            // "Atk" becomes "Atk_End", while a name that already contains "End" is used as it is.
            // Update always returns early in this phase.
            if (WaitTime > 0)
            {
                WaitTime -= Time.deltaTime;
                string animator = CurrentMotion;
                if (!animator.Contains("End"))
                {
                    animator += "_End";
                }
                if (aniState.IsName(animator))
                {
                    // For type 2, the first sighting without isExcuteSkill ends the wait and
                    // restarts watching. A later sighting sets isEnd with 0.3 s more.
                    if (ReplisomeType == 2)
                    {
                        if (!isExcuteSkill)
                        {
                            WaitTime = 0f;
                            isStart = true;
                            isExcuteSkill = true;
                        }
                        else if (!isEnd)
                        {
                            isEnd = true;
                            WaitTime = 0.3f;
                        }
                    }
                    // Type 4 goes straight to the next skill as soon as its End motion shows.
                    if (ReplisomeType == 4)
                    {
                        WaitTime = 0;
                        isStart = true;
                        ExcuteNextSkill();
                    }
                }
                return;
            }

            if (isEnd)
            {
                string animator = CurrentMotion;
                if (!animator.Contains("End"))
                {
                    animator = animator + "_End";
                }
                // The clone is removed when its End motion reaches 85%, or at once when any other
                // state is playing.
                if (aniState.IsName(animator))
                {
                    float stemp = 0.85f;
                    if (aniState.normalizedTime >= stemp)
                    {
                        DestoryObj();
                    }
                }
                else if (!aniState.IsName(animator))
                {
                    DestoryObj();
                }
            }
            else if (isStart)
            {
                bool isCurrentMotion = aniState.IsName(CurrentMotion);
                // The motion counts as finished when it has played through once or when another
                // state has replaced it.
                if ((isCurrentMotion && aniState.normalizedTime >= 1) || (!isCurrentMotion))
                {
                    isStart = false;
                    if (ReplisomeType == 1)
                    {
                        // Types 1 and 4 wait 1 s for an End motion before the next check.
                        WaitTime = 1f;
                    }
                    else if (ReplisomeType == 2)
                    {
                        // Type 2 with an end motion waits 0.5 s, but it is removed at once while
                        // floating. Without an end motion it is removed.
                        if (isExcuteEndMotion)
                        {
                            WaitTime = 0.5f;
                            if (GetComponent<CharCtr>().GetCharStateParams().m_FloatPara > 0)
                            {
                                DestoryObj();
                            }
                        }
                        else
                        {
                            DestoryObj();
                        }
                    }
                    else if (ReplisomeType == 4)
                    {
                        WaitTime = 1f;
                    }
                }
            }
            //分身
            else if (ReplisomeType == 4)
            {
                // Type 4 restarts its cycle whenever it falls back to StandBy.
                if (aniState.IsName("StandBy"))
                {
                    WaitTime = 0;
                    isStart = true;
                    ExcuteNextSkill();
                }
            }
            else if (aniState.IsName("StandBy") && aniState.normalizedTime >= 1)
            {
                DestoryObj();
            }
        }
        else
        {
            // Types other than 1, 2 and 4, including type 3, are removed only when LifeTime runs
            // out.
            LifeTime -= Time.deltaTime;
            if (LifeTime <= 0)
            {
                DestoryObj();
            }
        }
    }

    /// <summary>
    /// Restores the meshes, removes effects and detection areas, fires DeadTagger with the argument
    /// 0, unregisters from an active launcher and ends the persistent effect. Only after these
    /// steps does it release the clone.
    /// </summary>
    public void DestoryObj()
    {
        GetComponent<CharCtr>().RecoverSkinnedMesh();
        this.gameObject.GetComponent<CharCtr>().RemoveAllEffect();

        var areas = this.gameObject.GetComponentsInChildren<AreaDetectionCtr>();
        for (int i = 0; i < areas.Length; i++)
        {
            areas[i].DestoryArea();
        }
        if (GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.DeadTagger))
        {
            var list = new List<object>();
            list.Add(0);
            Status.TriggerStatus(StatusFuncType.DeadTagger, this.gameObject, null, list);
        }
        if (ReplisomeLauncher.activeInHierarchy)
        {
            ReplisomeLauncher.GetComponent<CharInstanceModel>().RemoveReplisome(this.gameObject);
        }
        if (!string.IsNullOrEmpty(DisappearEffect))
        {
            Effect.PlayEffectByBindObj(DisappearEffect, this.gameObject, false, true);
        }

        if (PersistEffectObj != null)
        {
            if (PersistEffectObj.GetComponent<EffectCtr>() != null && !PersistEffectObj.GetComponent<EffectCtr>().IsDestory())
            {
                PersistEffectObj.GetComponent<EffectCtr>().DestoryThisEff();
            }
        }

        // With missiles still in flight, the character is switched by ChangeChar and only this
        // component is destroyed. The object is not returned to the pool.
        if (GetComponent<CharCtr>().m_CastedMissileList.Count > 0)
        {
            GetComponent<CharCtr>().ChangeChar();
            Utility.Destroy(this);
            return;
        }
        // A launcher with a LifeTimeCtr is set to 1, so Update no longer keeps it alive. Without
        // one, this component is destroyed before the character goes back to the pool.
        if (ReplisomeLauncher.GetComponent<LifeTimeCtr>() != null)
        {
            ReplisomeLauncher.GetComponent<LifeTimeCtr>().m_LifeTime = 1;
        }
        else
        {
            Utility.Destroy(this);
        }
        CharPoolManager.DestroyChar(this.gameObject);

    }

    void FixedUpdate()
    {
        if (LGame.IsStop)
        {
            return;
        }
    }

    /// <summary>
    /// Example: 0.2 of its own plus 0.1 from the launcher gives 0.3.
    /// </summary>
    public float GetAttackPer()
    {
        return attackDeratePer + Status.GetReplisomeState(ReplisomeLauncher, 1);
    }

    /// <summary>
    /// The launcher's replisome state 2 is subtracted from the clone's own value.
    /// </summary>
    public float GetDamagePer()
    {
        return damagePer - Status.GetReplisomeState(ReplisomeLauncher, 2);
    }

    /// <summary>
    /// Null until Start has run.
    /// </summary>
    public IMRoleAttribute GetBaseFightAttribute()
    {
        return BaseFightAttribute;
    }

    /// <summary>
    /// Creates a clone of target for Launcher. The new character is configured here, and Start does
    /// the rest on its first frame.
    /// </summary>
    public static void GenerateReplisome(GameObject Launcher, Vector3 behavierPosition, GameObject target, Vector3 bornOffset, float lifetime, string bornEffect, string persistEffect, string disappearEffect, bool isCanMove, int type, string defaultSkill, int CreatePercent = 100, float attackPer = 0, bool isEndMotion = false, float damagePer = 0, string NotExcuteSkills = "", bool isPlayerAttack = false)
    {
        // Random.Range with integers yields 0 to 99, and the test is <=. For example,
        // CreatePercent 30 passes on 31 values out of 100, and 100 always passes.
        var rNum = Random.Range(0, 100);

        if (rNum <= CreatePercent)
        {
            if (type == 2)
            {
                // A type 2 clone needs a recorded break skill on the target.
                if (string.IsNullOrEmpty(target.GetComponent<CharCtr>().GetCharStateParams().BreakSkillName))
                {
                    return;
                }
            }
            if (Launcher.name == LPlayerStatus.CurrentPlayer)
            {
                var list = Launcher.GetComponent<CharInstanceModel>().GetReplisomeList();
                // With three or more clones, list[0]'s LifeTime is compared with list[1] and then
                // list[2], and the chosen clone's LifeTime is zeroed. For example, times 5, 3, 8
                // choose list[1], and times 5, 8, 3 choose list[2].
                if (list.Count >= 3)
                {
                    GameObject go = list[0];
                    float time = list[0].GetComponent<ReplisomeObj>().LifeTime;
                    go = time < list[1].GetComponent<ReplisomeObj>().LifeTime ? go : list[1];
                    go = time < list[2].GetComponent<ReplisomeObj>().LifeTime ? go : list[2];
                    go.GetComponent<ReplisomeObj>().LifeTime = 0;
                }
            }
            var go2 = LMapStatus.CreateChar(LMapStatus.GetCurrentGateController(), target.GetComponent<CharCtr>().m_RoleName, null, 1);
            if (go2 == null)
            {
                Debug.Log("创建角色分身失败！角色名：" + target.GetComponent<CharCtr>().m_RoleName);
                return;
            }
            var obj = go2.AddComponent<ReplisomeObj>();
            obj.Target = target;
            obj.LifeTime = lifetime;
            // The clone gets the target's tag, so a clone of a player is tagged "Player" and
            // FindNearEnemy can see it.
            go2.tag = target.tag;
            // For example, an offset of (1.5, 0, 0) becomes (-1.5, 0, 0) when the target faces
            // left.
            if (target.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
                obj.BornOffset = bornOffset;
            else
                obj.BornOffset = new Vector3(-bornOffset.x, bornOffset.y, bornOffset.z);

            obj.ReplisomeLauncher = Launcher;
            obj.BornEffect = bornEffect;
            obj.PersistEffect = persistEffect;
            obj.DisappearEffect = disappearEffect;
            obj.ReplisomeType = type;
            // Both fields start from isCanMove. Only IsCanMove is changed later.
            obj.isRealMove = isCanMove;
            obj.IsCanMove = isCanMove;
            obj.DefaultSkill = defaultSkill;
            obj.TargetRoleName = target.GetComponent<CharCtr>().m_RoleName;
            obj.isExcuteEndMotion = isEndMotion;
            obj.attackDeratePer = attackPer;
            obj.damagePer = damagePer;
            obj.NotExcuteSkills = NotExcuteSkills;
            obj.BehavierPosition = behavierPosition;
            obj.isPlayerAttack = isPlayerAttack;
            // A created object whose name contains the current player's role name gets the
            // player's figure refreshed.
            if (go2.name.Contains(LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().m_RoleName))
            {
                LPlayerStatus.RefreshPlayerFigure(go2);
            }
        }
    }
}
