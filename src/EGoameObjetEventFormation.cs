/*
 * Component that stores one event-formation record as string properties: identifiers, frame, range
 * settings, an event name and thirteen positional event parameters. Its Start and Update bodies
 * are empty, so it only carries data.
 */
using UnityEngine;

public class EGoameObjetEventFormation : MonoBehaviour
{
    public string ID { get; set; }
    public string ObjectID { get; set; }
    public string Frame { get; set; }
    public string RangeName { get; set; }
    /// <summary>
    /// Range lifetime, retrigger count and interval are kept as strings, so any numeric use needs
    /// parsing by whoever reads them.
    /// </summary>
    public string RangeLifeTime { get; set; }
    public string RangeRetriggerTimes { get; set; }
    public string RangeRetriggerInterval { get; set; }
    public string RangeSceneBreakID { get; set; }
    /// <summary>
    /// 事件列表
    /// </summary>
    public string EventName { get; set; }
    /// <summary>
    /// Numbered parameters share one string type regardless of content.
    /// </summary>
    public string EventParam1 { get; set; }
    public string EventParam2 { get; set; }
    public string EventParam3 { get; set; }
    public string EventParam4 { get; set; }
    public string EventParam5 { get; set; }
    public string EventParam6 { get; set; }
    public string EventParam7 { get; set; }
    public string EventParam8 { get; set; }
    public string EventParam9 { get; set; }
    public string EventParam10 { get; set; }
    public string EventParam11 { get; set; }
    public string EventParam12 { get; set; }
    public string EventParam13 { get; set; }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
