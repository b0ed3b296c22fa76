/*
 * Keeps temporary overlay materials on every MeshRenderer and SkinnedMeshRenderer under this
 * object and puts the default materials back when they expire or are removed. Awake saves each
 * renderer's default material array, keyed by its GameObject. AddMaterials, RemoveMaterials and
 * timer expiry in Update all do the same two steps in order: restore the defaults, then rebuild
 * each renderer's array with the overlays first and the defaults after. addMaterialsList sets the
 * overlay order, and OnDestroy clears it and restores the defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 角色的材质
/// </summary>
public class CharMaterialCtr : MonoBehaviour
{
    //临时增加材质的队列
    List<AddMaterialData> addMaterialsList = new List<AddMaterialData>();

    //角色默认材质队列
    List<CharDefaultMaterialData> defaultMaterialsList = new List<CharDefaultMaterialData>();
    List<CharDefaultMaterialData> defaultSkinnedMaterialsList = new List<CharDefaultMaterialData>();

    /// <summary>
    /// The defaults must be saved before any AddMaterials call; otherwise an overlaid array would
    /// be saved as the default.
    /// </summary>
    void Awake()
    {
        InitDefaultMaterials();
    }

    void Update()
    {
        // Expired entries are collected first because removing from addMaterialsList inside its
        // own foreach would throw InvalidOperationException.
        List<AddMaterialData> removeList = new List<AddMaterialData>();
        foreach (AddMaterialData item in addMaterialsList)
        {
            // A changeTime of 2 at 60 fps expires after about 120 frames.
            item.time -= Time.deltaTime;
            if (item.time <= 0)
            {
                removeList.Add(item);
            }
        }

        foreach (AddMaterialData item in removeList)
        {
            addMaterialsList.Remove(item);
        }

        // Materials are rebuilt only when something expired, so renderers are not reassigned every
        // frame.
        if (removeList.Count > 0)
        {
            // Defaults are restored before overlaying because UpdateAddOneMaterials uses the
            // current array as its base. Without this, defaults [A,B] with overlay X give [X,A,B],
            // and adding Y would then give [X,Y,X,A,B].
            RecoverDefaultMaterials();
            UpdateAddMaterials();
        }
    }

    /// <summary>
    /// Clearing the overlays first leaves only the defaults to reapply.
    /// </summary>
    void OnDestroy()
    {
        addMaterialsList.Clear();
        RecoverDefaultMaterials();
    }

    void InitDefaultMaterials()
    {
        // Snapshot of each renderer's material array taken at Awake; renderers added to the
        // hierarchy later are saved by UpdateAddMaterials before their first overlay.
        defaultMaterialsList.Clear();
        defaultSkinnedMaterialsList.Clear();

        SkinnedMeshRenderer[] skinnedRenderers = this.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer item in skinnedRenderers)
        {
            SaveDefaultIfMissing(defaultSkinnedMaterialsList, item);
        }

        MeshRenderer[] meshRenderers = this.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer item in meshRenderers)
        {
            SaveDefaultIfMissing(defaultMaterialsList, item);
        }
    }

    /// <summary>
    /// Each renderer gets its default saved first, so renderers that appeared after Awake can still
    /// be restored later.
    /// </summary>
    void UpdateAddMaterials()
    {
        SkinnedMeshRenderer[] skinnedRenderers = this.GetComponentsInChildren<SkinnedMeshRenderer>();
        MeshRenderer[] meshRenderers = this.GetComponentsInChildren<MeshRenderer>();

        foreach (SkinnedMeshRenderer item in skinnedRenderers)
        {
            SaveDefaultIfMissing(defaultSkinnedMaterialsList, item);
            UpdateAddOneMaterials(item);
        }
        foreach (MeshRenderer item in meshRenderers)
        {
            SaveDefaultIfMissing(defaultMaterialsList, item);
            UpdateAddOneMaterials(item);
        }

    }

    private void SaveDefaultIfMissing(List<CharDefaultMaterialData> list, Renderer r)
    {
        // Only the first snapshot per GameObject is kept, so later calls never overwrite a default
        // with an overlaid array.
        if (list.Any(c => c.Object == r.gameObject))
        {
            return;
        }
        CharDefaultMaterialData defaultData = new CharDefaultMaterialData();
        defaultData.mts = r.materials;
        defaultData.MeshObjName = r.gameObject.name;
        defaultData.Object = r.gameObject;
        list.Add(defaultData);
    }

    void UpdateAddOneMaterials(Renderer m)
    {
        Material[] oldMts = m.materials;

        // Example: 2 old materials and 1 overlay give length 3, with the overlay at index 0 and
        // the old materials at 1 and 2.
        Material[] newMts = new Material[oldMts.Length + addMaterialsList.Count];

        // 在所有材质的最前面 增加显示
        for (int i = 0; i < addMaterialsList.Count; i++)
        {
            newMts[i] = addMaterialsList[i].material;
        }


        // 重新 绑定老的材质
        int oldIndex = 0;
        for (int i = addMaterialsList.Count; i < newMts.Length; i++)
        {
            if (oldIndex >= oldMts.Length)
            {
                break;
            }
            newMts[i] = oldMts[oldIndex];
            oldIndex++;
        }

        m.materials = newMts;
    }

    public void AddMaterials(string name, float changeTime)
    {
        // A name that is already active is ignored, so its remaining time is not reset.
        if (addMaterialsList.Any(c => c.name == name))
        {
            return;
        }
        // new Material makes a copy of the loaded asset for this overlay entry.
        Material material = new Material(RENNETIXResource.Load("DynamicArtRes/" + name) as Material);

        AddMaterialData newData = new AddMaterialData();
        newData.name = name;
        newData.time = changeTime;
        newData.material = material;

        addMaterialsList.Add(newData);

        RecoverDefaultMaterials();

        UpdateAddMaterials();
    }

    public void RemoveMaterials(string name)
    {
        // An unknown name does nothing.
        AddMaterialData removeData = addMaterialsList.FirstOrDefault(c => c.name == name);

        if (removeData == null)
        {
            return;
        }

        addMaterialsList.Remove(removeData);

        RecoverDefaultMaterials();

        UpdateAddMaterials();
    }

    /// <summary>
    /// Each saved default is matched against the objects currently under this transform. Entries
    /// whose object is no longer found among those Transforms are skipped, and
    /// GetComponentsInChildren leaves out inactive objects by default.
    /// </summary>
    public void RecoverDefaultMaterials()
    {
        foreach (var item in defaultMaterialsList)
        {
            foreach (var tsfChild in transform.GetComponentsInChildren<Transform>())
            {
                if (item.Object == tsfChild.gameObject)
                {
                    tsfChild.GetComponent<MeshRenderer>().materials = item.mts;
                    break;
                }
            }

        }
        foreach (var item in defaultSkinnedMaterialsList)
        {
            foreach (var tsfChild in transform.GetComponentsInChildren<Transform>())
            {
                if (item.Object == tsfChild.gameObject)
                {
                    tsfChild.GetComponent<SkinnedMeshRenderer>().materials = item.mts;
                    break;
                }
            }

        }
    }
}
