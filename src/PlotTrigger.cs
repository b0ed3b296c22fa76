/*
 * Removes itself when a Player-tagged collider not named with "_Goust" enters, and switches off
 * the Blur effect on the gate camera when such a collider leaves. Timeout sets the TimeOut flag on
 * a given character and, if it has a PlayerController, on the scene's NPCs, disabling their
 * controllers.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Assets.Scripts.Model.Logic;

public class PlotTrigger : MonoBehaviour
{

    public int PlotNumber;

    private GameObject player;
    private PlayerController pc;
    private GameObject[] npcs; //后添加npc进入剧情中
    private Vector3 nowSpeed;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop) return;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (LGame.IsStop) return;
        if (collider.tag == "Player" && !collider.gameObject.name.Contains("_Goust"))
        {
            GameObject ggc = GameObject.Find("UI Root").gameObject;
            // Unity destroys the object at the end of the frame, not immediately.
            Destroy(gameObject);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (LGame.IsStop) return;
        if (collider.tag == "Player" && !collider.gameObject.name.Contains("_Goust"))
        {
            LWeather.GetGateCamera().GetComponent<Blur>().enabled = false;
        }
    }

    //时间等于0结束剧情调用
    public void Timeout(GameObject ga)
    {
        // The character's TimeOut flag is always set, but its controller and the NPCs are only
        // touched if it has a PlayerController.
        player = ga.gameObject;
        pc = ga.GetComponent<PlayerController>();
        ga.gameObject.GetComponent<CharCtr>().GetCharStateParams().TimeOut = true;
        if (pc != null)
        {
            pc.enabled = false;
            npcs = GameObject.FindGameObjectsWithTag("NPC");
            if(npcs != null)
            {
                // FindGameObjectsWithTag returns only active NPCs; every one not named with
                // "Caster" must have AIContorller and CharCtr, which are disabled and flagged.
                for (int i = 0;i < npcs.Length; i++)
                {
                    if (npcs[i].name.Contains("Caster"))
                    {
                        continue;
                    }
                    npcs[i].GetComponent<AIContorller>().enabled = false;
                    npcs[i].GetComponent<CharCtr>().GetCharStateParams().TimeOut = true;
                }
            }
        }
    }
}
