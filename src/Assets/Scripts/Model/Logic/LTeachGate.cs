/*
 * Runs the tutorial stage in three steps. OpenTeachGate marks the tutorial as active, forces the
 * stage name and picks a step from 1 to 20 based on saved progress. TeachBegin swaps the player's
 * saved role status for a boosted copy, opens masteries, binds skills and adds an HP lock.
 * TeachEnd saves progress, puts the original status back, warps to the gate chosen at open time
 * and removes the lock. The calls must come in that order, because TeachEnd relies on
 * BeforeEnterTeach and AfterTeachToGate having been set earlier.
 */
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Lemon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 关卡逻辑
    /// </summary>
    public class LTeachGate
    {
        /// <summary>
        /// Created lazily on the first read of Instance and reused after that; the public
        /// constructor still allows separate instances with their own state.
        /// </summary>
        static LTeachGate _Instance;
        public static LTeachGate Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new LTeachGate();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The loop stops before 21, so _IndexList holds 1 to 20. This is the range
        /// CurrentTeachIndex is clamped to.
        /// </summary>
        public LTeachGate()
        {
            for (int i = 1; i < 21; i++)
            {
                _IndexList.Add(i);
            }
        }

        /// <summary>
        /// 是否正在教学；控制锁血
        /// </summary>
        bool _InTeach = false;
        public bool InTeach
        {
            get { return _InTeach; }
        }

        /// <summary>
        /// Chosen by OpenTeachGate and written back to the saved TeachGateIndex by TeachEnd.
        /// </summary>
        int _CurrentTeachIndex = 0;
        public int CurrentTeachIndex
        {
            get { return _CurrentTeachIndex; }
        }
        int _TaskID = 0;
        string _StatusID;

        /// <summary>
        /// 当前教学状态
        /// </summary>
        public string StatusID
        {
            get { return _StatusID; }
        }

        /// <summary>
        /// The gate TeachEnd warps to. It is reset to 0 afterwards.
        /// </summary>
        public int AfterTeachToGate = 0;

        List<int> _IndexList = new List<int>();
        /// <summary>
        /// The role status in use before TeachBegin. TeachEnd puts it back and then clears it.
        /// </summary>
        public IMRole BeforeEnterTeach;

        /// <summary>
        /// 进入教学关，并生成关卡索引
        /// </summary>
        public void OpenTeachGate(ref string stageName, int afterTeachToGate, string statusid)
        {
            _StatusID = statusid;
            _InTeach = true;
            // stageName is passed by ref, so the caller's stage is always replaced with this one
            // tutorial stage, whatever it held before.
            stageName = "Teach01";
            AfterTeachToGate = afterTeachToGate;
            int teachIndex = SingletonBase<StatusManager>.Instance.GStatus.TeachGateIndex;
            // Advances to the step after the saved progress, clamped to the list. A saved 0 gives
            // 1 and a saved 5 gives 6. A saved 20 gives 21, which is not in the list, so Last()
            // returns 20 and the final step repeats.
            if (!_IndexList.Any(c => c == teachIndex + 1))
            {
                _CurrentTeachIndex = _IndexList.Last();
            }
            else
            {
                _CurrentTeachIndex = teachIndex + 1;
            }
        }

        /// <summary>
        /// 开始教程
        /// </summary>
        /// <param name="xi">等级</param>
        /// <param name="skillIds">角色技能</param>
        /// <param name="taskId">任务Id</param>
        public void TeachBegin(int xi, string skillIds, int taskId)
        {
            _TaskID = taskId;
            BeforeEnterTeach = LPlayerStatus.GetCurrentPlayerStatus();
            // The JSON round trip builds an independent copy, so the boosts applied to ms never
            // reach the snapshot that TeachEnd restores.
            IMRole ms = Newtonsoft.Json.JsonConvert.DeserializeObject<IMRole>(Newtonsoft.Json.JsonConvert.SerializeObject(BeforeEnterTeach));
            ms.MasteryNum = 1000000;
            ms.CanExcutorQE = true;
            StatusManager tempStatusManager = SingletonBase<StatusManager>.Instance;
            if (BeforeEnterTeach != null)
            {
                // The old status is removed before the copy is added, so the list holds only the
                // copy and not both.
                tempStatusManager.GStatus.RoleStatusList.Remove(BeforeEnterTeach);
            }
            tempStatusManager.GStatus.RoleStatusList.Add(ms);

            // The live character is pointed at the copy too, so in-game code reads the boosted
            // status.
            LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>().RoleStatus = ms;

            ERole roleEntity = LBase.Get<ERole>(ms.RoleID);
            ETask te = LBase.Get<ETask>(_TaskID);
            if (te != null)
            {
                LPlayerTaskStatus.AddTaskTemplate(te);
            }

            //开启技能强化
            foreach (ESkillMastery worldRecord in LBase.Query<ESkillMastery>(c => c.RoleName == roleEntity.RoleName && c.MasteryNum == xi).OrderBy(c => c.Location).ToList())
            {
                // Records are taken in Location order. The passive index is the last '|'-separated
                // number, so "3|7" gives 7; an empty ChoosablePassivity keeps 0.
                int passiveSkillIndex = 0;
                if (!string.IsNullOrEmpty(worldRecord.ChoosablePassivity))
                {
                    passiveSkillIndex = worldRecord.ChoosablePassivity.Split('|').LastOrDefault().ToInt();
                }
                LSkillMastery.OpenMastery(ms, worldRecord.ID, passiveSkillIndex);
            }
            Dictionary<int, InputCode> skillEmphasises = new Dictionary<int, InputCode>();

            //开启技能
            if (!string.IsNullOrEmpty(skillIds))
            {
                // skillIds has the form "id*Name|id*Name". A repeated id makes Dictionary.Add
                // throw, and a Name not in InputCode makes Enum.Parse throw; either happens after
                // the status swap has already been done.
                foreach (string str2 in skillIds.Split('|'))
                {
                    string[] strArray = str2.Split('*');
                    skillEmphasises.Add(strArray[0].ToInt(), (InputCode)Enum.Parse(typeof(InputCode), strArray[1]));
                }
            }
            foreach (KeyValuePair<int, InputCode> pair in skillEmphasises)
            {
                ESkills skill = LBase.Get<ESkills>(pair.Key);
                if (skill == null)
                {
                    // Ids with no skill record are skipped silently.
                    continue;
                }

                // Any existing entry for the same skill is removed first, so each skill appears
                // once and is bound to the new command.
                IMRoleSkillCast skillCast = ms.SkillCastList.FirstOrDefault(c => c.SkillID == skill.ID);
                if (skillCast != null)
                {
                    ms.SkillCastList.Remove(skillCast);
                }
                ms.SkillCastList.Add(new IMRoleSkillCast()
                {
                    EmphasisID = 0,
                    Index = 0,
                    ComboType = skill.CastingRange + ":" + skill.ID, //技能类型的唯一标识
                    CommandID = (int)pair.Value,
                    SkillID = skill.ID,  //技能ID 
                    SkillCode = skill.GetSkillCode(), //技能码
                    CastRange = skill.CastingRange, //技能释放方向 1前方 2后方 3向上
                    CurrentCoolingTime = 0, //当前冷却时间
                    DisplayGroup = skill.ID,
                    IsEnable = true,
                    InherentSkillsOrder = skill.InherentSkillOrder
                });
            }
            // The lock is added only if missing, so calling TeachBegin again does not stack locks;
            // TeachEnd destroys it.
            if (LPlayerStatus.GetCurrentPlayer().GetComponent<CharHPLock>() == null)
            {
                LPlayerStatus.GetCurrentPlayer().AddComponent<CharHPLock>();
            }
        }


        /// <summary>
        /// 教程结束，传送到教程后的关卡
        /// </summary>
        public void TeachEnd()
        {
            _InTeach = false;
            //将状态保存
            SingletonBase<StatusManager>.Instance.GStatus.TeachGateIndex = _CurrentTeachIndex;
            // Whatever status is current is removed (the tutorial copy, after TeachBegin), and the
            // pre-tutorial snapshot is added back and reattached to the character.
            SingletonBase<StatusManager>.Instance.GStatus.RoleStatusList.Remove(LPlayerStatus.GetCurrentPlayerStatus());
            SingletonBase<StatusManager>.Instance.GStatus.RoleStatusList.Add(BeforeEnterTeach);
            LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>().RoleStatus = BeforeEnterTeach;
            // The warp carries the status id given to OpenTeachGate. The fields are cleared
            // afterwards so a later tutorial starts fresh.
            LMapStatus.WarpGateStart(AfterTeachToGate, Vector3.zero, true, false, _StatusID);
            Utility.Destroy(LPlayerStatus.GetCurrentPlayer().GetComponent<CharHPLock>());
            AfterTeachToGate = 0;
            BeforeEnterTeach = null;
        }
    }
}
