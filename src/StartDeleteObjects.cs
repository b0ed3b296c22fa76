/*
 * On start, immediately destroys each object named in ObjList, found as a path under the root
 * transform; missing names are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartDeleteObjects : MonoBehaviour
{
    public List<string> ObjList = new List<string>();

    // Use this for initialization
    void Start()
    {
        for (var i = 0; i < ObjList.Count; i++)
        {
            var go = this.gameObject.transform.root.Find(ObjList[i]);
            if (go != null)
            {
                DestroyImmediate(go.gameObject);
            }
        }
    }
}
