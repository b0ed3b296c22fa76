/*
 * Watches a trigger volume on a child of a character and, while other characters overlap it, turns
 * off physics collision between them so they pass through each other, then restores collision
 * after contact ends. OnTriggerStay records each touched Player or NPC in TouchCharList and
 * refreshes a short timer in m_LastStateTrueFrame. Update runs that timer down and calls
 * TriggerExit once it lapses. TriggerExit re-enables collision for listed objects and clears the
 * list, but only when the parent's roleEntity is of type 数值成长型 and has MainBodyCanBeHit set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model.Logic;


public class CharColliderTriggerCtr : MonoBehaviour
{

    /// <summary>
    /// Objects whose collision with the parent character is currently ignored. Each is added once,
    /// and TriggerExit clears the whole list.
    /// </summary>
    public List<GameObject> TouchCharList = new List<GameObject>();

    public bool m_State = false;
    /// <summary>
    /// Holds seconds despite its name. OnTriggerStay refreshes it to three physics steps, and
    /// Update counts it down to zero.
    /// </summary>
    public float m_LastStateTrueFrame = 0;

    /// <summary>
    /// Cached CharCtr of the parent object; Update fetches it again while it is missing.
    /// </summary>
    private CharCtr CharCtr;
    // Use this for initialization
    void Start()
    {
        // The mesh only marks the trigger volume, so it is hidden at runtime.
        if (GetComponent<MeshRenderer>() != null)
        {
            this.GetComponent<MeshRenderer>().enabled = false;   // Collider
        }
        
        // Assumes this object has a parent.
        this.CharCtr = this.gameObject.transform.parent.gameObject.GetComponent<CharCtr>();
        return;
    }

    void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }

        if (!CharCtr)
        {
            this.CharCtr = this.gameObject.transform.parent.gameObject.GetComponent<CharCtr>();
        }

        if (!CharCtr)
            return;

        // Example: with a 0.02 s fixed step, OnTriggerStay sets 0.06, so contact must be absent
        // for about 0.06 s of frame time before the exit below fires.
        m_LastStateTrueFrame -= Time.deltaTime;
        m_LastStateTrueFrame = Mathf.Max(0, m_LastStateTrueFrame);
        // 状态退出判断
        if (m_State && m_LastStateTrueFrame == 0)
        {

            TriggerExit();
        }




        // TriggerExit is called every frame while m_State is false; with an empty list there is
        // nothing to restore.
        if (!m_State)
        {
            TriggerExit();
        }

    }
	
	// 碰撞盒，持续回调
    void OnTriggerStay(Collider collider)
    {

        if (LGame.IsStop)
        {
            return;
        }


        // The parent CharCtr is fetched fresh here rather than taken from the cache.
        CharCtr charctr = this.gameObject.transform.parent.gameObject.GetComponent<CharCtr>();

        if (charctr == null)
            return;
        if (charctr.roleEntity == null)
            return;

        // Only characters whose roleEntity is of type 数值成长型 take part, and TriggerExit checks the
        // same type before restoring collisions.
        if (charctr.roleEntity.ActivityRange != Assets.Scripts.GUILogic.LuaEnumType.CreatureLogicType.数值成长型)
            return;


        if (charctr.roleEntity != null && !string.IsNullOrEmpty(charctr.roleEntity.IgnoreObjectsCollider))
        {
            // IgnoreObjectsCollider is a '#'-separated list of collider names that this trigger
            // skips.
            string[] NameList = charctr.roleEntity.IgnoreObjectsCollider.Split('#');

            if (NameList.Contains(collider.name))
            {
                return;
            }
        }

        if (charctr.GetCharStateParams().m_IsHoldingEdge)
            return;

        Animator charAnimator = this.gameObject.transform.parent.gameObject.GetComponent<Animator>();
        Rigidbody charRigidbody = charctr.gameObject.GetComponent<Rigidbody>();

        // Contact is ignored while landing is being ignored, while the Animator's base layer is in
        // ClimbEnd, and (in the next check) while m_FloatPara is zero.
        if (charctr.GetCharStateParams().m_LastIgloreLandingTime > 0 || charAnimator.GetCurrentAnimatorStateInfo(0).IsName("ClimbEnd"))
        {
            return;
        }

        if (charctr.GetCharStateParams().m_FloatPara == 0)
            return;

        // Only layer-8 objects tagged Player or NPC count as characters.
        if (collider.gameObject.layer == 8)
        {
            if (collider.gameObject.tag.CompareTo("Player") == 0|| collider.gameObject.tag.CompareTo("NPC")==0)
            {


                //Player "NPC"
                if (!TouchCharList.Any(c => c == collider.gameObject))
                {
                    if (charctr.gameObject != collider.gameObject &&
                                  collider.gameObject.GetComponent<Collider>() != null && charctr.GetComponent<Collider>() != null)
                    {
                        // Collision is ignored only when both objects are active and both first
                        // colliders are enabled, and never for the character against itself.
                        if (collider.gameObject.activeSelf && charctr.gameObject.activeSelf && charctr.GetComponent<Collider>().enabled && collider.gameObject.GetComponent<Collider>().enabled)
                        {
                            Utility.PhysicsIgnoreCollosion(charctr.gameObject, collider.gameObject, true);

                            TouchCharList.Add(collider.gameObject);
                        }
                    }
                }

                // The window is refreshed on every stay call, including for objects already
                // listed, so the state stays true for as long as any such contact continues.
                m_LastStateTrueFrame = Time.deltaTime * 3;
                m_State = true;
            }
        }


        return;
    }

   

  
    private void TriggerExit()
    {

        // Nothing is restored unless the role type matches and MainBodyCanBeHit is true; otherwise
        // m_State and the list stay as they are.
        if (this.CharCtr!=null && this.CharCtr.roleEntity != null && this.CharCtr.roleEntity.ActivityRange == Assets.Scripts.GUILogic.LuaEnumType.CreatureLogicType.数值成长型 && this.CharCtr.roleEntity.MainBodyCanBeHit == true)
        {
            m_State = false;

            foreach (GameObject item in TouchCharList)
            {
                // Destroyed objects compare equal to null under Unity's overloaded operator and
                // are skipped, as are objects whose name contains "_Caster".
                if (item == null || item.ToString() == "null" || item.name.Contains("_Caster"))
                    continue;

                // Characters still in their own ignore period, or flagged IgnoreCharCollider, keep
                // collision ignored. They leave the list anyway, so this component will not
                // restore them later.
                if (item.GetComponent<CharCtr>() != null && item.GetComponent<CharCtr>().IgnoreCharColliderLastTime > 0)
                {
                    continue;
                }

                if (item.GetComponent<CharCtr>() != null && item.GetComponent<CharCtr>().roleEntity != null && item.GetComponent<CharCtr>().roleEntity.IgnoreCharCollider == true)
                {
                    continue;
                }

                if (this.CharCtr.GetComponent<Collider>() != null && item.GetComponent<Collider>() != null && this.CharCtr.gameObject.activeSelf && item.gameObject.activeSelf)
                {
                    Utility.PhysicsIgnoreCollosion(this.CharCtr.gameObject, item.gameObject, false);

                }
            }
            TouchCharList.Clear();




        }
    }

}
