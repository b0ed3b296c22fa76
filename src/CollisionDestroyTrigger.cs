/*
 * Destroys or recalls a projectile when its trigger collider stays overlapped with an object on
 * one of TargetLayers, unless the game is paused. OnTriggerStay filters the hit object by layer.
 * On layer 8 it needs a character whose main body can be hit, that isn't Invincible and whose side
 * differs from myCamp. On layer 12 it needs a part with positive scale whose owner isn't
 * Invincible, and any other listed layer always passes. DestroySelf then acts on the parent's
 * GameObjectBase according to the missile's movement settings, and lets a BreakItemCtr on the hit
 * object explode.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;

/// <summary>
/// 碰撞后销毁自己
/// </summary>
public class CollisionDestroyTrigger : MonoBehaviour
{
    /// <summary>
    /// Layers whose objects can end the projectile; OnTriggerStay may add layer 25 at runtime.
    /// </summary>
    public List<int> TargetLayers = new List<int>();
    /// <summary>
    /// Side of the shooter; characters whose RoleStatus.SideNum equals it are not hit.
    /// </summary>
    public CampType myCamp;
    public GameObject skillCaster;

    // Use this for initialization
    private void Start()
    {
        // Sets the layer in code when the component starts, so the layer assigned in the scene is
        // replaced by 17.
        gameObject.layer = 17;
    }

    // Update is called once per frame
    private void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }
    }

    /// <summary>
    /// OnTriggerStay runs on every physics step while the colliders overlap, so these checks repeat
    /// until the projectile is gone.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (LGame.IsStop)
        {
            return;
        }
        // When the caster isn't the current player, layer 25 joins the targets; the Contains check
        // adds it only once.
        if (skillCaster != LPlayerStatus.GetCurrentPlayer() && !TargetLayers.Contains(25))
        {
            TargetLayers.Add(25);
        }

        if (TargetLayers.Contains(other.gameObject.layer))
        {
            if (other.gameObject.layer == 8)
            {
                var tempChar = other.gameObject.GetComponent<CharInstanceModel>();
                var tempCtr = other.gameObject.GetComponent<CharCtr>();
                if (tempChar != null)
                {
                    // `&&` binds tighter than `||`, so this passes for any character other than
                    // the current player, and for the current player only when the Sprint state
                    // isn't playing on layer 0.
                    if (!tempCtr.ani.GetCurrentAnimatorStateInfo(0).IsName("Sprint") &&
                        tempCtr.gameObject == LPlayerStatus.GetCurrentPlayer() ||
                        tempCtr.gameObject != LPlayerStatus.GetCurrentPlayer())
                    {
                        if (tempCtr != null && tempCtr.roleEntity.MainBodyCanBeHit &&
                            !tempChar.IsHaveCurrentStatus(StatusFuncType.Invincible) &&
                            tempChar.RoleStatus.SideNum != myCamp)
                        {
                            DestroySelf(other);
                        }
                    }
                }
            }
            else if (other.gameObject.layer == 12)
            {
                var partCtr = other.gameObject.GetComponent<CharPartCtr>();
                if (partCtr != null)
                {
                    // Parts with a scale of zero or less are skipped, as are parts whose owning
                    // character is Invincible.
                    if (partCtr.CurrentScale > 0 &&
                        !partCtr.CharObj.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(
                            StatusFuncType.Invincible))
                    {
                        DestroySelf(other);
                    }
                }
            }
            else
            {
                DestroySelf(other);
            }
        }
    }

    /// <summary>
    /// Needs a parent transform; with none, the parent access throws a NullReferenceException.
    /// </summary>
    private void DestroySelf(Collider other)
    {
        var parentInfo = gameObject.transform.parent.GetComponent<GameObjectBase>();
        if (parentInfo != null)
        {
            // Hands the hit object to the parent before any branch runs, so even branches that
            // keep the missile alive record it.
            parentInfo.colliderToDestory = other.gameObject;
        }
        // Boomerangs are recalled rather than destroyed: always on layer 0, and on other layers
        // only if IsCollisionBoomerang is set; removing this component stops further hits.
        if (parentInfo != null && parentInfo.GetMissleInfo().IsBoomerang)
        {
            if (other.gameObject.layer == 0)
            {
                parentInfo.MoveBack();
                Utility.Destroy(this);
            }
            else if (parentInfo.GetMissleInfo().IsCollisionBoomerang)
            {
                parentInfo.MoveBack();
                Utility.Destroy(this);
            }
        }
        else if (parentInfo != null && parentInfo.GetMissleInfo().MoveWay == MoveWay.Follow)
        {
            if (other.gameObject.layer == 0)
            {
                DestoryMissile();
            }
            else if ((other.gameObject.layer == 8 || other.gameObject.layer == 12) && parentInfo.FollowTarget != null && other.gameObject == parentInfo.FollowTarget)
            {
                DestoryMissile();
            }
        }
        else if (parentInfo != null && parentInfo.GetMissleInfo().MoveWay == MoveWay.GroundRoll)
        {
            if (other.gameObject.layer != 0)
            {
                DestoryMissile();
            }

        }
        else
        {
            // Also reached when the parent has no GameObjectBase, in which case DestoryMissile
            // finds nothing and does nothing.
            DestoryMissile();
        }
        // Runs after every branch, so a breakable object explodes even when the missile survives.
        var breakCtr = other.gameObject.GetComponent<BreakItemCtr>();
        if (breakCtr != null)
        {
            breakCtr.ExplodeBreak(gameObject, null);
        }
    }

    public void DestoryMissile()
    {
        if (transform.parent.gameObject.GetComponent<GameObjectBase>())
            transform.parent.gameObject.GetComponent<GameObjectBase>().DestroySelf();
    }
}
