/*
 * Temporary skill-spawned zone that destroys itself, and an optional companion sphere, when its
 * time runs out. When created with isClear true, it destroys each frame every GameObjectBase
 * within distance of it. For each AreaDetectionCtr whose x extent overlaps the zone's, it removes
 * one HPChange event when that area's caster differs and stands at least distance away
 * horizontally. Init must be called before Update to set these values.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

/// <summary>
/// 技能碰撞物体，用来分析碰撞内容并送给母技能
/// </summary>
public class SkillObstacleCtr : MonoBehaviour
{
    private float distance;

    private GameObject m_Father;

    private GameObject Sphere;
	/// <summary>
	/// Remaining lifetime in scaled seconds.
	/// </summary>
	private float time;
	private bool isDefendFar;
    // Use this for initialization
    void Start()
    {
    }

	public void Init(float range,GameObject caster,float Time,bool isClear,GameObject sphere)
    {
        distance = range;
        m_Father = caster;
        time = Time;
		isDefendFar = isClear;
        Sphere = sphere;
    }

    public GameObject GetFather()
    {
        return m_Father;
    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }
        time -= Time.deltaTime;
        if(time <= 0)
        {
            Utility.Destroy(this.gameObject);
            if(Sphere != null)
            {
                Utility.Destroy(Sphere);
            }
            return;
        }

        if (!isDefendFar)
            return;
        // Every frame the whole scene is searched, and 3D distance is used, so objects within
        // reach in y or z are removed too.
        foreach(GameObjectBase item in GameObject.FindObjectsOfType<GameObjectBase>())
        {
            if (Vector3.Distance(item.transform.position, this.transform.position) <= distance)
            {
                Utility.Destroy(item.gameObject);
            }
        }

        foreach(AreaDetectionCtr item in GameObject.FindObjectsOfType<AreaDetectionCtr>())
        {
            // The area's extent is taken as localScale.x centred on its x. Example: an area at x 5
            // with scale 4 covers 3 to 7, while the zone at 0 with distance 2 covers -2 to 2, so
            // that area is skipped.
            float farthestPosX = item.transform.position.x + item.transform.localScale.x / 2;
            float nearestPosX = item.transform.position.x - item.transform.localScale.x / 2;
            float farthestCenterPosX = this.transform.position.x + distance;
            float nearestCenterPosX = this.transform.position.x - distance;
            if (nearestPosX>farthestCenterPosX || farthestPosX< nearestCenterPosX)
            {
                continue;
            }
            else if(m_Father != item.m_Father)
            {
                if (Mathf.Abs(m_Father.transform.position.x - item.m_Father.transform.position.x) >= distance)
                {
                    foreach (SkillEventAnalysisInfo info in item.m_FullEventInfoList)
                    {
                        if (info.EventName == "HPChange")
                        {
                            // Breaking right after Remove ends the enumeration, so at most one
                            // HPChange is removed per area per frame.
                            item.m_FullEventInfoList.Remove(info);
                            break;
                        }
                    }
                }
                else
                {
                    continue;
                }
            }
        }
    }
}
