/*
 * Dissolves the skinned meshes of an object by raising every material's _Cutoff value to 1 at one
 * unit per second. Start records the starting values in child-renderer and material order.
 * DeadCutoff walks the same order, so the running index num lines each value up with its material.
 * When all values reach 1, writing stops and the object is destroyed if its name contains "Dead".
 * DeadBodyCtr adds this component once a corpse's time runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CutoffCtr : MonoBehaviour {

    //需要溶解的参数
    public List<float> StartCutoff = new List<float>();
    //需要设置的参数
    List<float> CurrentCutoff = new List<float>();

    void Start()
    {


        SkinnedMeshRenderer[] skms = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();


        foreach (SkinnedMeshRenderer skm in skms)
        {

            Material[] mats = skm.materials;

            for (int k = 0; k < mats.Length; k++)
            {
                if (mats[k].HasProperty("_Cutoff"))
                {
                    StartCutoff.Add(mats[k].GetFloat("_Cutoff"));
                }
            }

        }

        CurrentCutoff.AddRange(StartCutoff);
    }

    void Update()
    {

        bool IsOver = true;
        for (int i = 0; i < CurrentCutoff.Count; i++)
        {
            // For example, a start value of 0.4 reaches the cap of 1 after 0.6 s.
            CurrentCutoff[i] += Time.deltaTime;
            CurrentCutoff[i] = Mathf.Min(CurrentCutoff[i], 1);
            if (IsOver && CurrentCutoff[i] < 1)
            {
                IsOver = false;
            }
        }
        if (IsOver)
        {
            // Objects whose names lack "Dead" stay, fully cut off, and return here each frame.
            if (name.Contains("Dead")) {
                Destroy(this.gameObject);
            }
            
            return;
        }
        DeadCutoff();

    }

    public void DeadCutoff()
    {


        int num = 0;
        SkinnedMeshRenderer[] skms = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();


        foreach (SkinnedMeshRenderer skm in skms)
        {

            Material[] mats = skm.materials;
            // Exceptions are swallowed. For example, an index beyond the recorded values ends only
            // that renderer's loop.
            try
            {
                for (int k = 0; k < mats.Length; k++)
                {
                    if (mats[k].HasProperty("_Cutoff"))
                    {
                        mats[k].SetFloat("_Cutoff", CurrentCutoff[num]);
                        num++;
                    }
                }
            }
            catch (Exception)
            {

            }

        }




    }


}
