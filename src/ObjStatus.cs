/*
 * Destroys an object at startup when its saved map status marks it as triggered, and Die writes
 * that status. Die stores IsTrigger as true with SaveGlobalStatus under the object's name. On a
 * later Start with that record present, the object is removed.
 */
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class ObjStatus : MonoBehaviour
{
    public bool SaveStatus = true;
    public bool SaveGlobalStatus;
    public bool IsFarDisable = true;

    // Use this for initialization
    private void Start()
    {
        if (LMapStatus.IsHaveObjectStatus(transform.gameObject.name, SaveStatus))
        {
            if (LMapStatus
                .FindObjectStatus<Assets.Scripts.Model.InstanceModel.IMObjectBase>(transform.gameObject.name)
                .IsTrigger)
            {
                Assets.Scripts.Utility.Destroy(gameObject);
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }
    }

    public void Die()
    {
        // Names must be unique per map, because the status record is looked up by gameObject.name
        // alone.
        LMapStatus.ChangeObjectStatus(new Assets.Scripts.Model.InstanceModel.IMObjectBase()
        {
            Name = gameObject.name,
            IsTrigger = true,
            SaveGlobalStatus = SaveGlobalStatus
        }, SaveStatus);
    }
}
