/*
 * Drives a character's Animator from its state parameters every frame, and handles a few other
 * per-character jobs. It lets the character pass through platforms it is touching while they
 * overlap, and it swaps, stacks, fades and restores the materials on the renderers under the
 * character or one of its child parts. It can also hide and reshow those renderers, reset movement
 * values from the role's base attributes, and count down forced-move timers. The material methods
 * share m_CharDefaultMaterials, m_CharPartDefaultMaterials, m_UpdateMaterialType, currentPart and
 * the fade flags. RecoverSkinnedMesh relies on m_UpdateMaterialType and currentPart left behind by
 * UpdateAllSkinnedMesh or UpdatePartSkinnedMesh to know which snapshot to put back.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class CharCtr : MonoBehaviour
{
    /// <summary>
    /// Copies m_CharStatesParams into Animator parameters after the frame's updates have run.
    /// Static characters only get Float. Others either freeze with speed 0 while TimeOut holds, or
    /// get the full parameter set at speed 1. Nothing runs while LGame.IsStop is set.
    /// </summary>
    private void LateUpdate()
    {
        if (Assets.Scripts.Model.Logic.LGame.IsStop)
        {
            return;
        }
        Animator animator = base.gameObject.GetComponent<Animator>();
        if (IsStatic)
        {
            animator.SetInteger("Float", this.m_CharStatesParams.m_FloatPara);
        }
        else
        {
            Rigidbody charRigidbody = base.gameObject.GetComponent<Rigidbody>();
            // While timed out, the character drops to StandBy only on flat ground, when
            // TimeOutPlayStandBy asks for it, no forced motion is playing, blackObj is absent, and
            // layer 0 is not in a warp, death or resurrection state. The action parameters are
            // then zeroed and the animator is frozen, so a pose frozen mid-warp stays as it is.
            if (this.m_CharStatesParams.TimeOut)
            {
                AnimatorStateInfo currentAnimatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
                if (this.GetCharStateParams().GroundTiltAngle == 0f && this.GetCharStateParams().TimeOutPlayStandBy && !this.InForcePlayMotion && this.blackObj == null && !currentAnimatorStateInfo.IsName("Warp_in") && !currentAnimatorStateInfo.IsName("Warp_out") && !currentAnimatorStateInfo.IsName("Dead2") && !currentAnimatorStateInfo.IsName("Resurrection"))
                {
                    animator.Play("StandBy", 0);
                }
                animator.SetInteger("Jumping", 0);
                animator.SetInteger("Moving", 0);
                animator.SetInteger("Climbing", 0);
                animator.SetInteger("Float", 0);
                animator.speed = 0f;
            }
            if (!this.m_CharStatesParams.TimeOut)
            {
                animator.speed = 1f;
                // Starting a jump or a climb also clears StandBy, so the idle parameter cannot
                // hold the animator in place while the character is airborne or on a wall.
                if (this.m_CharStatesParams.m_InJumpping)
                {
                    animator.SetInteger("Jumping", 1);
                    animator.SetInteger("StandBy", 0);
                }
                else
                {
                    animator.SetInteger("Jumping", 0);
                }
                if (this.m_CharStatesParams.m_ClimbingPara > 0)
                {
                    animator.SetInteger("Climbing", 1);
                    animator.SetInteger("StandBy", 0);
                }
                else
                {
                    animator.SetInteger("Climbing", 0);
                }
                // Moving is 2 for walking and 1 for running, and is only set when no run-turn
                // animation is playing. If the character touched a bound last frame
                // (m_bLastFreamBound), Moving goes back to 0 and StandBy to 1 in the same frame,
                // so it idles against the bound instead of running into it.
                if (this.m_CharStatesParams.m_IsMoving && !isPlayRurnTurn())
                {
                    if (this.m_CharStatesParams.m_IsWalk)
                    {
                        animator.SetInteger("Moving", 2);
                    }
                    else
                    {
                        animator.SetInteger("Moving", 1);
                    }
                    animator.SetInteger("StandBy", 0);
                    if (this.m_CharStatesParams.m_bLastFreamBound)
                    {
                        animator.SetInteger("Moving", 0);
                        animator.SetInteger("StandBy", 1);
                    }
                    else
                    {
                        if (this.m_CharStatesParams.m_IsWalk)
                        {
                            animator.SetInteger("Moving", 2);
                        }
                        else
                        {
                            animator.SetInteger("Moving", 1);
                        }
                        animator.SetInteger("StandBy", 0);
                    }
                }
                else
                {
                    animator.SetInteger("Moving", 0);
                }
                // This runs after the movement block and reads the state the animator is in now.
                // While PushPara is playing, it overrides the Moving and Jumping values set above.
                if (base.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PushPara"))
                {
                    animator.SetInteger("Moving", 0);
                    animator.SetInteger("Jumping", 0);
                }
                if (this.m_CharStatesParams.MoveBoxPrepare == 1)
                {
                    animator.SetInteger("PushPara", 1);
                }
                else
                {
                    animator.SetInteger("PushPara", 0);
                }
                animator.SetBool("PushBox", this.m_CharStatesParams.PushBox);
                animator.SetBool("PullBox", this.m_CharStatesParams.PullBox);
                // BoundFloat stays true for as long as the remaining bound-float time is positive.
                if (this.m_CharStatesParams.m_BoundFloatLastTime > 0f)
                {
                    animator.SetBool("BoundFloat", true);
                }
                else
                {
                    animator.SetBool("BoundFloat", false);
                }
                CharInstanceModel charInstanceModel = base.gameObject.GetComponent<CharInstanceModel>();
                animator.SetBool("InClimbing", this.m_CharStatesParams.m_InClimbing);
                animator.SetBool("CancelInClimbing", this.m_CharStatesParams.m_CancelInClimbing);
                animator.SetInteger("JumpTimes", this.m_CharStatesParams.m_JumpTimes);
                animator.SetInteger("ClimbMoving", this.m_CharStatesParams.m_ClimbMovingPara);
                animator.SetInteger("ClimbEnd", this.m_CharStatesParams.m_ClimbEnd);
                animator.SetInteger("Float", this.m_CharStatesParams.m_FloatPara);
                animator.SetInteger("RunTurn", this.m_CharStatesParams.m_RunTurn);
                animator.SetInteger("JumpCrushWall", this.m_CharStatesParams.m_JumpCrushWall);
                animator.SetInteger("JumpFromWall", this.m_CharStatesParams.m_JumpFromWall);
                animator.SetFloat("MoveSpeedAbs", this.m_CharStatesParams.m_MoveSpeedAbs);
                animator.SetBool("Disable", this.m_CharStatesParams.m_IsDisable);
                animator.SetBool("IsHoldingEdge", this.m_CharStatesParams.m_IsHoldingEdge);
                animator.SetFloat("ClimbEndDelay", this.m_CharStatesParams.m_HoldEdgeLastTime);
                animator.SetFloat("GroundTiltAngle", this.m_CharStatesParams.GroundTiltAngle);
                animator.SetBool("PassRunStop", this.m_CharStatesParams.PassRunStop);
                animator.SetFloat("StandbyState", this.m_CharStatesParams.StandbyState);
                animator.SetInteger("HandController", this.m_CharStatesParams.m_HandController);
                animator.SetBool("HPRestore", this.m_CharStatesParams.m_HpRestore);
                // DownSpeed is the rigidbody's raw vertical velocity. It is negative while
                // falling.
                animator.SetFloat("DownSpeed", base.GetComponent<Rigidbody>().velocity.y);
                animator.SetFloat("FloatLastTime", this.m_CharStatesParams.m_FloatLastTime);
                animator.SetBool("TouchWall", this.m_CharStatesParams.m_IsTouchWall);
            }
            // Only the character that LPlayerStatus reports as the current player gets
            // InRunLastTime. Other characters keep whatever value their animator already holds.
            if (base.gameObject == LPlayerStatus.GetCurrentPlayer())
            {
                animator.SetFloat("InRunLastTime", this.m_CharStatesParams.InRunLastTime);
            }
            // Sprint is cleared on any frame when layer 0 is not in the Sprint state, even while
            // timed out. A Sprint request that has not entered the state by LateUpdate is
            // therefore dropped.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Sprint"))
            {
                animator.SetBool("Sprint", false);
            }
        }
    }

    /// <summary>
    /// Looks up the other object's CharCtr and checks its m_CharGUID against
    /// IgnoreCharColliderList. Objects with no CharCtr always return false.
    /// </summary>
    public bool IsIgnoreCharCollision(GameObject charObj)
    {
        CharCtr otherCharCtr = charObj.GetComponent<CharCtr>();
        if (otherCharCtr == null)
        {
            return false;
        }
        if (this.IgnoreCharColliderList.ContainsKey(otherCharCtr.m_CharGUID))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called every physics step while a trigger overlaps. Only colliders on layer 16 count, and
    /// the collider that actually gets ignored is the one on the trigger's parent. That parent must
    /// therefore exist and carry a Collider.
    /// </summary>
    private void OnTriggerStay(Collider collider)
    {
        if (Assets.Scripts.Model.Logic.LGame.IsStop)
        {
            return;
        }
        if (collider.gameObject.layer != 16)
        {
            return;
        }
        Collider platformCollider = collider.gameObject.transform.parent.gameObject.GetComponent<Collider>();
        // An entry that is already known only gets its last-seen frame refreshed. Only the first
        // contact turns off collision between every collider under this character and the
        // platform. OnUpdateTrigger compares that frame stamp against the current frame to decide
        // when to turn collision back on.
        if (this.IgnorePlatformColliderDic.ContainsKey(platformCollider))
        {
            this.IgnorePlatformColliderDic[platformCollider].CurrentColliderFrame = Time.frameCount;
        }
        else
        {
            CrossPlatformCollider crossPlatformCollider = new CrossPlatformCollider();
            crossPlatformCollider.Collider = platformCollider;
            crossPlatformCollider.CurrentColliderFrame = Time.frameCount;
            this.IgnorePlatformColliderDic.Add(platformCollider, crossPlatformCollider);
            Collider[] ownColliders = base.gameObject.GetComponentsInChildren<Collider>();
            for (int i = 0; i < ownColliders.Length; i++)
            {
                Collider ownCollider = ownColliders[i];
                Assets.Scripts.Utility.PhysicsIgnoreCollosion(ownCollider.gameObject, platformCollider.gameObject, true);
            }
        }
    }

    /// <summary>
    /// Ends pass-through for any platform whose trigger has not been seen for more than 3 frames.
    /// For example, last seen on frame 100 means it is released on frame 104. Collision is switched
    /// back on for all of this character's colliders.
    /// </summary>
    private void OnUpdateTrigger()
    {
        List<Collider> expiredPlatforms = new List<Collider>();
        foreach (KeyValuePair<Collider, CrossPlatformCollider> platformEntry in this.IgnorePlatformColliderDic)
        {
            if (Time.frameCount - platformEntry.Value.CurrentColliderFrame > 3f)
            {
                Collider[] ownColliders = base.gameObject.GetComponentsInChildren<Collider>();
                for (int i = 0; i < ownColliders.Length; i++)
                {
                    Collider ownCollider = ownColliders[i];
                    Assets.Scripts.Utility.PhysicsIgnoreCollosion(ownCollider.gameObject, platformEntry.Value.Collider.gameObject, false);
                }
                expiredPlatforms.Add(platformEntry.Key);
            }
        }

        // Expired keys are collected first and removed in a second loop, because a Dictionary
        // cannot be changed while it is being enumerated.
        for (int j = 0; j < expiredPlatforms.Count; j++)
        {
            Collider platformCollider = expiredPlatforms[j];
            // If the character's pivot sits within 0.1 of the platform's y when collision comes
            // back, it is lifted to platform y + 0.1, so it does not start inside the solid
            // platform. For example, a platform at y=5 with the character at 5.05 moves the
            // character to 5.1. A character at 5.2 is left where it is.
            if (base.gameObject.transform.position.y >= platformCollider.gameObject.transform.position.y - 0.1f && base.gameObject.transform.position.y < platformCollider.gameObject.transform.position.y + 0.1f)
            {
                Vector3 position = base.gameObject.transform.position;
                base.gameObject.transform.position = new Vector3(position.x, platformCollider.gameObject.transform.position.y + 0.1f, position.z);
            }
            this.IgnorePlatformColliderDic.Remove(platformCollider);
        }
    }

    /// <summary>
    /// Returns true only when there is a current player with a CharInstanceModel that currently has
    /// a TimeStop status. Every other case, including no player at all, returns false.
    /// </summary>
    public static bool GetInTimeScale()
    {
        GameObject currentPlayer = LPlayerStatus.GetCurrentPlayer();
        if (currentPlayer != null && currentPlayer.GetComponent<CharInstanceModel>() != null && currentPlayer.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.TimeStop))
        {
            return true;
        }
        return false;
    }

    public void AddMaterials(string name, float changeTime)
    {
        if (this.addNewMaterialsList.Any((AddMaterialData entry) => entry.name == name))
        {
            return;
        }
    }

    /// <summary>
    /// Registers one extra material for obj, skipping the add when the same name is already
    /// registered for that same object. It then rebuilds the material arrays of every registered
    /// object. The first entry is rebuilt with isDefault true, which re-snapshots the default
    /// materials from that entry's object.
    /// </summary>
    public void AddMaterials(string name, float changeTime, GameObject obj)
    {
        bool alreadyAdded = false;
        for (int i = 0; i < this.AddMaterialsList.Count; i++)
        {
            if (obj == this.AddMaterialsList[i].objects && name == this.AddMaterialsList[i].name)
            {
                alreadyAdded = true;
                break;
            }
        }
        if (!alreadyAdded)
        {
            // The asset is loaded from DynamicArtRes by name and copied into a new Material. Each
            // registered entry therefore owns its own instance, and changes to one do not reach
            // the shared asset.
            UnityEngine.Object loadedAsset = RENNETIXResource.Load("DynamicArtRes/" + name);
            Material material = new Material(loadedAsset as Material);
            AddMaterialData addMaterialData = new AddMaterialData();
            addMaterialData.name = name;
            addMaterialData.time = changeTime;
            addMaterialData.material = material;
            addMaterialData.objects = obj;
            this.AddMaterialsList.Add(addMaterialData);
        }
        // All entries are rebuilt, not just the new one, so every object's arrays lead with the
        // full current list of extra materials in list order.
        for (int j = 0; j < this.AddMaterialsList.Count; j++)
        {
            if (j == 0)
            {
                this.UpdateAddMaterials(true, this.AddMaterialsList[j].objects);
            }
            else
            {
                this.UpdateAddMaterials(false, this.AddMaterialsList[j].objects);
            }
        }
    }

    /// <summary>
    /// Removes only the first entry with a matching name, whatever its object. Leaving the loop
    /// right after Remove stops the foreach before the changed list is enumerated again. That
    /// object is then rebuilt from its defaults plus the remaining extras.
    /// </summary>
    public void RemoveMaterials(string name)
    {
        GameObject removedObject = null;
        foreach (AddMaterialData materialEntry in this.AddMaterialsList)
        {
            if (materialEntry.name == name)
            {
                removedObject = materialEntry.objects;
                this.AddMaterialsList.Remove(materialEntry);
                break;
            }
        }
        if (removedObject != null)
        {
            this.UpdateAddMaterials(false, removedObject);
        }
    }

    /// <summary>
    /// Rebuilds obj's renderers in two phases. First, every renderer whose GameObject name matches
    /// a recorded default gets those default materials back. Then each renderer gets a new array
    /// with all of AddMaterialsList first, followed by its current materials.
    /// </summary>
    public void UpdateAddMaterials(bool isDefault, GameObject obj)
    {
        SkinnedMeshRenderer[] skinnedRenderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        MeshRenderer[] meshRenderers = obj.GetComponentsInChildren<MeshRenderer>();
        // Matching uses GameObject names only. Two renderers with the same name both take
        // whichever matching snapshot comes last in the list.
        if (this.m_CharDefaultMaterials.Count > 0)
        {
            for (int i = 0; i < skinnedRenderers.Length; i++)
            {
                for (int j = 0; j < this.m_CharDefaultMaterials.Count; j++)
                {
                    CharDefaultMaterialData skinnedDefaultData = this.m_CharDefaultMaterials[j] as CharDefaultMaterialData;
                    if (skinnedDefaultData.MeshObjName == skinnedRenderers[i].gameObject.name)
                    {
                        skinnedRenderers[i].materials = skinnedDefaultData.mts;
                    }
                }
            }
            for (int k = 0; k < meshRenderers.Length; k++)
            {
                for (int l = 0; l < this.m_CharDefaultMaterials.Count; l++)
                {
                    CharDefaultMaterialData meshDefaultData = this.m_CharDefaultMaterials[l] as CharDefaultMaterialData;
                    if (meshDefaultData.MeshObjName == meshRenderers[k].gameObject.name)
                    {
                        meshRenderers[k].materials = meshDefaultData.mts;
                    }
                }
            }
        }
        // With isDefault, the snapshot is cleared and taken again after the restore above. It
        // therefore records the restored base materials, not an array that already holds extras,
        // which keeps extras from stacking each time this is rebuilt.
        if (isDefault)
        {
            this.m_CharDefaultMaterials.Clear();
        }
        for (int m = 0; m < skinnedRenderers.Length; m++)
        {
            Material[] skinnedMaterials = skinnedRenderers[m].materials;
            if (isDefault)
            {
                CharDefaultMaterialData newSkinnedDefaultData = new CharDefaultMaterialData();
                newSkinnedDefaultData.mts = skinnedMaterials;
                newSkinnedDefaultData.MeshObjName = skinnedRenderers[m].gameObject.name;
                this.m_CharDefaultMaterials.Add(newSkinnedDefaultData);
            }
            // Worked example: a renderer with materials [A, B] and one registered extra E becomes
            // [E, A, B]. The array is the original length plus the number of extras, so every
            // original slot is kept after the extras.
            Material[] newSkinnedMaterials = new Material[skinnedMaterials.Length + this.AddMaterialsList.Count];
            for (int n = 0; n < this.AddMaterialsList.Count; n++)
            {
                newSkinnedMaterials[n] = this.AddMaterialsList[n].material;
            }
            int sourceIndex = 0;
            for (int slotIndex = this.AddMaterialsList.Count; slotIndex < newSkinnedMaterials.Length; slotIndex++)
            {
                if (sourceIndex >= skinnedMaterials.Length)
                {
                    break;
                }
                newSkinnedMaterials[slotIndex] = skinnedMaterials[sourceIndex];
                sourceIndex++;
            }
            skinnedRenderers[m].materials = newSkinnedMaterials;
        }
        for (int meshIndex = 0; meshIndex < meshRenderers.Length; meshIndex++)
        {
            Material[] meshMaterials = meshRenderers[meshIndex].materials;
            if (isDefault)
            {
                CharDefaultMaterialData newMeshDefaultData = new CharDefaultMaterialData();
                newMeshDefaultData.mts = meshMaterials;
                newMeshDefaultData.MeshObjName = meshRenderers[meshIndex].gameObject.name;
                this.m_CharDefaultMaterials.Add(newMeshDefaultData);
            }
            Material[] newMeshMaterials = new Material[meshMaterials.Length + this.AddMaterialsList.Count];
            for (int meshAddIndex = 0; meshAddIndex < this.AddMaterialsList.Count; meshAddIndex++)
            {
                newMeshMaterials[meshAddIndex] = this.AddMaterialsList[meshAddIndex].material;
            }
            int meshSourceIndex = 0;
            for (int meshSlotIndex = this.AddMaterialsList.Count; meshSlotIndex < newMeshMaterials.Length; meshSlotIndex++)
            {
                if (meshSourceIndex >= meshMaterials.Length)
                {
                    break;
                }
                newMeshMaterials[meshSlotIndex] = meshMaterials[meshSourceIndex];
                meshSourceIndex++;
            }
            meshRenderers[meshIndex].materials = newMeshMaterials;
        }
    }

    /// <summary>
    /// Switches every renderer under the character to one material loaded from DynamicArtRes by
    /// name. m_UpdateMaterialType is set to -2, so RecoverSkinnedMesh later restores from the
    /// whole-character snapshot. An NPC given the name Hide fades out instead of switching at once.
    /// </summary>
    public void UpdateAllSkinnedMesh(string name, float time)
    {
        SkinnedMeshRenderer[] skinnedRenderers = base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        UnityEngine.Object loadedAsset = RENNETIXResource.Load("DynamicArtRes/" + name);
        Material mt = new Material(loadedAsset as Material);
        MeshRenderer[] meshRenderers = base.gameObject.GetComponentsInChildren<MeshRenderer>();
        this.m_MaterialChangeTime = time;
        this.m_UpdateMaterialType = -2;
        if (base.gameObject.tag == "NPC" && name == "Hide")
        {
            this.FadeOutSkinnedMesh(-1, this.m_CharDefaultMaterials, skinnedRenderers, meshRenderers, mt);
        }
        else
        {
            this.UpdateSkinnedMesh(this.m_CharDefaultMaterials, skinnedRenderers, meshRenderers, mt);
        }
    }

    /// <summary>
    /// Looks for a direct child whose name matches part, taking the first match only, and stores it
    /// in currentPart. It then stacks the material on that child through AddMaterials. If no child
    /// matches, currentPart is left null and nothing happens.
    /// </summary>
    public void AddPartSkinnedMesh(string material, string part, float changeTime)
    {
        this.currentPart = null;
        for (int i = 0; i < base.gameObject.transform.childCount; i++)
        {
            if (base.gameObject.transform.GetChild(i).name == part)
            {
                this.currentPart = base.gameObject.transform.GetChild(i).gameObject;
                break;
            }
        }
        if (this.currentPart == null)
        {
            return;
        }
        this.AddMaterials(material, changeTime, this.currentPart);
    }

    /// <summary>
    /// Same child lookup as AddPartSkinnedMesh, but this replaces the part's materials instead of
    /// adding to them. m_UpdateMaterialType is set to 1 and the part snapshot list is used, so
    /// RecoverSkinnedMesh restores this child only, through currentPart.
    /// </summary>
    public void UpdatePartSkinnedMesh(string material, string part, float changeTime)
    {
        this.currentPart = null;
        for (int i = 0; i < base.gameObject.transform.childCount; i++)
        {
            if (base.gameObject.transform.GetChild(i).name == part)
            {
                this.currentPart = base.gameObject.transform.GetChild(i).gameObject;
                break;
            }
        }
        if (this.currentPart == null)
        {
            return;
        }
        this.m_MaterialChangeTime = changeTime;
        this.m_UpdateMaterialType = 1;
        SkinnedMeshRenderer[] skinnedRenderers = this.currentPart.GetComponentsInChildren<SkinnedMeshRenderer>();
        UnityEngine.Object loadedAsset = RENNETIXResource.Load("DynamicArtRes/" + material);
        Material mt = new Material(loadedAsset as Material);
        MeshRenderer[] meshRenderers = this.currentPart.GetComponentsInChildren<MeshRenderer>();
        this.UpdateSkinnedMesh(this.m_CharPartDefaultMaterials, skinnedRenderers, meshRenderers, mt);
    }

    /// <summary>
    /// Snapshots each renderer's current material array into defaultMaterialList, keyed by
    /// GameObject name. It then fills every slot with mt, keeping the slot count. While m_IsFadeOut
    /// is already set, the call does nothing, so a second replacement cannot overwrite the snapshot
    /// with replacement materials.
    /// </summary>
    private void UpdateSkinnedMesh(ArrayList defaultMaterialList, SkinnedMeshRenderer[] sms, MeshRenderer[] mss, Material mt)
    {
        if (!this.m_IsFadeOut)
        {
            this.m_IsFadeOut = true;
            defaultMaterialList.Clear();
            for (int i = 0; i < sms.Length; i++)
            {
                Material[] skinnedMaterials = sms[i].materials;
                CharDefaultMaterialData skinnedDefaultData = new CharDefaultMaterialData();
                skinnedDefaultData.mts = skinnedMaterials;
                skinnedDefaultData.MeshObjName = sms[i].gameObject.name;
                defaultMaterialList.Add(skinnedDefaultData);
                List<Material> skinnedReplacement = new List<Material>();
                for (int j = 0; j < sms[i].materials.Length; j++)
                {
                    skinnedReplacement.Add(mt);
                }
                sms[i].materials = skinnedReplacement.ToArray();
            }
            for (int k = 0; k < mss.Length; k++)
            {
                Material[] meshMaterials = mss[k].materials;
                CharDefaultMaterialData meshDefaultData = new CharDefaultMaterialData();
                meshDefaultData.mts = meshMaterials;
                meshDefaultData.MeshObjName = mss[k].gameObject.name;
                defaultMaterialList.Add(meshDefaultData);
                List<Material> meshReplacement = new List<Material>();
                for (int l = 0; l < mss[k].materials.Length; l++)
                {
                    meshReplacement.Add(mt);
                }
                mss[k].materials = meshReplacement.ToArray();
            }
        }
    }

    /// <summary>
    /// Fills every material slot of every given renderer with mt, keeping each renderer's slot
    /// count. It takes no snapshot, so it relies on one having been taken earlier.
    /// </summary>
    private void ReplaceSkinnedMesh(SkinnedMeshRenderer[] sms, MeshRenderer[] mss, Material mt)
    {
        for (int i = 0; i < sms.Length; i++)
        {
            List<Material> skinnedReplacement = new List<Material>();
            for (int j = 0; j < sms[i].materials.Length; j++)
            {
                skinnedReplacement.Add(mt);
            }
            sms[i].materials = skinnedReplacement.ToArray();
        }
        for (int k = 0; k < mss.Length; k++)
        {
            List<Material> meshReplacement = new List<Material>();
            for (int l = 0; l < mss[k].materials.Length; l++)
            {
                meshReplacement.Add(mt);
            }
            mss[k].materials = meshReplacement.ToArray();
        }
    }

    /// <summary>
    /// Meant to be called once per frame. Each call moves the alpha of the color property named in
    /// the code by type times a fixed step, on every material that has the property. Type -1 fades
    /// down and type 1 fades up. The first call of a fade also snapshots the default materials.
    /// </summary>
    private void FadeOutSkinnedMesh(int type, ArrayList defaultMaterialList, SkinnedMeshRenderer[] sms, MeshRenderer[] mss, Material mt)
    {
        if (!this.m_IsFadeOut)
        {
            this.m_IsFadeOut = true;
            this.m_IsFadeOutEnd = false;
            defaultMaterialList.Clear();
            for (int i = 0; i < sms.Length; i++)
            {
                Material[] skinnedMaterials = sms[i].materials;
                CharDefaultMaterialData skinnedDefaultData = new CharDefaultMaterialData();
                skinnedDefaultData.mts = skinnedMaterials;
                skinnedDefaultData.MeshObjName = sms[i].gameObject.name;
                defaultMaterialList.Add(skinnedDefaultData);
            }
            for (int j = 0; j < mss.Length; j++)
            {
                Material[] meshMaterials = mss[j].materials;
                CharDefaultMaterialData meshDefaultData = new CharDefaultMaterialData();
                meshDefaultData.mts = meshMaterials;
                meshDefaultData.MeshObjName = mss[j].gameObject.name;
                defaultMaterialList.Add(meshDefaultData);
            }
        }
        if (!this.m_IsFadeOutEnd)
        {
            string colorPropertyName = "_node_9329";
            bool fadeComplete = true;
            for (int k = 0; k < sms.Length; k++)
            {
                Material[] fadeSkinnedMaterials = sms[k].materials;
                // The inner loop stops at the first material without the property, so later slots
                // on that renderer are neither changed nor checked for completion.
                for (int l = 0; l < fadeSkinnedMaterials.Length; l++)
                {
                    if (!fadeSkinnedMaterials[l].HasProperty(colorPropertyName))
                    {
                        break;
                    }
                    Color skinnedColor = fadeSkinnedMaterials[l].GetColor(colorPropertyName);
                    float skinnedAlpha = skinnedColor.a;
                    skinnedAlpha += (float)type * 0.0009803922f;
                    skinnedColor.a = skinnedAlpha;
                    fadeSkinnedMaterials[l].SetColor(colorPropertyName, skinnedColor);
                    // Fading down counts as finished only when every checked alpha is at or below
                    // the lower bound. Fading up needs every alpha at or above the upper bound.
                    // Going between the two bounds at this step size takes about 120 calls.
                    if (type < 0)
                    {
                        if (skinnedColor.a > 0.3803922f)
                        {
                            fadeComplete = false;
                        }
                    }
                    else
                    {
                        if (skinnedColor.a < 0.4980392f)
                        {
                            fadeComplete = false;
                        }
                    }
                }
            }
            for (int m = 0; m < mss.Length; m++)
            {
                Material[] fadeMeshMaterials = mss[m].materials;
                for (int n = 0; n < fadeMeshMaterials.Length; n++)
                {
                    if (!fadeMeshMaterials[n].HasProperty(colorPropertyName))
                    {
                        break;
                    }
                    Color meshColor = fadeMeshMaterials[n].GetColor(colorPropertyName);
                    float meshAlpha = meshColor.a;
                    meshAlpha += (float)type * 0.0009803922f;
                    meshColor.a = meshAlpha;
                    fadeMeshMaterials[n].SetColor(colorPropertyName, meshColor);
                    if (type < 0)
                    {
                        if (meshColor.a > 0.3803922f)
                        {
                            fadeComplete = false;
                        }
                    }
                    else
                    {
                        if (meshColor.a < 0.4980392f)
                        {
                            fadeComplete = false;
                        }
                    }
                }
            }
            if (fadeComplete)
            {
                this.m_IsFadeOutEnd = true;
            }
        }
        // Once the fade has finished, a downward fade replaces all slots with mt, and it does so
        // again on every later call because m_IsFadeOutEnd stays set. An upward fade restores the
        // snapshot and clears the fade, recover and hide flags, so a new hide can start.
        if (this.m_IsFadeOutEnd)
        {
            if (type < 0)
            {
                this.ReplaceSkinnedMesh(sms, mss, mt);
            }
            else
            {
                this.RecoverSkinnedMesh();
                this.m_IsRecoverFadeOut = false;
                this.m_IsFadeOut = false;
                this.m_bHideStatue = false;
            }
        }
    }

    /// <summary>
    /// Per-frame reveal, which only applies to an NPC with the name Hide. The first call puts back
    /// the default materials, drops the color property's alpha to the lower fade bound, and clears
    /// m_IsFadeOutEnd. Every call then steps the alpha up through FadeOutSkinnedMesh with type 1.
    /// </summary>
    private void RecoverFadeOutSkinnerMesh(string name)
    {
        if (base.gameObject.tag == "NPC" && name == "Hide")
        {
            string colorPropertyName = "_node_9329";
            UnityEngine.Object loadedAsset = RENNETIXResource.Load("DynamicArtRes/" + name);
            Material mt = new Material(loadedAsset as Material);
            // m_IsRecoverFadeOut makes the restore and reset happen only once per reveal. Without
            // it, every frame would snap the alpha back down and the fade-in would never finish.
            // FadeOutSkinnedMesh clears this flag when the fade-in completes.
            if (!this.m_IsRecoverFadeOut)
            {
                this.m_IsFadeOutEnd = false;
                this.m_IsRecoverFadeOut = true;
                this.RecoverSkinnedMesh();
                MeshRenderer[] meshRenderers = base.GetComponentsInChildren<MeshRenderer>();
                SkinnedMeshRenderer[] skinnedRenderers = base.GetComponentsInChildren<SkinnedMeshRenderer>();
                for (int i = 0; i < skinnedRenderers.Length; i++)
                {
                    Material[] skinnedMaterials = skinnedRenderers[i].materials;
                    for (int j = 0; j < skinnedMaterials.Length; j++)
                    {
                        if (skinnedMaterials[j].HasProperty(colorPropertyName))
                        {
                            Color skinnedColor = skinnedMaterials[j].GetColor(colorPropertyName);
                            skinnedColor.a = 0.3803922f;
                            skinnedMaterials[j].SetColor(colorPropertyName, skinnedColor);
                        }
                    }
                }
                for (int k = 0; k < meshRenderers.Length; k++)
                {
                    Material[] meshMaterials = meshRenderers[k].materials;
                    for (int l = 0; l < meshMaterials.Length; l++)
                    {
                        if (meshMaterials[l].HasProperty(colorPropertyName))
                        {
                            Color meshColor = meshMaterials[l].GetColor(colorPropertyName);
                            meshColor.a = 0.3803922f;
                            meshMaterials[l].SetColor(colorPropertyName, meshColor);
                        }
                    }
                }
            }
            // The renderers are fetched again here because RecoverSkinnedMesh has just replaced
            // their material arrays. When m_IsFadeOut is still set from the hide,
            // FadeOutSkinnedMesh leaves the snapshot alone.
            MeshRenderer[] fadeMeshRenderers = base.GetComponentsInChildren<MeshRenderer>();
            SkinnedMeshRenderer[] fadeSkinnedRenderers = base.GetComponentsInChildren<SkinnedMeshRenderer>();
            this.FadeOutSkinnedMesh(1, this.m_CharDefaultMaterials, fadeSkinnedRenderers, fadeMeshRenderers, mt);
        }
    }

    /// <summary>
    /// Puts back the snapshot chosen by m_UpdateMaterialType: 1 restores currentPart from the part
    /// list, and -2 or -1 restore the whole character from m_CharDefaultMaterials. Any other value
    /// leaves the renderer arrays empty, so nothing is restored. It also zeroes
    /// m_MaterialChangeTime.
    /// </summary>
    public void RecoverSkinnedMesh()
    {
        this.m_MaterialChangeTime = 0f;
        MeshRenderer[] meshRenderers = new MeshRenderer[0];
        SkinnedMeshRenderer[] skinnedRenderers = new SkinnedMeshRenderer[0];
        ArrayList defaultMaterials = new ArrayList();
        if (this.m_UpdateMaterialType == 1)
        {
            // Type 1 with no currentPart returns before anything else is touched, but
            // m_MaterialChangeTime has already been reset.
            if (this.currentPart == null)
            {
                return;
            }
            defaultMaterials = this.m_CharPartDefaultMaterials;
            skinnedRenderers = this.currentPart.GetComponentsInChildren<SkinnedMeshRenderer>();
            meshRenderers = this.currentPart.GetComponentsInChildren<MeshRenderer>();
        }
        else
        {
            if (this.m_UpdateMaterialType == -2 || this.m_UpdateMaterialType == -1)
            {
                defaultMaterials = this.m_CharDefaultMaterials;
                skinnedRenderers = base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                meshRenderers = base.gameObject.GetComponentsInChildren<MeshRenderer>();
            }
        }
        string colorPropertyName = "_node_9329";
        for (int i = 0; i < skinnedRenderers.Length; i++)
        {
            for (int j = 0; j < defaultMaterials.Count; j++)
            {
                CharDefaultMaterialData skinnedDefaultData = defaultMaterials[j] as CharDefaultMaterialData;
                if (skinnedDefaultData.MeshObjName == skinnedRenderers[i].gameObject.name)
                {
                    skinnedRenderers[i].materials = skinnedDefaultData.mts;
                    // For NPCs, each restored material that has the color property gets the upper
                    // fade bound as its alpha. A restore after a fade therefore leaves the NPC at
                    // the same alpha that a finished fade-in reaches.
                    if (base.gameObject.tag == "NPC")
                    {
                        Material[] skinnedMaterials = skinnedRenderers[i].materials;
                        for (int k = 0; k < skinnedMaterials.Length; k++)
                        {
                            if (skinnedMaterials[k].HasProperty(colorPropertyName))
                            {
                                Color skinnedColor = skinnedMaterials[k].GetColor(colorPropertyName);
                                skinnedColor.a = 0.4980392f;
                                skinnedMaterials[k].SetColor(colorPropertyName, skinnedColor);
                            }
                        }
                    }
                }
            }
        }
        for (int l = 0; l < meshRenderers.Length; l++)
        {
            for (int m = 0; m < defaultMaterials.Count; m++)
            {
                CharDefaultMaterialData meshDefaultData = defaultMaterials[m] as CharDefaultMaterialData;
                if (meshDefaultData.MeshObjName == meshRenderers[l].gameObject.name)
                {
                    meshRenderers[l].materials = meshDefaultData.mts;
                    if (base.gameObject.tag == "NPC")
                    {
                        Material[] meshMaterials = meshRenderers[l].materials;
                        for (int n = 0; n < meshMaterials.Length; n++)
                        {
                            if (meshMaterials[n].HasProperty(colorPropertyName))
                            {
                                Color meshColor = meshMaterials[n].GetColor(colorPropertyName);
                                meshColor.a = 0.4980392f;
                                meshMaterials[n].SetColor(colorPropertyName, meshColor);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the character by disabling every enabled renderer under it. It records each one it
    /// disabled, by GameObject and renderer kind, in m_InvisiableMaterials. Renderers that were
    /// already disabled are not recorded, so VisiableSkinnedMesh will not turn them on.
    /// </summary>
    public void InvisiableSkinnedMesh()
    {
        this.m_IsInvisiableShader = true;
        SkinnedMeshRenderer[] skinnedRenderers = base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < skinnedRenderers.Length; i++)
        {
            if (skinnedRenderers[i].enabled)
            {
                skinnedRenderers[i].enabled = false;
                CharMaterialType hiddenSkinnedEntry = new CharMaterialType();
                hiddenSkinnedEntry.type = "SkinnedMeshRenderer";
                hiddenSkinnedEntry.obj = skinnedRenderers[i].gameObject;
                if (!this.m_InvisiableMaterials.Contains(hiddenSkinnedEntry))
                {
                    this.m_InvisiableMaterials.Add(hiddenSkinnedEntry);
                }
            }
        }
        MeshRenderer[] meshRenderers = base.gameObject.GetComponentsInChildren<MeshRenderer>();
        for (int j = 0; j < meshRenderers.Length; j++)
        {
            if (meshRenderers[j].enabled)
            {
                meshRenderers[j].enabled = false;
                CharMaterialType hiddenMeshEntry = new CharMaterialType();
                hiddenMeshEntry.type = "MeshRenderer";
                hiddenMeshEntry.obj = meshRenderers[j].gameObject;
                if (!this.m_InvisiableMaterials.Contains(hiddenMeshEntry))
                {
                    this.m_InvisiableMaterials.Add(hiddenMeshEntry);
                }
            }
        }
    }

    /// <summary>
    /// Re-enables exactly the renderers recorded by InvisiableSkinnedMesh and then empties the
    /// record. Entries whose GameObject has since been destroyed are dropped first, because Unity
    /// reports destroyed objects as null and GetComponent on them would fail.
    /// </summary>
    public void VisiableSkinnedMesh()
    {
        if (this.m_IsInvisiableShader)
        {
            this.m_IsInvisiableShader = false;
        }
        this.m_InvisiableMaterials.RemoveAll((CharMaterialType entry) => entry.obj == null);
        for (int i = 0; i < this.m_InvisiableMaterials.Count; i++)
        {
            CharMaterialType charMaterialType = this.m_InvisiableMaterials[i];
            if (charMaterialType.type == "SkinnedMeshRenderer")
            {
                // GetComponent returns the first renderer of that kind on the recorded GameObject,
                // which is the one that was disabled whenever the object has only one.
                charMaterialType.obj.GetComponent<SkinnedMeshRenderer>().enabled = true;
            }
            else
            {
                if (charMaterialType.type == "MeshRenderer")
                {
                    charMaterialType.obj.GetComponent<MeshRenderer>().enabled = true;
                }
            }
        }
        this.m_InvisiableMaterials.Clear();
    }

    /// <summary>
    /// Clears m_bDecStatus and reloads move power, standard run velocity and minimum step velocity
    /// from the base attributes looked up by m_RoleName. This undoes any runtime changes to those
    /// three values.
    /// </summary>
    public void RecoverInitMovePower()
    {
        this.m_bDecStatus = false;
        ERoleBaseAttributeList roleBaseAttributeByRoleName = Assets.Scripts.Model.Logic.LObjectIndex.GetRoleBaseAttributeByRoleName(this.m_RoleName);
        this.m_MovePower = roleBaseAttributeByRoleName.m_MovePower;
        this.m_StandardRunVelocity = roleBaseAttributeByRoleName.m_StandardRunVelocity;
        this.m_MinStepVelocity = roleBaseAttributeByRoleName.m_MinStepVelocity;
    }

    /// <summary>
    /// Counts down the forced-move timers for the X and Y axes, never below zero. The frame time is
    /// divided by GetTimeScale() before it is subtracted. The values from before the countdown are
    /// kept, so the code can tell which timer ran out on this frame.
    /// </summary>
    public void ForceMoveTimeUpdate()
    {
        float scaledDeltaTime = Time.deltaTime;
        scaledDeltaTime /= this.GetTimeScale();
        float moveXTime = this.m_CharStatesParams.MoveState.MoveXTime;
        float moveYTime = this.m_CharStatesParams.MoveState.MoveYTime;
        this.m_CharStatesParams.MoveState.MoveXTime -= scaledDeltaTime;
        this.m_CharStatesParams.MoveState.MoveXTime = Mathf.Max(0f, this.m_CharStatesParams.MoveState.MoveXTime);
        this.m_CharStatesParams.MoveState.MoveYTime -= scaledDeltaTime;
        this.m_CharStatesParams.MoveState.MoveYTime = Mathf.Max(0f, this.m_CharStatesParams.MoveState.MoveYTime);
        // When the X timer runs out on this frame, the character is moved by velocity.x times the
        // time that was left, and its horizontal velocity is then zeroed. For example, 0.01 s left
        // at velocity.x 8 moves it 0.08 along x. Gravity is turned back on only if no other move
        // state remains and a skill is active.
        if (moveXTime > 0f && this.m_CharStatesParams.MoveState.MoveXTime == 0f)
        {
            float leftoverOffsetX = this.body.velocity.x * moveXTime;
            base.gameObject.transform.position = new Vector3(base.gameObject.transform.position.x + leftoverOffsetX, base.gameObject.transform.position.y, base.gameObject.transform.position.z);
            this.body.velocity = new Vector3(0f, this.body.velocity.y, this.body.velocity.z);
            if (!this.m_CharStatesParams.MoveState.HaveMoveState() && this.m_CharStatesParams.m_InSkill)
            {
                this.SetUseGravity(true);
            }
        }
        // When the Y timer runs out, only the vertical velocity is zeroed and the position is not
        // nudged. Gravity comes back under the same condition as for X.
        if (moveYTime > 0f && this.m_CharStatesParams.MoveState.MoveYTime == 0f)
        {
            this.body.velocity = new Vector3(this.body.velocity.x, 0f, this.body.velocity.z);
            if (!this.m_CharStatesParams.MoveState.HaveMoveState() && this.m_CharStatesParams.m_InSkill)
            {
                this.SetUseGravity(true);
            }
        }
    }
}
