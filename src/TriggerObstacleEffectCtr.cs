/*
 * Timed trigger area tied to a Caster. It records the caster's side, keeps itself on layer 27 and
 * counts m_LifeTime down on every unpaused frame. When time runs out or the Caster is gone, it
 * removes this component and returns the object to SkillAreaPoolManager. PlayObstacleEffect plays
 * EffectName at the attacker's x and y, or at this object's own position when no attacker is
 * given, using the caster's z in both cases.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class TriggerObstacleEffectCtr : MonoBehaviour
{
    public string EffectName;
    public GameObject Caster;
    public float m_LifeTime = 0;
    private CampType Side;
    private bool IsFrontTrigger;
    private GameObject EffectObj;
    // Use this for initialization
    void Start()
    {
        Side = Caster.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
        gameObject.layer = 27;
        // Start tests local x, while Update tests world x. Once set, IsFrontTrigger is never
        // cleared.
        if (transform.localPosition.x > 0)
        {
            IsFrontTrigger = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While the game is stopped, the lifetime does not count down.
        if (LGame.IsStop)
        {
            return;
        }
        gameObject.layer = 27;
        if (transform.position.x > 0)
        {
            IsFrontTrigger = true;
        }
        m_LifeTime -= Time.deltaTime;
        // The Caster test uses Unity's destroyed-object check, so a destroyed caster also ends the
        // area.
        if (m_LifeTime <= 0 || !Caster)
        {
            // The component is removed first, so the pooled object goes back without this timer
            // attached.
            Utility.Destroy(gameObject.GetComponent<TriggerObstacleEffectCtr>());
            SkillAreaPoolManager.Destroy(gameObject.transform);
        }
    }
    void OnTriggerEnter(Collider coll)
    {
     
    }
    public void PlayObstacleEffect(GameObject AttackObj)
    {
        if(AttackObj == null)
        { 
            Effect. PlayEffectByWorldPos(EffectName, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y , Caster.gameObject.transform.position.z), Caster,false);
            return;
        }
        float _x = AttackObj.transform.position.x;
        Effect.PlayEffectByWorldPos(EffectName, new Vector3(_x, AttackObj.transform.position.y,  Caster.gameObject.transform.position.z), Caster,false);
    }
}
