/*
 * Holds inspector settings for a skill area: event type and params, area prefab, lifetime, effect
 * count limit and interval, and break item ID. Its own Start and Update read none of them.
 */
using UnityEngine;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;

public class SkillAreaTrigger : MonoBehaviour
{
    public string m_EventType = string.Empty;
    public string[] m_EventParams = new string[0];
    public string m_AreaPrefab = string.Empty;
    public float m_LifeTime = 1f;
    public int m_EffCountLimit = 0;
    public float m_EffInterval = 0f;
    public int m_BreakItemID = 0;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
            return;
    }
}
