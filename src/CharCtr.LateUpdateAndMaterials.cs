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
    /// Pushes this frame's character state into the Animator once per frame, after movement logic
    /// has run. Returns early while the game is stopped. Static characters only receive the Float
    /// parameter.
    /// </summary>
    private void LateUpdate()
    {
        if (Assets.Scripts.Model.Logic.LGame.IsStop)
        {
            return;
        }
        Animator component = base.gameObject.GetComponent<Animator>();
        if (IsStatic)
        {
            component.SetInteger("Float", this.m_CharStatesParams.m_FloatPara);
        }
        else
        {
            Rigidbody component2 = base.gameObject.GetComponent<Rigidbody>();
            if (this.m_CharStatesParams.TimeOut)
            {
                AnimatorStateInfo currentAnimatorStateInfo = component.GetCurrentAnimatorStateInfo(0);
                // A timed-out character is snapped to StandBy only on flat ground, when timeout
                // standby is enabled, outside a forced motion, with no blackObj, and not during
                // the warp, death or resurrection states. Without these checks those animations
                // would be cut off mid-play.
                if (this.GetCharStateParams().GroundTiltAngle == 0f && this.GetCharStateParams().TimeOutPlayStandBy && !this.InForcePlayMotion && this.blackObj == null && !currentAnimatorStateInfo.IsName("Warp_in") && !currentAnimatorStateInfo.IsName("Warp_out") && !currentAnimatorStateInfo.IsName("Dead2") && !currentAnimatorStateInfo.IsName("Resurrection"))
                {
                    component.Play("StandBy", 0);
                }
                component.SetInteger("Jumping", 0);
                component.SetInteger("Moving", 0);
                component.SetInteger("Climbing", 0);
                component.SetInteger("Float", 0);
                // Speed 0 freezes the Animator for as long as TimeOut holds. The block below sets
                // it back to 1 on the first frame without TimeOut.
                component.speed = 0f;
            }
            if (!this.m_CharStatesParams.TimeOut)
            {
                component.speed = 1f;
                if (this.m_CharStatesParams.m_InJumpping)
                {
                    component.SetInteger("Jumping", 1);
                    component.SetInteger("StandBy", 0);
                }
                else
                {
                    component.SetInteger("Jumping", 0);
                }
                if (this.m_CharStatesParams.m_ClimbingPara > 0)
                {
                    component.SetInteger("Climbing", 1);
                    component.SetInteger("StandBy", 0);
                }
                else
                {
                    component.SetInteger("Climbing", 0);
                }
                // Moving is 2 for walk and 1 for run. It is left at 0 while a run-turn plays, so
                // the turn is not overridden.
                if (this.m_CharStatesParams.m_IsMoving && !isPlayRurnTurn())
                {
                    if (this.m_CharStatesParams.m_IsWalk)
                    {
                        component.SetInteger("Moving", 2);
                    }
                    else
                    {
                        component.SetInteger("Moving", 1);
                    }
                    component.SetInteger("StandBy", 0);
                    // When m_bLastFreamBound is set, the run or walk values just written are
                    // overwritten with StandBy. Only the last value written in a frame reaches the
                    // Animator.
                    if (this.m_CharStatesParams.m_bLastFreamBound)
                    {
                        component.SetInteger("Moving", 0);
                        component.SetInteger("StandBy", 1);
                    }
                    else
                    {
                        if (this.m_CharStatesParams.m_IsWalk)
                        {
                            component.SetInteger("Moving", 2);
                        }
                        else
                        {
                            component.SetInteger("Moving", 1);
                        }
                        component.SetInteger("StandBy", 0);
                    }
                }
                else
                {
                    component.SetInteger("Moving", 0);
                }
                // While PushPara is the current state, Moving and Jumping are forced to 0 so the
                // push animation is not pulled into a run or jump.
                if (base.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PushPara"))
                {
                    component.SetInteger("Moving", 0);
                    component.SetInteger("Jumping", 0);
                }
                if (this.m_CharStatesParams.MoveBoxPrepare == 1)
                {
                    component.SetInteger("PushPara", 1);
                }
                else
                {
                    component.SetInteger("PushPara", 0);
                }
                component.SetBool("PushBox", this.m_CharStatesParams.PushBox);
                component.SetBool("PullBox", this.m_CharStatesParams.PullBox);
                if (this.m_CharStatesParams.m_BoundFloatLastTime > 0f)
                {
                    component.SetBool("BoundFloat", true);
                }
                else
                {
                    component.SetBool("BoundFloat", false);
                }
                CharInstanceModel component3 = base.gameObject.GetComponent<CharInstanceModel>();
                component.SetBool("InClimbing", this.m_CharStatesParams.m_InClimbing);
                component.SetBool("CancelInClimbing", this.m_CharStatesParams.m_CancelInClimbing);
                component.SetInteger("JumpTimes", this.m_CharStatesParams.m_JumpTimes);
                component.SetInteger("ClimbMoving", this.m_CharStatesParams.m_ClimbMovingPara);
                component.SetInteger("ClimbEnd", this.m_CharStatesParams.m_ClimbEnd);
                component.SetInteger("Float", this.m_CharStatesParams.m_FloatPara);
                component.SetInteger("RunTurn", this.m_CharStatesParams.m_RunTurn);
                component.SetInteger("JumpCrushWall", this.m_CharStatesParams.m_JumpCrushWall);
                component.SetInteger("JumpFromWall", this.m_CharStatesParams.m_JumpFromWall);
                component.SetFloat("MoveSpeedAbs", this.m_CharStatesParams.m_MoveSpeedAbs);
                component.SetBool("Disable", this.m_CharStatesParams.m_IsDisable);
                component.SetBool("IsHoldingEdge", this.m_CharStatesParams.m_IsHoldingEdge);
                component.SetFloat("ClimbEndDelay", this.m_CharStatesParams.m_HoldEdgeLastTime);
                component.SetFloat("GroundTiltAngle", this.m_CharStatesParams.GroundTiltAngle);
                component.SetBool("PassRunStop", this.m_CharStatesParams.PassRunStop);
                component.SetFloat("StandbyState", this.m_CharStatesParams.StandbyState);
                component.SetInteger("HandController", this.m_CharStatesParams.m_HandController);
                component.SetBool("HPRestore", this.m_CharStatesParams.m_HpRestore);
                // DownSpeed carries the signed vertical velocity, so a negative value means
                // falling.
                component.SetFloat("DownSpeed", base.GetComponent<Rigidbody>().velocity.y);
                component.SetFloat("FloatLastTime", this.m_CharStatesParams.m_FloatLastTime);
                component.SetBool("TouchWall", this.m_CharStatesParams.m_IsTouchWall);
            }
            // InRunLastTime is fed only to the current player's Animator.
            if (base.gameObject == LPlayerStatus.GetCurrentPlayer())
            {
                component.SetFloat("InRunLastTime", this.m_CharStatesParams.InRunLastTime);
            }
            // Sprint is cleared whenever the Sprint state is not playing, so it acts as a one-shot
            // trigger and does not stay latched.
            if (!component.GetCurrentAnimatorStateInfo(0).IsName("Sprint"))
            {
                component.SetBool("Sprint", false);
            }
        }
    }

    /// <summary>
    /// Returns true only if the other object has a CharCtr whose GUID is in IgnoreCharColliderList.
    /// An object without CharCtr is never ignored.
    /// </summary>
    public bool IsIgnoreCharCollision(GameObject charObj)
    {
        CharCtr component = charObj.GetComponent<CharCtr>();
        if (component == null)
        {
            return false;
        }
        if (this.IgnoreCharColliderList.ContainsKey(component.m_CharGUID))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Layer 16 triggers are treated as pass-through zones for a platform. The platform collider is
    /// taken from the trigger's parent, so the parent must exist and carry a Collider. Each frame
    /// inside the zone refreshes the entry's frame stamp. The first contact also turns off
    /// collision between every collider of this character and the platform.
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
        Collider component = collider.gameObject.transform.parent.gameObject.GetComponent<Collider>();
        if (this.IgnorePlatformColliderDic.ContainsKey(component))
        {
            this.IgnorePlatformColliderDic[component].CurrentColliderFrame = Time.frameCount;
        }
        else
        {
            CrossPlatformCollider crossPlatformCollider = new CrossPlatformCollider();
            crossPlatformCollider.Collider = component;
            crossPlatformCollider.CurrentColliderFrame = Time.frameCount;
            this.IgnorePlatformColliderDic.Add(component, crossPlatformCollider);
            Collider[] componentsInChildren = base.gameObject.GetComponentsInChildren<Collider>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                Collider collider2 = componentsInChildren[i];
                Assets.Scripts.Utility.PhysicsIgnoreCollosion(collider2.gameObject, component.gameObject, true);
            }
        }
    }

    /// <summary>
    /// Restores collision with platforms whose trigger has not been touched for more than 3 frames.
    /// Removals are gathered first because a Dictionary cannot be changed while it is being
    /// enumerated.
    /// </summary>
    private void OnUpdateTrigger()
    {
        List<Collider> list = new List<Collider>();
        foreach (KeyValuePair<Collider, CrossPlatformCollider> current in this.IgnorePlatformColliderDic)
        {
            if (Time.frameCount - current.Value.CurrentColliderFrame > 3f)
            {
                Collider[] componentsInChildren = base.gameObject.GetComponentsInChildren<Collider>();
                for (int i = 0; i < componentsInChildren.Length; i++)
                {
                    Collider collider = componentsInChildren[i];
                    Assets.Scripts.Utility.PhysicsIgnoreCollosion(collider.gameObject, current.Value.Collider.gameObject, false);
                }
                list.Add(current.Key);
            }
        }

        for (int j = 0; j < list.Count; j++)
        {
            Collider collider2 = list[j];
            // If the character sits within ±0.1 of the platform's height when collision returns,
            // it is lifted to platform y + 0.1. For example, a platform at y 5.0 and a character
            // at 5.05 end up at 5.1, so the character is not left embedded in the platform.
            if (base.gameObject.transform.position.y >= collider2.gameObject.transform.position.y - 0.1f && base.gameObject.transform.position.y < collider2.gameObject.transform.position.y + 0.1f)
            {
                Vector3 position = base.gameObject.transform.position;
                base.gameObject.transform.position = new Vector3(position.x, collider2.gameObject.transform.position.y + 0.1f, position.z);
            }
            this.IgnorePlatformColliderDic.Remove(collider2);
        }
    }

    /// <summary>
    /// True only when a current player exists, has a CharInstanceModel, and holds the TimeStop
    /// status.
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

    /// <summary>
    /// This overload only checks addNewMaterialsList for the name. It adds nothing either way.
    /// </summary>
    public void AddMaterials(string name, float changeTime)
    {
        if (this.addNewMaterialsList.Any((AddMaterialData c) => c.name == name))
        {
            return;
        }
    }

    /// <summary>
    /// An entry is unique per (obj, name) pair. Each call loads a new copy of the DynamicArtRes
    /// material, then rebuilds every listed object. Only index 0 passes isDefault = true, which
    /// recaptures the default materials.
    /// </summary>
    public void AddMaterials(string name, float changeTime, GameObject obj)
    {
        bool flag = false;
        for (int i = 0; i < this.AddMaterialsList.Count; i++)
        {
            if (obj == this.AddMaterialsList[i].objects && name == this.AddMaterialsList[i].name)
            {
                flag = true;
                break;
            }
        }
        if (!flag)
        {
            // A new Material instance is made so that changes to it do not touch the shared asset.
            UnityEngine.Object @object = RENNETIXResource.Load("DynamicArtRes/" + name);
            Material material = new Material(@object as Material);
            AddMaterialData addMaterialData = new AddMaterialData();
            addMaterialData.name = name;
            addMaterialData.time = changeTime;
            addMaterialData.material = material;
            addMaterialData.objects = obj;
            this.AddMaterialsList.Add(addMaterialData);
        }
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
    /// Removes only the first entry with a matching name. The loop breaks right after Remove, so
    /// the foreach never steps past the change to the list. The affected object is then rebuilt
    /// without that entry.
    /// </summary>
    public void RemoveMaterials(string name)
    {
        GameObject gameObject = null;
        foreach (AddMaterialData current in this.AddMaterialsList)
        {
            if (current.name == name)
            {
                gameObject = current.objects;
                this.AddMaterialsList.Remove(current);
                break;
            }
        }
        if (gameObject != null)
        {
            this.UpdateAddMaterials(false, gameObject);
        }
    }

    /// <summary>
    /// First restores the saved defaults by renderer name. When isDefault is true it recaptures
    /// those defaults. It then builds each renderer's array as all added materials followed by the
    /// originals. For example, 2 added materials and 3 originals give [add0, add1, orig0, orig1,
    /// orig2].
    /// </summary>
    public void UpdateAddMaterials(bool isDefault, GameObject obj)
    {
        SkinnedMeshRenderer[] componentsInChildren = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        MeshRenderer[] componentsInChildren2 = obj.GetComponentsInChildren<MeshRenderer>();
        // Defaults are restored before the array is rebuilt, so added materials do not pile up on
        // top of arrays from earlier calls.
        if (this.m_CharDefaultMaterials.Count > 0)
        {
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                for (int j = 0; j < this.m_CharDefaultMaterials.Count; j++)
                {
                    CharDefaultMaterialData charDefaultMaterialData = this.m_CharDefaultMaterials[j] as CharDefaultMaterialData;
                    if (charDefaultMaterialData.MeshObjName == componentsInChildren[i].gameObject.name)
                    {
                        componentsInChildren[i].materials = charDefaultMaterialData.mts;
                    }
                }
            }
            for (int k = 0; k < componentsInChildren2.Length; k++)
            {
                for (int l = 0; l < this.m_CharDefaultMaterials.Count; l++)
                {
                    CharDefaultMaterialData charDefaultMaterialData2 = this.m_CharDefaultMaterials[l] as CharDefaultMaterialData;
                    if (charDefaultMaterialData2.MeshObjName == componentsInChildren2[k].gameObject.name)
                    {
                        componentsInChildren2[k].materials = charDefaultMaterialData2.mts;
                    }
                }
            }
        }
        if (isDefault)
        {
            this.m_CharDefaultMaterials.Clear();
        }
        for (int m = 0; m < componentsInChildren.Length; m++)
        {
            Material[] materials = componentsInChildren[m].materials;
            if (isDefault)
            {
                CharDefaultMaterialData charDefaultMaterialData3 = new CharDefaultMaterialData();
                charDefaultMaterialData3.mts = materials;
                charDefaultMaterialData3.MeshObjName = componentsInChildren[m].gameObject.name;
                this.m_CharDefaultMaterials.Add(charDefaultMaterialData3);
            }
            Material[] array = new Material[materials.Length + this.AddMaterialsList.Count];
            for (int n = 0; n < this.AddMaterialsList.Count; n++)
            {
                array[n] = this.AddMaterialsList[n].material;
            }
            int num = 0;
            for (int num2 = this.AddMaterialsList.Count; num2 < array.Length; num2++)
            {
                if (num >= materials.Length)
                {
                    break;
                }
                array[num2] = materials[num];
                num++;
            }
            componentsInChildren[m].materials = array;
        }
        for (int num3 = 0; num3 < componentsInChildren2.Length; num3++)
        {
            Material[] materials2 = componentsInChildren2[num3].materials;
            if (isDefault)
            {
                CharDefaultMaterialData charDefaultMaterialData4 = new CharDefaultMaterialData();
                charDefaultMaterialData4.mts = materials2;
                charDefaultMaterialData4.MeshObjName = componentsInChildren2[num3].gameObject.name;
                this.m_CharDefaultMaterials.Add(charDefaultMaterialData4);
            }
            Material[] array2 = new Material[materials2.Length + this.AddMaterialsList.Count];
            for (int num4 = 0; num4 < this.AddMaterialsList.Count; num4++)
            {
                array2[num4] = this.AddMaterialsList[num4].material;
            }
            int num5 = 0;
            for (int num6 = this.AddMaterialsList.Count; num6 < array2.Length; num6++)
            {
                if (num5 >= materials2.Length)
                {
                    break;
                }
                array2[num6] = materials2[num5];
                num5++;
            }
            componentsInChildren2[num3].materials = array2;
        }
    }

    /// <summary>
    /// Sets type -2 so RecoverSkinnedMesh later restores the whole character. An NPC receiving
    /// "Hide" fades out and only then swaps materials. All other cases swap at once.
    /// </summary>
    public void UpdateAllSkinnedMesh(string name, float time)
    {
        SkinnedMeshRenderer[] componentsInChildren = base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        UnityEngine.Object @object = RENNETIXResource.Load("DynamicArtRes/" + name);
        Material mt = new Material(@object as Material);
        MeshRenderer[] componentsInChildren2 = base.gameObject.GetComponentsInChildren<MeshRenderer>();
        this.m_MaterialChangeTime = time;
        this.m_UpdateMaterialType = -2;
        if (base.gameObject.tag == "NPC" && name == "Hide")
        {
            this.FadeOutSkinnedMesh(-1, this.m_CharDefaultMaterials, componentsInChildren, componentsInChildren2, mt);
        }
        else
        {
            this.UpdateSkinnedMesh(this.m_CharDefaultMaterials, componentsInChildren, componentsInChildren2, mt);
        }
    }

    /// <summary>
    /// Looks only at direct children for a name match. If no child matches, nothing happens.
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
    /// Type 1 makes RecoverSkinnedMesh restore only currentPart from m_CharPartDefaultMaterials. If
    /// no direct child matches the name, nothing changes.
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
        SkinnedMeshRenderer[] componentsInChildren = this.currentPart.GetComponentsInChildren<SkinnedMeshRenderer>();
        UnityEngine.Object @object = RENNETIXResource.Load("DynamicArtRes/" + material);
        Material mt = new Material(@object as Material);
        MeshRenderer[] componentsInChildren2 = this.currentPart.GetComponentsInChildren<MeshRenderer>();
        this.UpdateSkinnedMesh(this.m_CharPartDefaultMaterials, componentsInChildren, componentsInChildren2, mt);
    }

    /// <summary>
    /// Runs once until m_IsFadeOut is cleared. Later calls neither save new defaults nor swap
    /// again, which keeps the saved originals from being overwritten by the replacement material.
    /// Each slot is filled with mt and the slot count is kept.
    /// </summary>
    private void UpdateSkinnedMesh(ArrayList defaultMaterialList, SkinnedMeshRenderer[] sms, MeshRenderer[] mss, Material mt)
    {
        if (!this.m_IsFadeOut)
        {
            this.m_IsFadeOut = true;
            defaultMaterialList.Clear();
            for (int i = 0; i < sms.Length; i++)
            {
                Material[] materials = sms[i].materials;
                CharDefaultMaterialData charDefaultMaterialData = new CharDefaultMaterialData();
                charDefaultMaterialData.mts = materials;
                charDefaultMaterialData.MeshObjName = sms[i].gameObject.name;
                defaultMaterialList.Add(charDefaultMaterialData);
                List<Material> list = new List<Material>();
                for (int j = 0; j < sms[i].materials.Length; j++)
                {
                    list.Add(mt);
                }
                sms[i].materials = list.ToArray();
            }
            for (int k = 0; k < mss.Length; k++)
            {
                Material[] materials2 = mss[k].materials;
                CharDefaultMaterialData charDefaultMaterialData2 = new CharDefaultMaterialData();
                charDefaultMaterialData2.mts = materials2;
                charDefaultMaterialData2.MeshObjName = mss[k].gameObject.name;
                defaultMaterialList.Add(charDefaultMaterialData2);
                List<Material> list2 = new List<Material>();
                for (int l = 0; l < mss[k].materials.Length; l++)
                {
                    list2.Add(mt);
                }
                mss[k].materials = list2.ToArray();
            }
        }
    }

    private void ReplaceSkinnedMesh(SkinnedMeshRenderer[] sms, MeshRenderer[] mss, Material mt)
    {
        for (int i = 0; i < sms.Length; i++)
        {
            List<Material> list = new List<Material>();
            for (int j = 0; j < sms[i].materials.Length; j++)
            {
                list.Add(mt);
            }
            sms[i].materials = list.ToArray();
        }
        for (int k = 0; k < mss.Length; k++)
        {
            List<Material> list2 = new List<Material>();
            for (int l = 0; l < mss[k].materials.Length; l++)
            {
                list2.Add(mt);
            }
            mss[k].materials = list2.ToArray();
        }
    }

    /// <summary>
    /// type -1 fades out and type 1 fades back in. Each call moves the alpha by type × 0.0009803922
    /// (1/1020). The fade ends once every material is at or below 0.3803922 going out, or at or
    /// above 0.4980392 going in. From 0.4980392 down to 0.3803922 takes about 120 calls.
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
                Material[] materials = sms[i].materials;
                CharDefaultMaterialData charDefaultMaterialData = new CharDefaultMaterialData();
                charDefaultMaterialData.mts = materials;
                charDefaultMaterialData.MeshObjName = sms[i].gameObject.name;
                defaultMaterialList.Add(charDefaultMaterialData);
            }
            for (int j = 0; j < mss.Length; j++)
            {
                Material[] materials2 = mss[j].materials;
                CharDefaultMaterialData charDefaultMaterialData2 = new CharDefaultMaterialData();
                charDefaultMaterialData2.mts = materials2;
                charDefaultMaterialData2.MeshObjName = mss[j].gameObject.name;
                defaultMaterialList.Add(charDefaultMaterialData2);
            }
        }
        if (!this.m_IsFadeOutEnd)
        {
            string text = "_node_9329";
            bool flag = true;
            for (int k = 0; k < sms.Length; k++)
            {
                Material[] materials3 = sms[k].materials;
                for (int l = 0; l < materials3.Length; l++)
                {
                    // The scan of a renderer stops at its first material without the property.
                    // Materials after it are skipped and cannot block completion.
                    if (!materials3[l].HasProperty(text))
                    {
                        break;
                    }
                    Color color = materials3[l].GetColor(text);
                    float num = color.a;
                    num += (float)type * 0.0009803922f;
                    color.a = num;
                    materials3[l].SetColor(text, color);
                    if (type < 0)
                    {
                        if (color.a > 0.3803922f)
                        {
                            flag = false;
                        }
                    }
                    else
                    {
                        if (color.a < 0.4980392f)
                        {
                            flag = false;
                        }
                    }
                }
            }
            for (int m = 0; m < mss.Length; m++)
            {
                Material[] materials4 = mss[m].materials;
                for (int n = 0; n < materials4.Length; n++)
                {
                    if (!materials4[n].HasProperty(text))
                    {
                        break;
                    }
                    Color color2 = materials4[n].GetColor(text);
                    float num2 = color2.a;
                    num2 += (float)type * 0.0009803922f;
                    color2.a = num2;
                    materials4[n].SetColor(text, color2);
                    if (type < 0)
                    {
                        if (color2.a > 0.3803922f)
                        {
                            flag = false;
                        }
                    }
                    else
                    {
                        if (color2.a < 0.4980392f)
                        {
                            flag = false;
                        }
                    }
                }
            }
            if (flag)
            {
                this.m_IsFadeOutEnd = true;
            }
        }
        if (this.m_IsFadeOutEnd)
        {
            // At the end of a fade-out the materials are swapped to mt. At the end of a fade-in
            // the defaults are restored and the fade, recover and hide flags are reset, so a new
            // hide can start.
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
    /// Only an NPC receiving "Hide" is affected. The first call restores the defaults and sets
    /// their alpha to the faded-out level 0.3803922. Every call then steps the fade-in.
    /// </summary>
    private void RecoverFadeOutSkinnerMesh(string name)
    {
        if (base.gameObject.tag == "NPC" && name == "Hide")
        {
            string text = "_node_9329";
            UnityEngine.Object @object = RENNETIXResource.Load("DynamicArtRes/" + name);
            Material mt = new Material(@object as Material);
            if (!this.m_IsRecoverFadeOut)
            {
                this.m_IsFadeOutEnd = false;
                this.m_IsRecoverFadeOut = true;
                this.RecoverSkinnedMesh();
                MeshRenderer[] componentsInChildren = base.GetComponentsInChildren<MeshRenderer>();
                SkinnedMeshRenderer[] componentsInChildren2 = base.GetComponentsInChildren<SkinnedMeshRenderer>();
                for (int i = 0; i < componentsInChildren2.Length; i++)
                {
                    Material[] materials = componentsInChildren2[i].materials;
                    for (int j = 0; j < materials.Length; j++)
                    {
                        if (materials[j].HasProperty(text))
                        {
                            Color color = materials[j].GetColor(text);
                            color.a = 0.3803922f;
                            materials[j].SetColor(text, color);
                        }
                    }
                }
                for (int k = 0; k < componentsInChildren.Length; k++)
                {
                    Material[] materials2 = componentsInChildren[k].materials;
                    for (int l = 0; l < materials2.Length; l++)
                    {
                        if (materials2[l].HasProperty(text))
                        {
                            Color color2 = materials2[l].GetColor(text);
                            color2.a = 0.3803922f;
                            materials2[l].SetColor(text, color2);
                        }
                    }
                }
            }
            MeshRenderer[] componentsInChildren3 = base.GetComponentsInChildren<MeshRenderer>();
            SkinnedMeshRenderer[] componentsInChildren4 = base.GetComponentsInChildren<SkinnedMeshRenderer>();
            this.FadeOutSkinnedMesh(1, this.m_CharDefaultMaterials, componentsInChildren4, componentsInChildren3, mt);
        }
    }

    /// <summary>
    /// Restores only according to m_UpdateMaterialType. Type 1 restores currentPart and returns
    /// early when it is null. Types -2 and -1 restore the whole character. Any other value restores
    /// nothing. On NPCs the alpha is reset to the fully faded-in 0.4980392.
    /// </summary>
    public void RecoverSkinnedMesh()
    {
        this.m_MaterialChangeTime = 0f;
        MeshRenderer[] array = new MeshRenderer[0];
        SkinnedMeshRenderer[] array2 = new SkinnedMeshRenderer[0];
        ArrayList list = new ArrayList();
        if (this.m_UpdateMaterialType == 1)
        {
            if (this.currentPart == null)
            {
                return;
            }
            list = this.m_CharPartDefaultMaterials;
            array2 = this.currentPart.GetComponentsInChildren<SkinnedMeshRenderer>();
            array = this.currentPart.GetComponentsInChildren<MeshRenderer>();
        }
        else
        {
            if (this.m_UpdateMaterialType == -2 || this.m_UpdateMaterialType == -1)
            {
                list = this.m_CharDefaultMaterials;
                array2 = base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                array = base.gameObject.GetComponentsInChildren<MeshRenderer>();
            }
        }
        string text = "_node_9329";
        for (int i = 0; i < array2.Length; i++)
        {
            for (int j = 0; j < list.Count; j++)
            {
                CharDefaultMaterialData charDefaultMaterialData = list[j] as CharDefaultMaterialData;
                if (charDefaultMaterialData.MeshObjName == array2[i].gameObject.name)
                {
                    array2[i].materials = charDefaultMaterialData.mts;
                    if (base.gameObject.tag == "NPC")
                    {
                        Material[] materials = array2[i].materials;
                        for (int k = 0; k < materials.Length; k++)
                        {
                            if (materials[k].HasProperty(text))
                            {
                                Color color = materials[k].GetColor(text);
                                color.a = 0.4980392f;
                                materials[k].SetColor(text, color);
                            }
                        }
                    }
                }
            }
        }
        for (int l = 0; l < array.Length; l++)
        {
            for (int m = 0; m < list.Count; m++)
            {
                CharDefaultMaterialData charDefaultMaterialData2 = list[m] as CharDefaultMaterialData;
                if (charDefaultMaterialData2.MeshObjName == array[l].gameObject.name)
                {
                    array[l].materials = charDefaultMaterialData2.mts;
                    if (base.gameObject.tag == "NPC")
                    {
                        Material[] materials2 = array[l].materials;
                        for (int n = 0; n < materials2.Length; n++)
                        {
                            if (materials2[n].HasProperty(text))
                            {
                                Color color2 = materials2[n].GetColor(text);
                                color2.a = 0.4980392f;
                                materials2[n].SetColor(text, color2);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Disables every enabled renderer and records its object. Only renderers this call turned off
    /// are restored later, so ones that were already hidden stay hidden.
    /// </summary>
    public void InvisiableSkinnedMesh()
    {
        this.m_IsInvisiableShader = true;
        SkinnedMeshRenderer[] componentsInChildren = base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            if (componentsInChildren[i].enabled)
            {
                componentsInChildren[i].enabled = false;
                CharMaterialType charMaterialType = new CharMaterialType();
                charMaterialType.type = "SkinnedMeshRenderer";
                charMaterialType.obj = componentsInChildren[i].gameObject;
                if (!this.m_InvisiableMaterials.Contains(charMaterialType))
                {
                    this.m_InvisiableMaterials.Add(charMaterialType);
                }
            }
        }
        MeshRenderer[] componentsInChildren2 = base.gameObject.GetComponentsInChildren<MeshRenderer>();
        for (int j = 0; j < componentsInChildren2.Length; j++)
        {
            if (componentsInChildren2[j].enabled)
            {
                componentsInChildren2[j].enabled = false;
                CharMaterialType charMaterialType2 = new CharMaterialType();
                charMaterialType2.type = "MeshRenderer";
                charMaterialType2.obj = componentsInChildren2[j].gameObject;
                if (!this.m_InvisiableMaterials.Contains(charMaterialType2))
                {
                    this.m_InvisiableMaterials.Add(charMaterialType2);
                }
            }
        }
    }

    public void VisiableSkinnedMesh()
    {
        if (this.m_IsInvisiableShader)
        {
            this.m_IsInvisiableShader = false;
        }
        // Entries whose object was destroyed are dropped before re-enabling, since Unity treats a
        // destroyed object as null.
        this.m_InvisiableMaterials.RemoveAll((CharMaterialType c) => c.obj == null);
        for (int i = 0; i < this.m_InvisiableMaterials.Count; i++)
        {
            CharMaterialType charMaterialType = this.m_InvisiableMaterials[i];
            if (charMaterialType.type == "SkinnedMeshRenderer")
            {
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

    public void RecoverInitMovePower()
    {
        this.m_bDecStatus = false;
        ERoleBaseAttributeList roleBaseAttributeByRoleName = Assets.Scripts.Model.Logic.LObjectIndex.GetRoleBaseAttributeByRoleName(this.m_RoleName);
        this.m_MovePower = roleBaseAttributeByRoleName.m_MovePower;
        this.m_StandardRunVelocity = roleBaseAttributeByRoleName.m_StandardRunVelocity;
        this.m_MinStepVelocity = roleBaseAttributeByRoleName.m_MinStepVelocity;
    }

    /// <summary>
    /// Counts down the forced-move timers using delta time divided by GetTimeScale, with the timers
    /// clamped at 0. A timer's end is detected only on the frame it goes from above 0 to exactly 0.
    /// </summary>
    public void ForceMoveTimeUpdate()
    {
        float num = Time.deltaTime;
        num /= this.GetTimeScale();
        float moveXTime = this.m_CharStatesParams.MoveState.MoveXTime;
        float moveYTime = this.m_CharStatesParams.MoveState.MoveYTime;
        this.m_CharStatesParams.MoveState.MoveXTime -= num;
        this.m_CharStatesParams.MoveState.MoveXTime = Mathf.Max(0f, this.m_CharStatesParams.MoveState.MoveXTime);
        this.m_CharStatesParams.MoveState.MoveYTime -= num;
        this.m_CharStatesParams.MoveState.MoveYTime = Mathf.Max(0f, this.m_CharStatesParams.MoveState.MoveYTime);
        if (moveXTime > 0f && this.m_CharStatesParams.MoveState.MoveXTime == 0f)
        {
            // The leftover time before the frame's decrement is added as a position offset. For
            // example, vx 4 with 0.01 left moves the character 0.04 before x velocity is zeroed.
            float larr = this.body.velocity.x * moveXTime;
            base.gameObject.transform.position = new Vector3(base.gameObject.transform.position.x + larr, base.gameObject.transform.position.y, base.gameObject.transform.position.z);
            this.body.velocity = new Vector3(0f, this.body.velocity.y, this.body.velocity.z);
            // Gravity comes back only when no move state remains and the character is in a skill.
            if (!this.m_CharStatesParams.MoveState.HaveMoveState() && this.m_CharStatesParams.m_InSkill)
            {
                this.SetUseGravity(true);
            }
        }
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
