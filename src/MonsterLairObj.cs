/*
 * Defines spawn entries and a lair that spawns them on a frame timeline. Each Update, once the
 * lair is triggered, advances a clock in seconds and converts it to a standard-frame number. It
 * then handles every frame not yet handled, and each handled frame starts a CreateMonster
 * coroutine for the entries born on it. When no AIContorller remains under the parent after a
 * wave, the clock jumps to the next entry's frame. m_SpawningCount counts running coroutines,
 * while LastFrameExcuted and BornMonsters carry progress between frames.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;

public class MonsterObj
{
    /// <summary>
    /// Spawn time in standard frames; multiplied by Utility.GetStandardFrameTime() to compare with
    /// CurrentLifeTime in seconds.
    /// </summary>
    public int BornFrame { get; set; }
    /// <summary>
    /// Vector3.zero means "near the player": the spawn goes 10 units from the current player
    /// instead of to this point.
    /// </summary>
    public Vector3 BornPosition { get; set; }
    public string CharName { get; set; }
    public int Count { get; set; }
    public string ActionModel { get; set; }
    public int WarningDistanceX { get; set; }
    public int WarningDistanceY { get; set; }
}

/// <summary>
/// Spawns timed monster waves once the player enters its trigger, capped at MaxCount live monsters,
/// and destroys itself 60 frames after the last wave once every wave has finished spawning.
/// </summary>
public class MonsterLairObj : MonoBehaviour
{
    public List<MonsterObj> MonsterObjs = new List<MonsterObj>();
    public int MaxCount = 50;
    /// <summary>
    /// Last frame already handled; the loop resumes at the next frame so no frame runs twice.
    /// </summary>
    private int LastFrameExcuted;
    private float CurrentLifeTime;
    private bool m_IsTriggered;
    private readonly List<GameObject> BornMonsters = new List<GameObject>();
    private bool IsEventExcuted;
    /// <summary>
    /// Incremented at the start of each CreateMonster and decremented at its end; the lair waits
    /// for zero before destroying itself.
    /// </summary>
    private int m_SpawningCount;

    // Use this for initialization
    private void Start()
    {
        var boxCollider = GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider>();
        }
        boxCollider.isTrigger = true;
        gameObject.layer = (int)GameLayer.LayerEvent;
    }

    /// <summary>Deactivating stops the spawn coroutines, so none is counted as still spawning.</summary>
    private void OnDisable()
    {
        m_SpawningCount = 0;
    }

    // Update is called once per frame
    private void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }
        if (!m_IsTriggered)
        {
            return;
        }
        // More than MaxCount live spawns freezes the clock; at exactly MaxCount it still runs, but
        // the loop below holds back frames that have entries.
        if (BornMonstersNum() > MaxCount)
        {
            return;
        }
        CurrentLifeTime += Time.deltaTime;
        //当前上场的敌人已经BOY了，下一波开始
        if (IsEventExcuted && transform.parent.GetComponentsInChildren<AIContorller>(true).Length == 0)
        {
            // Counts AIContorller components anywhere under the parent, inactive ones included.
            // Example: frame time 0.02 s, clock 1.0 s, next entry at frame 100, so time = 2.0 and
            // the clock jumps to 2.0.
            var obj = MonsterObjs.Where(c => c.BornFrame * Utility.GetStandardFrameTime() >= CurrentLifeTime).OrderBy(c => c.BornFrame).FirstOrDefault();
            if(obj!=null)
            {
                var time = obj.BornFrame * Utility.GetStandardFrameTime();
                if (time > CurrentLifeTime)
                {
                    CurrentLifeTime = time;
                }
            }
        }
        // Example: 0.05 s / 0.02 s = 2.5, floored to frame 2.
        var currentFrame = (int)Mathf.Floor(CurrentLifeTime / Utility.GetStandardFrameTime());
        for (var i = LastFrameExcuted + 1; i <= currentFrame; i++)
        {
            LastFrameExcuted = i;
            // While MaxCount monsters are alive, a frame with entries is rolled back and retried
            // on a later Update; frames without entries still pass.
            if (MonsterObjs.Count(c => c.BornFrame == LastFrameExcuted) > 0 && BornMonstersNum() >= MaxCount)
            {
                LastFrameExcuted = LastFrameExcuted - 1;
                break;
            }
            // Runs for empty frames as well; CreateMonster over an empty list finishes without
            // yielding, so m_SpawningCount goes up and back down at once.
            ExcuteEvent(i);
        }
        // Needs at least one entry, since Max throws on an empty list.
        if (m_SpawningCount == 0 && LastFrameExcuted >= MonsterObjs.Max(c => c.BornFrame) + 60)
        {
            Utility.Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (LGame.IsStop)
        {
            return;
        }
        if (collider.gameObject.tag == "Player")
        {
            m_IsTriggered = true;
        }
    }

    private void ExcuteEvent(int frameID)
    {
        var objs = MonsterObjs.Where(c => c.BornFrame == frameID).ToList();
        StartCoroutine(CreateMonster(objs));
        if (objs.Count > 0)
        {
            // Set only once a frame really had entries, so the wave jump in Update waits for the
            // first wave.
            IsEventExcuted = true;
        }
    }

    private int BornMonstersNum()
    {
        // Destroyed, inactive or AI-less spawns drop out of the count, but they stay in the list.
        return BornMonsters.Count(c => c != null && c.ToString() != "null" && c.activeSelf && c.GetComponent<AIContorller>() != null);
    }

    private IEnumerator CreateMonster(List<MonsterObj> monsters)
    {
        m_SpawningCount++;
        foreach (var m in monsters)
        {
            for (var i = 0; i < m.Count; i++)
            {
                GameObject obj = LMapStatus.CreateChar(LMapStatus.GetCurrentGateController(), m.CharName, null, StatusManager.Instance.GStatus.DifficultyLevel, "StandBy");
                if (obj == null)
                {
                    Debug.Log("不能创建NPC：" + m.CharName);
                }
                else
                {
                    BornMonsters.Add(obj);
                    obj.SetActive(true);
                    // Moves the spawn under the lair's parent, where Update's AIContorller search
                    // finds it.
                    obj.transform.parent = gameObject.transform.parent;
                    if (m.BornPosition == Vector3.zero)
                    {
                        var currentObj = LPlayerStatus.GetCurrentPlayer();
                        if (currentObj != null)
                        {
                            var CurrentPos = currentObj.transform.position;
                            // Spawns behind the facing direction, 10 units to -x if IsCharForword
                            // is true, else to +x; y comes from the zero BornPosition, so it is 0.
                            if (currentObj.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
                            {
                                obj.transform.position = new Vector3(CurrentPos.x - 10, m.BornPosition.y, 0);
                            }
                            else
                            {
                                obj.transform.position = new Vector3(CurrentPos.x + 10, m.BornPosition.y, 0);
                            }
                        }
                    }
                    else
                    {
                        //注意小怪位置是否靠近最近的Collider
                        obj.transform.position = new Vector3(UnityEngine.Random.Range(m.BornPosition.x - 0.5f, m.BornPosition.x + 0.5f), m.BornPosition.y, m.BornPosition.z);
                    }

                    obj.tag = "NPC";
                    // Turns the character into an NPC by removing any PlayerController, making
                    // sure an AIContorller exists and configuring it before Born().
                    if (obj.GetComponent<PlayerController>() != null)
                    {
                        Utility.Destroy(obj.GetComponent<PlayerController>());
                    }
                    AIContorller ai = obj.GetComponent<AIContorller>();
                    if (ai == null)
                    {
                        ai = obj.AddComponent<AIContorller>();
                    }
                    obj.GetComponent<CharCtr>().InitPlayStandBy = false;
                    ai.enabled = true;
                    ai.AppointModel = m.ActionModel;
                    ai.WarnDistanceX = m.WarningDistanceX;
                    ai.WarnDistanceY = m.WarningDistanceY;
                    ai.Born();
                }
                // Waits 0.1 to 0.3 s after each attempt, failed creations included.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
            }
        }
        m_SpawningCount--;
    }
}
