/*
 * Sends what enters either to a child named Target in the same stage, or to m_TargetPos in the
 * gate named by m_TargetMap. The player always goes through a gate warp. Other characters are
 * moved directly, and only within the same stage.
 */
using System.Linq;
using UnityEngine;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;

public class TransportTrigger : MonoBehaviour
{

    public string m_TargetMap = "DefalultMap:Defalut";
    public Vector3 m_TargetPos = new Vector3(0, 0, 0);

    public bool m_SameStage = true;
    public bool m_OnlyPlayer = true;

    Transform m_TargetPoint;

    // Use this for initialization
    void Start()
    {
        if (m_SameStage)
        {
            Transform targetPoint = this.gameObject.transform.Find("Target");
            if (targetPoint != null)
            {
                m_TargetPoint = targetPoint;
                return;
            }
            else
            {
                Debug.Log("Faild to find transport target, if you want to transport to other maps, please make the [SameStage] false ");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
            return;
    }

    void OnTriggerEnter(Collider other)
    {
        if (LGame.IsStop || LMapStatus.InGateChange)
            return;
        GameObject player = LPlayerStatus.GetCurrentPlayer();
        // The player always passes; anything else passes only when m_OnlyPlayer is false and it
        // has a CharCtr.
        if (other.gameObject != player && (m_OnlyPlayer || other.GetComponent<CharCtr>() == null))
            return;
        if (m_SameStage)
        {
            if (m_TargetPoint == null)
                return;
            if (other.gameObject == player)
                LMapStatus.WarpGateStart(LMapStatus.GetCurrentGate().ID, m_TargetPoint.position, false, false, null);
            else
                other.transform.position = m_TargetPoint.position;
        }
        else if (other.gameObject == player)
        {
            // m_TargetMap is "map:gate"; the gate part names the EGate.
            string gateName = m_TargetMap.Substring(m_TargetMap.IndexOf(':') + 1);
            // For "A:B" the name is "B". Without a colon, IndexOf gives -1, so the whole string is
            // used. If no gate has that name, nothing happens.
            EGate gate = LBase.ListAll<EGate>().FirstOrDefault(c => c.Name == gateName);
            if (gate != null)
                LMapStatus.WarpGateStart(gate.ID, m_TargetPos, false, false, null);
        }
    }
}
