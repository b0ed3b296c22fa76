/*
 * Holds the runtime combat state of one character: its active statuses, energy transform entries,
 * spawned replisome objects and cooldowns for skills without motion. Each frame, Update checks
 * that a gate camera, a CharCtr and its roleEntity exist and that the object is not a "_Caster".
 * It then counts down interaction and no-motion cooldowns, advances status timers through Status,
 * creates buffer strips while any status is active, and calls CharDead when CurHP is 0. Transform
 * entries are looked up by skill ID and their additive values applied to an IMRoleAttribute.
 * Replisomes are pruned on each add and can have their lifetimes zeroed after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class CharInstanceModel : MonoBehaviour
{
    /// <summary>
    /// Statuses currently on the character; while this list is non-empty, Update asks
    /// Control_MonstersBufferStrip to create a buffer strip every frame.
    /// </summary>
    public List<CharStatusRes> m_CharStatusResList = new List<CharStatusRes>();

    public Color ClothesColor;

    /// <summary>
    /// Start overwrites any value set here or in the Inspector with "weapon_knife_01".
    /// </summary>
    public string Weapon = "";

    /// <summary>
    /// Update reads InteractionCoolingList and CurHP from this, so it must be assigned before the
    /// first frame that gets past the guards.
    /// </summary>
    public IMRole RoleStatus;

    /// <summary>
    /// Untyped list; every method here reads its items with an "as CharStatusEventTransformRes"
    /// cast.
    /// </summary>
    public ArrayList m_CharEnergyTransformList = new ArrayList();

    public Dictionary<int, float> skillInfoList = new Dictionary<int, float>();

    private List<GameObject> allReplisomeList = new List<GameObject>();

    /// <summary>
    /// Cooldowns keyed by skillName. AddCoolingTimeOfNoMotionInfo reuses the first entry with that
    /// name, but SetNoMotionSkillCoolingTimeInfoList appends without checking, so lookups see only
    /// the first match.
    /// </summary>
    private List<SkillCoolTimeInfo> allNoMotionSkillCoolingTimeList = new List<SkillCoolTimeInfo>();

    private void Start()
    {
        Weapon = "weapon_knife_01";
    }

    // Update is called once per frame
    private void Update()
    {
        // The guards run in order, and each one ends the frame early; no cooldown, status or death
        // logic runs until all of them pass.
        if (LWeather.GetGateCamera() == null) return;
        var charCtr = GetComponent<CharCtr>();
        if (charCtr == null) return;
        if (charCtr.roleEntity == null)
        {
            Debug.Log("没找到角色" + gameObject.name + "的实体数据!");
            return;
        }
        // Objects whose name contains "_Caster" skip cooldown ticking, status updates and the
        // death check entirely.
        if (name.Contains("_Caster"))
        {
            return;
        }
        // Interaction cooldowns are in seconds and drop by deltaTime until they reach zero or
        // below.
        for(int i = 0; i < RoleStatus.InteractionCoolingList.Count; i++)
        {
            var interactionCooling = RoleStatus.InteractionCoolingList[i];
            if (interactionCooling.Cooling > 0)
            {
                interactionCooling.Cooling -= Time.deltaTime;
            }
        }
        // SkillCoolTimeInfo is a reference type, so changing skillCoolTime changes the entry in the list.
        // The last step can leave a small negative value, which still counts as ready.
        for (int i = 0; i < allNoMotionSkillCoolingTimeList.Count; i++)
        {
            var skillCoolTime = allNoMotionSkillCoolingTimeList[i];
            if(skillCoolTime.currentCoolingTime > 0)
            {
                skillCoolTime.currentCoolingTime -= Time.deltaTime;
            }
        }
        // Status timers advance before the buffer strip and death checks, so both see this frame's
        // status state.
        Status.UpdateStatusTime(gameObject, this);
        if (m_CharStatusResList.Count > 0)
        {
            Control_MonstersBufferStrip.CreateBufferStripByMonster(this.gameObject);
        }
        // Exact comparison with 0; this runs every frame, so CharDead is called on each Update for
        // as long as CurHP stays 0.
        if(RoleStatus.CurHP == 0)
        {
            charCtr.CharDead();
        }
    }

    public bool IsHaveCurrentStatus(StatusFuncType type)
    {
        return Status.IsHaveCurrentStatusFunc(type, this); 
    }

    /// <summary>
    /// Linear search that returns the first entry whose m_SkillID equals skillID, or null when none
    /// matches.
    /// </summary>
    public CharStatusEventTransformRes GetEnergyTransformInfo(int skillID)
    {
        for(int i=0;i< m_CharEnergyTransformList.Count; i++)
        {
            CharStatusEventTransformRes transformInfo = m_CharEnergyTransformList[i] as CharStatusEventTransformRes;
            if(transformInfo.m_SkillID == skillID)
            {
                return transformInfo;
            }
        }
        return null;
    }
    /// <summary>
    /// Contains is a substring test on m_AddBufferSkill, so skillID 12 also matches a string
    /// holding "112"; the first match wins and null means none.
    /// </summary>
    public CharStatusEventTransformRes GetEnergyTransformAddInfo(int skillID)
    {
        for (int i = 0; i < m_CharEnergyTransformList.Count; i++)
        {
            CharStatusEventTransformRes transformInfo = m_CharEnergyTransformList[i] as CharStatusEventTransformRes;
            if (transformInfo.m_AddBufferSkill.Contains(skillID.ToString()))
            {
                return transformInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds each transform value onto attr and returns it; a null cSet returns attr unchanged. The
    /// int fields take the float truncated toward zero, so 2.9 adds 2 and -2.9 adds -2.
    /// </summary>
    public IMRoleAttribute SetRoleTransformAttribute(IMRoleAttribute attr, CharStatusEventTransformRes cSet)
    {
        if (cSet != null)
        {
            attr.Attack += (int)cSet.m_AttackTransformAdd;
            attr.Defend += (int)cSet.m_DefendTransformAdd;
            attr.Critical += cSet.m_CriticalTransformAdd;
            attr.CriticalStrikeOdds += cSet.m_CriticalStrikeTransformAdd;
            attr.Penetrate += (int)cSet.m_PenetrateTransformAdd;
            attr.Sunder += (int)cSet.m_SunderTransformAdd;
            attr.Tolerance += (int)cSet.m_ToleranceTransformAdd;
            attr.SwordDamageAdd += cSet.m_SwordDamageAddTransformAdd;
            attr.SwordDamageDerate += cSet.m_SwordDamageDerateTransformAdd;
            attr.BlowDamageAdd += cSet.m_BlowDamageAddTransformAdd;
            attr.BlowDamageDerate += cSet.m_BlowDamageDerateTransformAdd;
            attr.EnergyDamageAdd += cSet.m_EnergyDamageAddTransformAdd;
            attr.EnergyDamageDerate += cSet.m_EnergyDamageDerateTransformAdd;
        }
        return attr;
    }

    /// <summary>
    /// Removes only the first entry whose ID matches; an unknown ID leaves the list unchanged.
    /// </summary>
    public void RemoveTransformInfo(string ID)
    {
        CharStatusEventTransformRes cTran = null;
        for (int i = 0; i < m_CharEnergyTransformList.Count; i++)
        {
            CharStatusEventTransformRes transformInfo = m_CharEnergyTransformList[i] as CharStatusEventTransformRes;
            if (transformInfo.ID == ID)
            {
                cTran = transformInfo;
                break;
            }
        }
        if (cTran != null)
        {
            m_CharEnergyTransformList.Remove(cTran);
        }
    }

    /// <summary>
    /// Returns the live list itself, so callers' changes affect this character's replisomes.
    /// </summary>
    public List<GameObject> GetReplisomeList()
    {
        return allReplisomeList;
    }

    /// <summary>
    /// Builds a new list holding only non-null objects that have a ReplisomeObj with ReplisomeType
    /// 2 or 4.
    /// </summary>
    public List<GameObject> GetSpecialReplisomeList()
    {
        List<GameObject> retRepList = new List<GameObject>();

        for (int i = 0; i < allReplisomeList.Count; i++)
        {
            if (allReplisomeList[i] != null && allReplisomeList[i].GetComponent<ReplisomeObj>() != null)
            {
                int repType = allReplisomeList[i].GetComponent<ReplisomeObj>().ReplisomeType;
                if (repType == 2 || repType == 4)
                {
                    retRepList.Add(allReplisomeList[i]);
                }
            }
        }
        return retRepList;
    }

    /// <summary>
    /// Walks backwards so removals don't shift unvisited indices, dropping destroyed, inactive or
    /// ReplisomeObj-less entries before appending repObj; duplicates are not checked.
    /// </summary>
    public void AddReplisome(GameObject repObj)
    {
        for (int i = allReplisomeList.Count - 1; i >= 0; i--)
        {
            if(allReplisomeList[i] == null || !allReplisomeList[i].activeInHierarchy || allReplisomeList[i].GetComponent<ReplisomeObj>() == null)
            {
                RemoveReplisome(allReplisomeList[i]);
            }
        }
        allReplisomeList.Add(repObj);
    }

    public void RemoveReplisome(GameObject repObj)
    {
        allReplisomeList.Remove(repObj);
    }

    /// <summary>
    /// True only when an entry with this name exists and its remaining time is above zero; an
    /// unknown name counts as ready.
    /// </summary>
    public bool IsCoolingTimeOfNoMotionTime(string name)
    {
        var coolTimeInfo = allNoMotionSkillCoolingTimeList.FirstOrDefault((s) => s.skillName == name);
        if (coolTimeInfo != null)
        {
            if(coolTimeInfo.currentCoolingTime > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The skill is looked up under name + "_" + the launcher's real role name; if none is found,
    /// nothing is recorded. The base time is scaled by the status percent, so 10 with -0.2 gives 8.
    /// The result resets an existing entry or adds a new one.
    /// </summary>
    public void AddCoolingTimeOfNoMotionInfo(string name,GameObject Launcher)
    {
        string realRoleName = Launcher.GetComponent<CharCtr>().GetRealRoleName();
        ESkills skill = null;
        if (LSkills.AllMotionList().ContainsKey(name+"_"+ realRoleName)) { 
             skill = LSkills.AllMotionList()[name + "_" + realRoleName];
        }
        if (skill != null)
        {
            double coolingTime = skill.SkillCoolingTime;
            coolingTime = coolingTime + coolingTime * Status.GetSkillCoolingTimePercent(Launcher, skill.ID);
            var coolTimeInfo = allNoMotionSkillCoolingTimeList.FirstOrDefault((s) => s.skillName == name);
            if (coolTimeInfo != null)
            {
                coolTimeInfo.currentCoolingTime = coolingTime;
            }
            else
            {
                coolTimeInfo = new SkillCoolTimeInfo();
                coolTimeInfo.skillName = name;
                coolTimeInfo.currentCoolingTime = coolingTime;
                allNoMotionSkillCoolingTimeList.Add(coolTimeInfo);
            }
        }
    }

    /// <summary>
    /// Returns the live list, which Update keeps counting down.
    /// </summary>
    public List<SkillCoolTimeInfo> GetNoMotionSkillCoolingTimeInfoList()
    {
        return allNoMotionSkillCoolingTimeList;
    }

    /// <summary>
    /// Appends the given entries without merging them with existing names.
    /// </summary>
    public void SetNoMotionSkillCoolingTimeInfoList(List<SkillCoolTimeInfo> list)
    {
        allNoMotionSkillCoolingTimeList.AddRange(list);
    }

    /// <summary>
    /// Coroutine: after the wait, it sets LifeTime to 0 on every replisome that has a ReplisomeObj,
    /// iterating over a copy so that changes to allReplisomeList during the loop can't break the
    /// enumeration.
    /// </summary>
    public IEnumerator DelayClearReplisome(float time)
    {
        yield return new WaitForSeconds(time);
        var replisomeSnapshot = new List<GameObject>();
        replisomeSnapshot.AddRange(allReplisomeList);
        if(replisomeSnapshot.Count > 0)
        {
            foreach (var item in replisomeSnapshot)
            {
                if (item != null && item.GetComponent<ReplisomeObj>() != null) {
                    item.GetComponent<ReplisomeObj>().LifeTime = 0;
                }
            }
        }
    }
}
