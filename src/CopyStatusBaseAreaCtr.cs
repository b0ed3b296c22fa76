/*
 * Passes statuses from an area on to the objects inside it across repeated calls, and remembers
 * which objects were already handled and the highest add count seen for each status ID. Each call
 * first filters areaObj down to objects not handled before. It then merges statusIDs into the
 * running set, keeping the larger count from newStatusID. Finally, for each new object, it either
 * adds the status, refreshes its duration and count, or adds it again. newStatusID must hold a key
 * for every ID in statusIDs.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
public class CopyStatusBaseAreaCtr : MonoBehaviour {

    /// <summary>
    /// 已经添加过状态，确保重复的区域不会添加状态
    /// </summary>
    List<GameObject> CopyedObj = new List<GameObject>();

    /// <summary>
    /// 已经添加过的状态
    /// </summary>
    Dictionary<int, int> CopyedStatusID = new Dictionary<int, int>();

    /// <summary>
    /// 已经添加过的状态
    /// </summary>
    List<int> sIDs = new List<int>();
    void Start () {
		
	}

    /// <summary>
    /// 拷贝状态给角色
    /// </summary>
    /// <param name="areaObj"></param>
    /// <param name="newStatusID"></param>
    /// <param name="statusIDs"></param>
    /// <param name="Launcher"></param>
    /// <param name="skillID"></param>
    public void CopyStatusToObj(List<GameObject> areaObj, Dictionary<int, int> newStatusID, List<int> statusIDs, GameObject Launcher, int skillID)
    {
        List<GameObject> inObj = new List<GameObject>();

        if (CopyedObj.Count == 0)//作用范围为空过滤已经添加过的
        {
            // On the first call the caller's list is used directly rather than a copy.
            inObj = areaObj;
        }
        else
        {
            for (int i = 0; i < areaObj.Count; i++)
            {
                if (!CopyedObj.Contains(areaObj[i]))
                {
                    inObj.Add(areaObj[i]);
                }
            }
        }

        if (CopyedStatusID.Count == 0)
        {
            // The caller's dictionary and list themselves are stored, so later merges write into
            // those same collections.
            CopyedStatusID = newStatusID;
            sIDs = statusIDs;
        }
        else
        {
            for (int i = 0; i < statusIDs.Count; i++)
            {
                int sID = statusIDs[i];
                if(!CopyedStatusID.ContainsKey(sID))
                {
                    sIDs.Add(sID);
                    CopyedStatusID.Add(sID, newStatusID[sID]);
                }else if(CopyedStatusID[sID]< newStatusID[sID])
                {
                    CopyedStatusID[sID] = newStatusID[sID];
                }
            }
        }

        for (int i = 0; i < inObj.Count; i++)
        {
            // An object is marked as handled only when there is at least one status, so objects
            // met while sIDs is empty are tried again on a later call.
            if (sIDs.Count > 0)
            {
                for (int j = 0; j < sIDs.Count; j++)
                {
                    CharStatusRes res = Status.GetStatus(inObj[i], sIDs[j]);
                    // Three cases. Without the status, it is added and stamped with the recorded
                    // count. With a lower count, the remaining time resets to the model's LastTime
                    // and the count is raised. Otherwise AddStatusToChar is called again.
                    if (res == null)
                    {
                        Status.AddStatusToChar(Launcher, inObj[i], sIDs[j], skillID);
                        res = Status.GetStatus(inObj[i],sIDs[j]);
                        res.m_AddBufferCount = CopyedStatusID[sIDs[j]];
                    }else if(res.m_AddBufferCount < CopyedStatusID[sIDs[j]])
                    {
                        res.m_CurLastTime = res.GetModel().LastTime;
                        res.m_AddBufferCount = CopyedStatusID[sIDs[j]];
                    }
                    else
                    {
                        Status.AddStatusToChar(Launcher, inObj[i], sIDs[j], skillID);
                    }
                }
                CopyedObj.Add(inObj[i]);
            }

        }
    }




}
