/*
 * Links a launcher to several targets with line effects and then evens out HP between them. Init
 * spawns one Node per target, starting at an OriginNode under the launcher's spine point. Update
 * first slides each node from the origin to its target over connTime. In one frame it then heals
 * the launcher and moves each target's HP by its gap to a shared average, and afterwards shrinks
 * the lines each frame before the component destroys itself. OnDestroy removes the nodes and the
 * origin.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class LifeConnectionCtr : MonoBehaviour
{
    private GameObject m_Father;
    private List<GameObject> m_TargetObjs;
    /// <summary>
    /// Seconds the lines take to travel from the origin to the targets.
    /// </summary>
    private float connTime = 0.5f;
    private float connBackTime = 3f;//回复持续时间
    /// <summary>
    /// The child found with Utility.FindChild on the launcher and on every target; it anchors the
    /// lines and the effects.
    /// </summary>
    private string PointName = "Bip001 Spine2";
    private string EffName;
    private List<GameObject> m_ConnNode;
    private GameObject OriginNode;
    private float currentConnTime;
    /// <summary>
    /// False while the lines extend, true while they retract after the HP exchange.
    /// </summary>
    private bool isBack;
    /// <summary>
    /// Update does nothing until Init sets this.
    /// </summary>
    private bool isInit;
    /// <summary>
    /// Amount taken off each line's lineScale per frame during retraction.
    /// </summary>
    private float DeltBack;

    void Start()
    {
    }

    void Update()
    {
        if (!isInit) return;
        if (!this.gameObject.activeSelf)
        {
            Utility.Destroy(this);
        }
        currentConnTime += Time.deltaTime;
        bool isFinish = true;//完成这一桢操作
        if (!isBack)
        {
            for (int i = 0; i < m_TargetObjs.Count; i++)
            {
                // Missing or inactive targets lose their node but do not hold up completion. If
                // all of them are gone, isFinish stays true and the exchange runs at once with no
                // targets.
                if (m_TargetObjs[i] && m_TargetObjs[i].activeSelf)
                {
                    //更新连线的位置
                    Vector3 tempPos = Utility.FindChild(m_TargetObjs[i].transform, PointName).position;
                    // The lines reach the targets when currentConnTime reaches connTime, at which
                    // point Lerp's t clamps to 1 and the line's end is at the target (within rounding).
                    m_ConnNode[i].transform.position = Vector3.Lerp(OriginNode.transform.position, tempPos, currentConnTime / connTime);
                    if (m_ConnNode[i].transform.position != tempPos)
                    {
                        isFinish = false;
                    }
                }
                else
                {
                    Utility.Destroy(m_ConnNode[i]);
                }
            }
            if (isFinish)
            {
                // The launcher counts as one share: live targets with 300 and 600 HP give 900 / 3
                // = 300, which the launcher gains. The result is truncated (1000 / 3 gives 333),
                // and with no live targets the share is 0.
                int totimesHP = 0;
                int count = 0;
                for (int i = 0; i < m_TargetObjs.Count; i++)
                {
                    if (m_TargetObjs[i] && m_TargetObjs[i].activeSelf)
                    {
                        count++;
                        totimesHP += m_TargetObjs[i].GetComponent<CharInstanceModel>().RoleStatus.CurHP;
                    }
                }

                //主角回血
                int changeHP = (int)((float)totimesHP / (count + 1));
                m_Father.GetComponent<CharInstanceModel>().RoleStatus.AddCurHP(changeHP);
                SkillEventsAct.HpFace(3, m_Father.transform.position, changeHP, false, m_Father);
                if (!string.IsNullOrEmpty(EffName))
                {
                    Effect.PlayEffectByBindObj(EffName, m_Father, true, false, PointName);
                }

                //绑定的怪物扣血
                for (int i = 0; i < m_TargetObjs.Count; i++)
                {
                    if (m_TargetObjs[i] && m_TargetObjs[i].activeSelf)
                    {
                        // damageHP is the gap from the target's HP to the share: 300 - 600 = -300
                        // lowers the second target to 300, 300 - 300 = 0 leaves the first
                        // unchanged, and a target below the share gains HP.
                        int damageHP = changeHP - m_TargetObjs[i].GetComponent<CharInstanceModel>().RoleStatus.CurHP;
                        // When GetWillHP reports 0 or less, HP is not changed here; DeadTagger
                        // fires with damageHP only if the target has that status.
                        if (m_TargetObjs[i].GetComponent<CharInstanceModel>().RoleStatus.GetWillHP(damageHP) <= 0)
                        {
                            List<object> args = new List<object>();
                            args.Add(damageHP);
                            if (m_TargetObjs[i].GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.DeadTagger))
                            {
                                Status.TriggerStatus(StatusFuncType.DeadTagger, m_TargetObjs[i], m_TargetObjs[i], args);
                            }
                        }
                        else
                        {
                            m_TargetObjs[i].GetComponent<CharInstanceModel>().RoleStatus.AddCurHP(damageHP);
                        }
                        // Positive changes show with the same HpFace kind as the launcher's heal;
                        // zero and negative ones show with kind 1.
                        if (damageHP > 0)
                        {
                            SkillEventsAct.HpFace(3, m_TargetObjs[i].transform.position, damageHP, false, m_TargetObjs[i]);
                        }
                        else
                        {
                            SkillEventsAct.HpFace(1, m_TargetObjs[i].transform.position, damageHP, false, m_TargetObjs[i]);
                        }
                        if (!string.IsNullOrEmpty(EffName))
                        {
                            Effect.PlayEffectByBindObj(EffName, m_TargetObjs[i], true, false, PointName);
                        }
                    }
                }

                //重置数据
                isBack = true;
                // Switches to the retract phase; the return skips the retract step in this frame.
                currentConnTime = 0;
                return;
            }
        }
        else
        {
            //收回连线
            for (int i = 0; i < m_TargetObjs.Count; i++)
            {
                // Nodes now sit on their targets, and each lineScale drops by DeltBack per frame.
                // The component destroys itself once every live line is at 0 or below.
                if (m_TargetObjs[i] && m_TargetObjs[i].activeSelf)
                {
                    //更新连线的位置
                    m_ConnNode[i].transform.position = Utility.FindChild(m_TargetObjs[i].transform, PointName).position;
                    m_ConnNode[i].GetComponent<LighteningScript>().lineScale -= DeltBack;
                    if (m_ConnNode[i].GetComponent<LighteningScript>().lineScale > 0)
                    {
                        isFinish = false;
                    }
                }
                else
                {
                    Utility.Destroy(m_ConnNode[i]);
                }
            }

            if (isFinish)
            {
                Utility.Destroy(this);
            }
        }
    }

    /// <summary>
    /// Runs however the component ends, so the nodes and the origin go with it; m_ConnNode is null
    /// if Init never ran.
    /// </summary>
    void OnDestroy()
    {
        if (m_ConnNode != null)
        {
            for (int i = 0; i < m_ConnNode.Count; i++)
            {
                Utility.Destroy(m_ConnNode[i]);
            }
        }
        if (OriginNode)
        {
            Utility.Destroy(OriginNode);
        }
    }

    /// <summary>
    /// 连线
    /// </summary>
    /// <param name="launcher"></param>
    /// <param name="objList"></param>
    /// <param name="effName"></param>
    public void Init(GameObject launcher, List<GameObject> objList, string effName, float time)
    {
        // Only a positive time replaces the default connBackTime.
        if (time > 0)
        {
            connBackTime = time;
        }

        EffName = effName;

        m_Father = launcher;

        OriginNode = new GameObject();
        OriginNode.name = "OriginNode";
        // OriginNode is parented to the launcher's PointName child, so the lines start there and
        // follow the launcher.
        Transform father = Utility.FindChild(launcher.transform, PointName);
        OriginNode.transform.parent = father;
        OriginNode.transform.localPosition = Vector3.zero;


        m_ConnNode = new List<GameObject>();
        // m_TargetObjs is the caller's list itself, and node i belongs to target i throughout
        // Update.
        m_TargetObjs = objList;
        for (int i = 0; i < objList.Count; i++)
        {
            var ConnNode = Object.Instantiate(RENNETIXResource.Load("Prefabs/Effects/Bone point/Node") as GameObject);
            ConnNode.transform.position = OriginNode.transform.position;
            // Every node starts at the origin with its LighteningScript target set to OriginNode;
            // Update later moves node i onto target i.
            ConnNode.GetComponent<LighteningScript>().target = OriginNode;
            ConnNode.name = "end" + i;
            ConnNode.SetActive(true);
            m_ConnNode.Add(ConnNode);
        }

        // The retract step is per frame: lineScale 1 and connBackTime 3 give 1 / 180 per frame,
        // about 3 s at 60 frames per second. An empty objList throws here, since node 0 is read.
        var LineScale = m_ConnNode[0].GetComponent<LighteningScript>().lineScale;
        DeltBack = LineScale / (connBackTime * 60);
        isInit = true;
    }
}
