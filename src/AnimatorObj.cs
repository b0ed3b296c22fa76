/*
 * Restores and records an object's animation state through LMapStatus. Start replays the state
 * saved under the object's name. Play starts a state from time 0 on layer 0 and stores its name.
 */
using Assets.Scripts;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class AnimatorObj : MonoBehaviour
{
    public bool SaveStatus = true;
    // Use this for initialization
    void Start ()
    {
        if (LMapStatus.IsHaveObjectStatus (transform.gameObject.name, SaveStatus)) 
        {
            IMObjectBase objstatus = LMapStatus.FindObjectStatus<IMObjectBase>(transform.gameObject.name);
            //播放指定动画.e_Open_Idle/e_Close_Open
            Play(objstatus.Value);
        }
    }

    public void Play(string name)
    {
        gameObject.GetComponent<Animator> ().Play (name, 0, 0f);

        LMapStatus.ChangeObjectStatus(new IMObjectBase(){Name = gameObject.name, Value = name}, SaveStatus);
    }
}
