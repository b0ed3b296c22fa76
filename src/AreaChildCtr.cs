/*
 * Forwards trigger-stay and trigger-exit events from this child collider to the AreaDetectionCtr
 * on its parent transform, which is looked up on first use and then cached.
 */
using Assets.Scripts;
using UnityEngine;

public class AreaChildCtr : MonoBehaviour
{
    private AreaDetectionCtr _areaDetectionCtr;
    private AreaDetectionCtr areaDetectionCtr
    {
        get
        {
            // While the cache is null, the parent is searched again on every access, so a parent
            // without the component is searched on each event.
            if (_areaDetectionCtr == null)
            {
                _areaDetectionCtr = transform.parent.GetComponent<AreaDetectionCtr>();
            }

            return _areaDetectionCtr;
        }
    }

	void Awake () {
	    
	}

    void OnTriggerStay(Collider other)
    {
        if(areaDetectionCtr)
            areaDetectionCtr.OnTriggerStay(other);
    }

    void OnTriggerExit(Collider other)
    {
        if (areaDetectionCtr)
            areaDetectionCtr.OnTriggerExit(other);
    }
}
