/*
 * Switches the background music to MusicName while the player (not an object whose name contains
 * _Goust) is inside this trigger. It switches back to the saved background music from
 * StatusManager when the player leaves or when the object named LifeObjName goes inactive. Leaving
 * is not detected by OnTriggerExit but by OnTriggerStay no longer updating LastTriggerStayFrame
 * for more than 10 frames.
 */
using UnityEngine;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;

public class MusicTrigger : MonoBehaviour
{
    public string MusicName = "";
    public float ExcessiveTime = 0.5f;
    public string LifeObjName = "";

    private GameObject LifeObj;

    /// <summary>
    /// Frame number of the player's last OnTriggerStay. 0 means there has been none yet, which
    /// keeps Update from reverting before the first stay.
    /// </summary>
    private float LastTriggerStayFrame = 0;
    private bool IsEnter = false;

    // Use this for initialization
    void Start()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider == null)
            collider = gameObject.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        gameObject.layer = (int)GameLayer.LayerEvent;
    }

    void Update()
    {
        if (LGame.IsStop)
            return;
        
        if (IsEnter && LastTriggerStayFrame != 0)
        {
            // Example: a last stay at frame 500 reverts the music at frame 511 at the earliest. A
            // stop longer than 10 frames also counts as leaving, since OnTriggerStay records no
            // frames while stopped.
            if ((Time.frameCount - LastTriggerStayFrame) > 10)
            {
                IsEnter = false;
                Sound.PlayBackGroundMusic(StatusManager.Instance.GStatus.BackGroundMusic, ExcessiveTime, true);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (LGame.IsStop)
            return;
        
        if (other.gameObject.tag == "Player" && !other.name.Contains("_Goust"))
        {
            IsEnter = true;

            if (LifeObj == null)
                LifeObj = GameObject.Find(LifeObjName);

            if (LifeObj != null)
            {
                // Music starts only if the life object exists; if nothing matches LifeObjName,
                // entering only sets IsEnter.
                Sound.PlayBackGroundMusic(MusicName, ExcessiveTime, false);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (LGame.IsStop)
            return;
        
        if (other.gameObject.tag == "Player" && !other.gameObject.name.Contains("_Goust"))
        {
            LastTriggerStayFrame = Time.frameCount;
            if (LifeObj != null)
            {
                // This is checked on every stay frame, so the background music is requested again
                // on each frame the player stays while the life object is inactive.
                if (!LifeObj.activeSelf)
                {
                    IsEnter = false;
                    Sound.PlayBackGroundMusic(StatusManager.Instance.GStatus.BackGroundMusic, ExcessiveTime, true);
                }
            }
        }
    }
}
