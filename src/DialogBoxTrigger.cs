using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Linq;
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
        gameObject.layer = (int)GameLayer.LayerEvent;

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

    /// <summary>
    /// As StoryTrigger: the player (not its ghost) fires it once, outside a story; the dialog
    /// follows after LazyTime.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (IsTriggered || LGame.IsStop || LGame.InStory)
            return;
        if (collider.gameObject.tag != "Player" || collider.gameObject.name.Contains("_Goust"))
            return;
        IsTriggered = true;
        Invoke("ShowDialog", LazyTime);
    }

    /// <summary>
    /// Plays the story named groupName and records the trigger as dead, so a saved game does not
    /// fire it again (see CheckObjectTriggerLife in Start).
    /// </summary>
    void ShowDialog()
    {
        EStory story = LBase.ListAll<EStory>().FirstOrDefault(c => c.Name == groupName);
        if (story == null)
        {
            Debug.Log("DialogBoxTrigger can not find story " + groupName);
            return;
        }
        new GameObject { name = "StoryObj" }.AddComponent<StoryObj>().SetStory(story.ID);
        LMapStatus.ChangeObjectStatus(new IMObjectBase { Name = gameObject.name, IsDead = true, IsTrigger = true }, SaveStatus, "_DialogBox" + groupName);
    }
}
