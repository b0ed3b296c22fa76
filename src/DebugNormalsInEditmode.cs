/*
 * In edit mode only, each frame this casts a ray down at every child mesh's position and draws
 * debug lines for the ray, the surface normal it hits and, when that surface is the terrain set on
 * the sibling CombineChildrenAFS component, the terrain's interpolated normal. It reads that
 * component's settings and may overwrite its GroundMaxDistance.
 */
using UnityEngine;
using UnityEngine;

[ExecuteInEditMode]
public class DebugNormalsInEditmode : MonoBehaviour
{
    CombineChildrenAFS cc;




    void Update()
    {
        if (!Application.isPlaying)
        {
            cc = GetComponent<CombineChildrenAFS>(); ;
            Component[] filters = GetComponentsInChildren(typeof(MeshFilter));

            foreach (MeshFilter filter in filters)
            {
                Vector3 s = filter.GetComponent<Renderer>().transform.position;
                // A negative distance is written back as 0.01 on the shared component, so the
                // change stays.
                if (cc.GroundMaxDistance < 0)
                {
                    cc.GroundMaxDistance = 0.01f;
                }
                RaycastHit hit;
                // The ray starts half the distance above the mesh and travels the full distance:
                // with 2, it runs from 1 above to 1 below.
                if (Physics.Raycast(s + Vector3.up * cc.GroundMaxDistance * 0.5f, Vector3.down, out hit, cc.GroundMaxDistance))
                {
                    Debug.DrawLine(s + Vector3.up * cc.GroundMaxDistance * 0.5f, s - (cc.GroundMaxDistance) * Vector3.up * 0.5f, Color.green, 0.1f);
                    Debug.DrawLine(s, s + 1 * hit.normal, Color.red, 0.1f);


                    if (cc.UnderlayingTerrain)
                    {
                        // The offset from the terrain origin is divided by the terrain's x size
                        // for both axes.
                        Vector3 pos = (hit.point - cc.UnderlayingTerrain.transform.position) / cc.UnderlayingTerrain.terrainData.size.x;
                        // The hit counts as terrain only when the object names match.
                        if (hit.transform.gameObject.name == cc.UnderlayingTerrain.name)
                        {
                            if (cc.debugNormals)
                            {
                                Debug.DrawLine(s, s + cc.UnderlayingTerrain.terrainData.GetInterpolatedNormal(pos.x, pos.z), Color.blue, 5);

                            }
                            hit.normal = cc.UnderlayingTerrain.terrainData.GetInterpolatedNormal(pos.x, pos.z);
                        }
                    }


                }
                else
                {
                    // With no hit, an upward normal is drawn in yellow.
                    hit.normal = new Vector3(0, 1, 0);
                    Debug.DrawLine(s, s + 1 * hit.normal, Color.yellow, 0.1f);

                }

            }

        }
    }
}
