using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

/// <summary>
/// A trigger keyed by a story group name. Whether it can still fire is settled by the saved status.
/// </summary>
public class DialogBoxTrigger : MonoBehaviour
{
    //剧情组名
    public string groupName;

    private GameObject player;
    private GameObject uiroot;
    private GameObject dialogcrt;

    public bool SaveStatus = true;

    private bool IsTriggered = false;

    public float LazyTime = 0;

    // Use this for initialization
    void Start()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider == null)
            collider = gameObject.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        gameObject.layer = 21;

        // The status key is the object's name plus "_DialogBox" plus the group name.
        LMapStatus.CheckObjectTriggerLife(this, gameObject.name, SaveStatus, "_DialogBox" + this.groupName);

        player = GameObject.FindGameObjectWithTag("Player");
        uiroot = GameObject.Find("UI Root");

        // Without a Player-tagged object in the scene this only logs a message.
        if (player == null)
        {
            Debug.Log("Transform can not find player");
            return;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
    }

    void ShowDialog()
    {
    }
}
