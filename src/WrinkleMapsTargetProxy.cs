/*
 * Forwards this object's render callbacks to the owning driver, in edit mode too; owner must be
 * set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WrinkleMapsTargetProxy : MonoBehaviour
{
    [HideInInspector]
    public WrinkleMapsDriver owner;

    void OnWillRenderObject()
    {
        owner.ProxyWillRenderObject();
    }

    void OnRenderObject()
    {
        owner.ProxyRenderObject();
    }
}
