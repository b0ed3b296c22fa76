/*
 * Trigger volume on the event layer that passes MiddleOffset to LWeather.ChangeCameraOffset when a
 * Player-tagged collider enters while the game is not stopped.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;

public class CameraTrigger : MonoBehaviour
{
    /// <summary>
    /// This class has no exit handler, so the offset stays until another call changes it.
    /// </summary>
    public Vector3 MiddleOffset = new Vector3(2.5f, 0.9f, 0);

    // Use this for initialization
    void Start()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider == null)
            collider = gameObject.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        gameObject.layer = (int)GameLayer.LayerEvent;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (LGame.IsStop)
            return;

        //如果是替身则不能触发切换摄像机
        if (collider.gameObject.GetComponent<ReplisomeObj>() != null)
            return;

        if (collider.gameObject.tag == "Player")
        {
            LWeather.ChangeCameraOffset(MiddleOffset);
        }
    }
}
