using UnityEngine;
using Assets.Scripts.Model.Logic;

/// <summary>
/// Resolves the child "Target" as the destination only for same-stage transport. Other maps use
/// m_TargetMap and m_TargetPos.
/// </summary>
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
}
