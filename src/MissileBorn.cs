/*
 * Spawns one missile object picked by weight from ObjectList once the gate camera comes within 30
 * units and BornLazyTime has passed. It then tracks that object until it is destroyed or the
 * player is more than 30 units from it. Update drives it all: it prunes the tracked list, samples
 * range, fires EnterRange or ExitRange on each change, and counts the delay that ends in
 * CreateObject.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Assets.Scripts;
using Assets.Scripts.Model.InstanceModel;
using Lemon;

public class MissileBorn : MonoBehaviour
{
    /// <summary>
    /// Each entry is "objectID:weight": the part before the colon is an EGameObject ID and the part
    /// after is its weight.
    /// </summary>
    public List<string> ObjectList = new List<string>();
    public bool AutoBorn;//是否自动发射
    public float BornLazyTime;//发射延迟
    public bool SureDestory;//是否销毁对象
    private List<GameObject> CreatedObjectList = new List<GameObject>();

    private bool IsBornStart;
    private float CurrentTime;
    private bool EnterOrExitRange;
    private bool IsCreated;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }

        ClearObject();

        // IsCreated is never cleared, so after the first spawn an emptied list destroys the
        // spawner whenever SureDestory is set.
        if (IsCreated)
        {
            if (CreatedObjectList.Count == 0)
            {
                if (SureDestory)
                {
                    Utility.Destroy(gameObject);
                }
            }
        }

        // Range is checked only on every 30th frame, so entering or leaving can be noticed up to
        // 29 frames late.
        if (Time.frameCount % 30 == 0)
        {
            if ((LWeather.GetGateCamera().transform.position - gameObject.transform.position).magnitude < 30)
            {
                if (!EnterOrExitRange)
                {
                    EnterOrExitRange = true;
                    EnterRange();
                }
            }
            else
            {
                if (EnterOrExitRange)
                {
                    EnterOrExitRange = false;
                    ExitRange();
                }
            }
        }

        if (IsBornStart)
        {
            CurrentTime += Time.deltaTime;
            if (CurrentTime >= BornLazyTime)
            {
                IsBornStart = false;
                CreateObject();
            }
        }
    }

    public void CreateObject()
    {
        IsCreated = true;
        int count = 0;
        for (var i = 0; i < ObjectList.Count; i++)
        {
            var number = ObjectList[i].Split(':');
            count += number[1].ToInt();
        }
        // Unity's integer Random.Range excludes its upper bound, so the roll runs from 1 to
        // count-1. With "5:3" and "7:7", count is 10: rolls 1 to 3 pick object 5 and rolls 4 to 9
        // pick object 7.
        var random = Random.Range(1, count);
        GameObject npc = null;
        ERole e = null;
        // A spawner that carries its own CharCtr is the missile's caster; otherwise spawners share
        // one static character found or made by name.
        if (gameObject.GetComponent<CharCtr>() == null)
        {
            npc = GameObject.Find("LaunchMissileShareChar");
            if (npc == null)
            {
                npc = new GameObject();
                npc.layer = 8;
                npc.name = "LaunchMissileShareChar";
                e = LBase.Get<ERole>(8);
                CharCtr charCtr = npc.AddComponent<CharCtr>();
                charCtr.m_RoleName = e.RoleName;
                charCtr.IsStatic = true;
                LPlayerStatus.InitRoleData(npc, 1);
            }
        }
        else
        {
            npc = gameObject;
        }
        for (var i = 0; i < ObjectList.Count; i++)
        {
            var number = ObjectList[i].Split(':');
            var objID = number[0].ToInt();
            random -= number[1].ToInt();
            if (random <= 0)
            {
                var eObject = LBase.Get<EGameObject>(objID);
                Object g = RENNETIXResource.Load("Prefabs/Missiles/MissileObjs/" + eObject.ObjectName);
                if (g == null)
                {
                    Debug.Log("not find missileobj " + eObject.ObjectName);
                }
                else
                {

                    GameObject go = GameObject.Instantiate(g) as GameObject;
                    go.transform.position = gameObject.transform.position;
                    GameObjectBase m = go.GetComponent<GameObjectBase>();
                    if (m == null)
                    {
                        m = go.AddComponent<GameObjectBase>();
                    }

                    m.SkillCaster = npc;
                    m.MissileID = objID;
                    CreatedObjectList.Add(go);
                }
                // The loop stops at the first entry that takes the roll to zero or below, so a
                // call creates at most one object, and none if its prefab fails to load.
                break;
            }
        }
    }

    private void EnterRange()
    {
        // The delay is re-armed only when nothing spawned is still tracked, so coming back into
        // range does not add a second missile.
        if (AutoBorn && !IsBornStart && CreatedObjectList.Count == 0)
        {
            IsBornStart = true;
            CurrentTime = 0;
        }
    }

    private void ExitRange()
    {
        IsBornStart = false;
        CurrentTime = 0;
    }

    private void ClearObject()
    {
        if (LPlayerStatus.GetCurrentPlayer() == null)
        {
            return;
        }

        List<GameObject> destoryL = new List<GameObject>();
        foreach (GameObject o in CreatedObjectList)
        {
            // Entries already destroyed elsewhere are only dropped from the list; live ones
            // farther than 30 units from the player are destroyed here.
            if (o.ToString() == "null" || o == null)
            {
                destoryL.Add(o);
            }
            else
            {
                if (Vector3.Distance(LPlayerStatus.GetCurrentPlayer().transform.position, o.transform.position) > 30)
                {
                    destoryL.Add(o);
                    Utility.Destroy(o);
                }
            }
        }
        // Removal waits until after the loop because changing a List while a foreach walks it
        // throws.
        foreach (GameObject o1 in destoryL)
        {
            CreatedObjectList.Remove(o1);
        }
    }
}
