/*
 * Aims this object at an enemy of the skill caster's side and repeatedly spawns the caster's
 * projectiles toward it until its lifetime runs out. Start aims and fires once straight away if a
 * target exists. Update then counts LifeTime down and CurrentInterval up every frame, pauses while
 * the caster's AI reports it is not fighting, and re-aims every frame, firing again whenever
 * CurrentInterval reaches FireInterval. FindFirstTarget prefers the current player when the player
 * is on another side; otherwise it takes the nearest unblocked hostile NPC within 20 units.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;

///弹道发射器
public class BallisticLauncher : MonoBehaviour
{
    //存在时间
    public float LifeTime;

    //弹道自动追踪
    public bool IsLookAtEnemies;

    //连发时间
    public float FireInterval;

    //发射物
    public GameObject SkillCaster;
    //发射物特效
    public SkillEventAnalysisInfo EventInfo;

    //当前存在时间中的发射计时
    private float CurrentInterval;

    private void Start()
    {
        GameObject target = FindFirstTarget();

        // No opening shot happens unless tracking is enabled, so with IsLookAtEnemies false this
        // launcher never fires at all.
        if (target != null && IsLookAtEnemies)
        {
            ChangeLookAtByTarget(target);
            LGameObjectManager.CreatObjectMultiple(SkillCaster, this.gameObject, EventInfo, this, target);
            // Resetting here makes the first shot from Update wait a full FireInterval after the
            // opening shot.
            CurrentInterval = 0f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        LifeTime -= Time.deltaTime;
        // Both timers advance before the lifetime check, and CurrentInterval keeps growing while
        // there is no target, so a newly found target is fired at immediately.
        CurrentInterval += Time.deltaTime;

        if (LifeTime <= 0)
        {
            // Destroy(this) removes only this launcher component, which stops firing; the
            // GameObject itself stays in the scene.
            Destroy(this);
            return;
        }

        var aiController = SkillCaster.GetComponent<AIContorller>();
        // A caster with no AIContorller is never paused here.
        if (aiController != null && !aiController.IsInFighting())
        {
            return;
        }

        GameObject target = FindFirstTarget();

        if (target != null && IsLookAtEnemies)
        {
            ChangeLookAtByTarget(target);

            // Example: FireInterval 0.5 at 60 fps gives roughly one shot every 30 frames.
            if (CurrentInterval >= FireInterval)
            {
                LGameObjectManager.CreatObjectMultiple(SkillCaster, this.gameObject, EventInfo, this, target);
                CurrentInterval = 0f;
            }
        }
    }

    private void ChangeLookAtByTarget(GameObject targetObj)
    {
        var targetY = 0f;

        if (targetObj.GetComponent<BoxCollider>())
        {
            // Aims at half the collider's local height above the target's pivot; a box of size.y 2
            // is aimed 1 unit up.
            targetY = targetObj.GetComponent<BoxCollider>().size.y * 0.5f;
        }

        var targetWorldPos = new Vector3(targetObj.transform.position.x, targetObj.transform.position.y + targetY,
                                            targetObj.transform.position.z);

        this.transform.LookAt(targetWorldPos);
        // After facing the point, the -90 degree yaw and then zeroing the local X and Y angles
        // leave only the roll about Z.
        this.transform.Rotate(new Vector3(0f, -90f, 0f));

        this.transform.localEulerAngles = new Vector3(0f, 0f, this.transform.localEulerAngles.z);
    }

    private GameObject FindFirstTarget()
    {
        // Returns null when the caster is missing or has no CharInstanceModel, which stops all
        // aiming and firing.
        if (SkillCaster == null)
        {
            return null;
        }
        CharInstanceModel casterStat = SkillCaster.GetComponent<CharInstanceModel>();
        if (casterStat == null)
        {
            return null;
        }
        CampType casterSide = casterStat.RoleStatus.SideNum;
        //友方为土著，优先瞄准的单位
        GameObject tarGameObj = LPlayerStatus.GetCurrentPlayer();
        // The player is chosen before any NPC, with no distance or obstacle check.
        if (tarGameObj.GetComponent<CharInstanceModel>().RoleStatus.SideNum != casterSide)
        {
            return tarGameObj;
        }
    
        List<GameObject> NPCList = GameObject.FindGameObjectsWithTag("NPC").ToList();
        // Only NPCs within 20 units are compared, so the starting value of 100 is never the limit
        // in practice.
        float minDistance = 100f;
        GameObject target = null;
        for (int i = 0; i < NPCList.Count; i++)
        {
            GameObject NPC = NPCList[i];
            if (NPC == null || !NPC.activeInHierarchy)
            {
                continue;
            }
            CharInstanceModel NPCinfo = NPC.GetComponent<CharInstanceModel>();
            // Skips NPCs on the None or NonStandPoint camps and those on the caster's own side.
            if (NPCinfo == null || NPCinfo.RoleStatus.SideNum == CampType.None || NPCinfo.RoleStatus.SideNum == CampType.NonStandPoint || NPCinfo.RoleStatus.SideNum == casterSide)
            {
                continue;
            }
            float distance = Vector3.Distance(this.transform.position, NPC.transform.position);
            if (distance <= 20f)
            {
                //有遮挡，进入下一个目标
                var npcCtr = NPC.GetComponent<CharCtr>();
                // NPCs without a CharCtr are skipped as well as those for which CheckObstacle
                // returns true.
                if (!npcCtr || npcCtr.CheckObstacle(SkillCaster))
                {
                    continue;
                }

                // The strict comparison keeps the earlier NPC from the tag search when two
                // distances are equal.
                if (distance < minDistance)
                {
                    minDistance = distance;
                    target = NPC;
                }
            }
        }
       
        // Null when no NPC qualifies.
        return target;
    }
}
