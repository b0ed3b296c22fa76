/*
 * Removes a corpse after a delay, and the timer pauses while LGame.IsStop is set. Objects with
 * skinned meshes get 5 s and then hand over to CutoffCtr to dissolve. Other objects are destroyed
 * after m_LifeTime.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;


/// <summary>
/// 死亡状态脚本
/// </summary>
public class DeadBodyCtr : MonoBehaviour
{
    public float m_LifeTime = 10f;
    private float m_LastLiftTime = 0;
    public bool isCutoff = false;

    void Start()
    {
        // This overrides any m_LifeTime set in the Inspector.
        if (gameObject.GetComponentsInChildren<SkinnedMeshRenderer>().Length != 0)
        {
            m_LifeTime = 5f;
            isCutoff = true;
        }
        m_LastLiftTime = m_LifeTime;
    }

    void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }
        m_LastLiftTime -= Time.deltaTime;
        // The clamp keeps the countdown from going below -1 on later frames.
        m_LastLiftTime = Mathf.Max(m_LastLiftTime, -1);
        if (m_LastLiftTime <= 0)
        {
            if (isCutoff)
            {
                Utility.Destroy(this);
                gameObject.AddComponent<CutoffCtr>();

            }
            else
            {
                Utility.Destroy(gameObject);

            }

        }
    }



}
