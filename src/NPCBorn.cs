/*
 * Spawns one NPC picked by weight from m_MaybeEnemyList, gives it an AI controller set up from the
 * spawner's fields, and keeps it only while the player stays near. CheckRange first shows or hides
 * each tracked NPC by its distance to the player. It then tests whether the player is within 50
 * units and switches the spawner into or out of range on each change. Update works only while in
 * range: it prunes dead entries, waits BornTime and calls CreatNpcRandom once per arming.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lemon;
using UnityEngine;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Assets.Scripts;

public class NPCBorn : MonoBehaviour
{
    /// <summary>
    /// Each entry is "RoleName:lvN:weight"; the default spawns a level 1 Spore with weight 100.
    /// </summary>
    public string[] m_MaybeEnemyList = { "Spore:lv1:100" };
    public ArrayList npc = new ArrayList();
    /// <summary>
    /// Comma overwrites this on every call, so CreatNpcRandom re-splits each entry right before
    /// reading it.
    /// </summary>
    private string[] m_number;
    private int count;
    float time;
    private bool EnterOrExitRange;
    public bool sureDestory;
    [HideInInspector]
    public bool canCreate;
    public float BornTime;
    public bool AutoBorn;
    public bool Backword;
    public float WarnDistanceX;
    public float WarnDistanceY;
    public float ChaseDistanceLimit;
    public Vector3 WorkPosition = Vector3.zero;
    public List<Vector3> WalkGuardPointList = new List<Vector3>();
    private bool CreatedNPC;
    public string ActionModel;
    public List<EGateGameEvent> DeathEvents = new List<EGateGameEvent>();
    public bool IsOnlyUseSelfDrop;//是否固定掉落，如果填写此字段
    public string SelfDropName;
    public bool ShowBossBloodVolume = true;
    private IMObjectBase objStatus;
    /// <summary>
    /// Cleared when the player leaves with nothing tracked, which stops EnterRange from arming
    /// again until ResetStatus sets it back.
    /// </summary>
    private bool EnterRangeCanCreate = true;

    private void Awake()
    {
        Utility.Destroy(GetComponent<BoxCollider>());
    }

    // Use this for initialization
    void Start()
    {
        // Status is kept in map state under this object's name with the "_npcborn" suffix. If the
        // status found here is dead, Update does nothing.
        objStatus = LMapStatus.FindObjectStatus<IMObjectBase>(name, "_npcborn");
    }

    // Update is called once per frame
    void Update()//上层会判断下层是否为空管理 NPC是否为空了
    {
        if (!EnterOrExitRange)
        {
            return;
        }

        if (LGame.IsStop)
        {
            return;
        }

        if (LGame.IsPaused)
        {
            return;
        }

        if (LPlayerStatus.GetCurrentPlayer() == null)
        {
            return;
        }

        if (objStatus != null && objStatus.IsDead)
        {
            return;
        }

        ClearNPC();

        // After a spawn, nothing more is created until EnterRange or ResetStatus clears
        // CreatedNPC. Meanwhile, with sureDestory set, an emptied list records the spawner as dead
        // in map state.
        if (CreatedNPC)
        {
            if (sureDestory)
            {
                if (npc.Count == 0)
                {
                    LMapStatus.ChangeObjectStatus(new IMObjectBase() { Name = gameObject.name, IsDead = true }, true, "_npcborn");
                }
            }

            return;
        }

        if (!canCreate)
        {
            return;
        }

        time += Time.deltaTime;
        if (time >= BornTime)
        {
            canCreate = false;
            CreatNpcRandom();
        }
    }

    public void CreatNpcRandom()
    {
        CreatedNPC = true;
        count = 0;
        for (var i = 0; i < m_MaybeEnemyList.Length; i++)
        {
            Comma(m_MaybeEnemyList[i]);
            count += m_number[2].ToInt();
        }
        // The integer roll runs from 1 to count-1. With weights 30 and 70, rolls 1 to 30 pick the
        // first entry and 31 to 99 the second.
        var random = Random.Range(1, count);
        for (var i = 0; i < m_MaybeEnemyList.Length; i++)
        {
            Comma(m_MaybeEnemyList[i]);
            random -= m_number[2].ToInt();
            if (random <= 0)
            {
                var npcName = ""; 
                npcName = m_number[0];
                // "lv3" becomes "3" once leading l and v characters are trimmed, and the
                // difficulty level is added before clamping to the role's range. For example, lv3
                // with difficulty 2 gives 5, which becomes 4 if the role only defines levels 1 to
                // 4.
                var level = m_number[1].ToLower().TrimStart('l', 'v').ToInt();
                level += SingletonBase<StatusManager>.Instance.GStatus.DifficultyLevel;
                var eRole = LObjectIndex.GetRoleByRoleName(npcName);
                var minLvSet = eRole.LevelModelList.Min(c => c.Level);
                var maxLvSet = eRole.LevelModelList.Max(c => c.Level);

                if(level > maxLvSet)
                {
                    level = maxLvSet;
                }
                if (level < minLvSet)
                {
                    level = minLvSet;
                }

                

                time = 0;
                // This local npc hides the list field, which is reached below as this.npc.
                GameObject npc = LMapStatus.CreateChar(LMapStatus.GetCurrentGateController(), npcName, null, level, "StandBy");
                if (npc != null)
                {
                    npc.transform.parent = gameObject.transform.parent;
                    npc.transform.localPosition = gameObject.transform.localPosition;
                    npc.transform.localRotation = gameObject.transform.localRotation;
                    npc.tag = "NPC";
                    npc.SetActive(true);
                    npc.GetComponent<CharCtr>().InitCharForword();
                    this.npc.Add(npc);
                    // Spawned characters are driven only by AI: any player controller is removed,
                    // and an AI controller is added if missing and given the spawner's settings.
                    if (npc.GetComponent<PlayerController>() != null)
                    {
                        Utility.Destroy(npc.GetComponent<PlayerController>());
                    }

                    AIContorller AI = npc.GetComponent<AIContorller>();
                    if (AI == null)
                    {
                        AI = npc.AddComponent<AIContorller>();//给每个NPC都添加一个AI模块
                    }
                    AI.enabled = true;//激活AI模块
                    AI.WarnDistanceX = WarnDistanceX;
                    AI.WarnDistanceY = WarnDistanceY;
                    AI.ChaseDistanceLimit = ChaseDistanceLimit;
                    AI.DeathEvents = DeathEvents;
                    AI.IsOnlyUseSelfDrop = IsOnlyUseSelfDrop;
                    AI.SelfDropName = SelfDropName;
                    AI.IsNpcBorn = true;
                    AI.ShowBossBloodVolume = ShowBossBloodVolume;

                    // Work position, guard route and action model are applied only when the list
                    // has a single entry.
                    if (m_MaybeEnemyList.Length == 1)
                    {
                        AI.WorkPosition = WorkPosition;
                        AI.WalkGuardPointList = WalkGuardPointList;
                        AI.AppointModel = ActionModel.Trim();
                    }
                    else
                    {
                        if (WorkPosition!=Vector3.zero ||
                            WalkGuardPointList.Count != 0 ||
                            !string.IsNullOrEmpty(ActionModel))
                        {
                            Debug.Log(gameObject.name + " 刷怪列表是多个，工作地点、巡逻位置、行为模型不会被应用！");
                        }
                    }

                    // Both branches stop after one spawn; AI.Born is called only when AutoBorn is
                    // off.
                    if (AutoBorn)
                    {
                        break;
                    }
                    else
                    {
                        AI.Born();
                        break;
                    }
                }
                else
                {
                    Debug.Log("Can not Instantiate enemy" + npcName);
                    break;
                }
            }
        }
    }

    public string[] Comma(string c)
    {
        m_number = c.Split(new[] {":"}, System.StringSplitOptions.None);
        return m_number;
    }

    /// <summary>
    /// 检查刷怪区域是否有玩家，如果有玩家可以创建怪物
    /// </summary>
    public void CheckRange()
    {
        if (LPlayerStatus.GetCurrentPlayer() == null)
        {
            return;
        }

        // Visibility is updated before the range test, so ExitRange sees NPCs hidden by distance
        // as inactive.
        DisableCreatedNPC();

        if ((LPlayerStatus.GetCurrentPlayer().transform.position - gameObject.transform.position).magnitude < 50)
        {
            EnterRange();
        }
        else
        {
            ExitRange();
        }
    }

    private void EnterRange()
    {
        if (EnterOrExitRange)
        {
            return;
        }

        EnterOrExitRange = true;
        if (AutoBorn && npc.Count == 0 && EnterRangeCanCreate)
        {
            canCreate = true;
            CreatedNPC = false;
            time = 0;
        }
    }

    private void ExitRange()//人物走出去以后销毁怪物
    {
        if (!EnterOrExitRange)
        {
            return;
        }

        EnterOrExitRange = false;

        if (LPlayerStatus.GetCurrentPlayer() == null)
        {
            return;
        }

        // If any tracked NPC is still active with a CharCtr, it is kept alive and the list is left
        // intact, although the spawner is already marked out of range.
        bool needDestoryAllNPC = true;
        for (int i = 0; i < npc.Count; i++)
        {
            GameObject n = (GameObject)npc[i];
            if (n && n.GetComponent<CharCtr>() != null && n.activeInHierarchy)
            {
                needDestoryAllNPC = false;
                break;
            }
        }
        if (!needDestoryAllNPC)
        {
            return;
        }

        
        // A non-empty list here means the spawned NPCs are only hidden, so they are destroyed and
        // may respawn on return. An empty list means they were killed or lost, so no respawn is
        // allowed.
        if (npc.Count > 0)
        {
            EnterRangeCanCreate = true;
        }
        else
        {
            EnterRangeCanCreate = false;
        }

        for (int i = 0; i < npc.Count; i++)
        {
            GameObject n = (GameObject)npc[i];
            if (n && n.GetComponent<CharCtr>() != null)
            {
                n.GetComponent<CharCtr>().DestoryChar();
            }
        }
        npc.Clear();
    }

    private void ClearNPC()
    {
        if (npc.Count == 0)
        {
            return;
        }

        if (LPlayerStatus.GetCurrentPlayer() == null)
        {
            return;
        }

        List<GameObject> destoryL = new List<GameObject>();
        for (int i = 0; i < npc.Count; i++)
        {
            GameObject obj = npc[i] as GameObject;
            // A destroyed Unity object is not a null reference but still compares equal to null,
            // so both forms count as gone.
            if (obj == null || !obj)
            {
                destoryL.Add(obj);
            }
            else
            {
                GameObject npcObj = obj as GameObject;
                // An NPC whose CharCtr or role data is gone is dropped from tracking, not
                // destroyed.
                if (npcObj.GetComponent<CharCtr>() == null ||npcObj.GetComponent<CharCtr>().roleEntity == null)
                {
                    destoryL.Add(npcObj);
                }
            }
        }

        if (destoryL.Count == 0)
        {
            return;
        }

        for (int i = 0; i < destoryL.Count; i++)
        {
            npc.Remove(destoryL[i]);
        }
    }

    private void DisableCreatedNPC()
    {
        Vector3 playerPos = LPlayerStatus.GetCurrentPlayer().transform.position;
        for (int i = 0; i < npc.Count; i++)
        {
            GameObject c = npc[i] as GameObject;
            if (c == null)
            {
                continue;
            }

            if (!c || !(bool)c)
            {
                continue;
            }

            // Defaults of 25 horizontally and 8 vertically apply unless the role supplies its own.
            // Under the defaults, an NPC 30 units to the player's side is hidden and is shown
            // again within 25.
            float disableDistance = 25f;
            float disableDistanceY = 8f;
            if (c.GetComponent<CharCtr>() != null && c.GetComponent<CharCtr>().roleEntity!=null)
            {
                disableDistance = c.GetComponent<CharCtr>().roleEntity.DisableDistance;
                disableDistanceY = c.GetComponent<CharCtr>().roleEntity.DisableDistanceY;
            }

            if (Mathf.Abs(c.transform.position.x - playerPos.x) > disableDistance ||
                Mathf.Abs(c.transform.position.y - playerPos.y) > disableDistanceY)
            {
                c.SetActive(false);
            }
            else
            {
                c.SetActive(true);
            }
        }
    }

    public void ResetStatus()
    {
        // A spawner with live NPCs is left as it is.
        if (npc.Count > 0)
        {
            return;
        }

        // This local hides the field of the same name. The reset clears the dead mark and rearms
        // every spawn flag, but a spawn still waits for the spawner to be in range.
        IMObjectBase objStatus = LMapStatus.FindObjectStatus<IMObjectBase>(name, "_npcborn");
        objStatus.IsDead = false;
        canCreate = true;
        CreatedNPC = false;
        EnterRangeCanCreate = true;
    }
}
