/*
 * Water volume on a BoxCollider trigger. It flags CharCtr objects as in water while they overlap
 * it and plays splash effects at the water's top surface. A layer-8 character that falls in is
 * recorded by instance id and gets the entry effect. While recorded, it gets the exit effect
 * whenever it is jumping and more than 10 frames have passed since its last effect. Leaving clears
 * both the flag and the record, so the next fall plays the entry effect again.
 */
using Assets.Scripts;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class WaterObj : MonoBehaviour
{
    public string InWaterEffectName = "eff_in_water";
    public string OutWaterEffectName = "eff_out_water";

    private Dictionary<int, WaterTriggerObj> triggerEnterObjs = new Dictionary<int, WaterTriggerObj>();

    // Use this for initialization
    void Start()
    {
        // Layer 4 and trigger mode are set in code, so the object does not rely on its scene
        // setup.
        gameObject.layer = 4;
        GetComponent<BoxCollider>().isTrigger = true;
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var p in triggerEnterObjs)
        {
            // The frame gap keeps one jump from replaying the effect on every frame it lasts.
            if (p.Value.Obj && p.Value.Obj.GetComponent<CharCtr>() && Time.frameCount - p.Value.LastJumpFrameCount > 10 && p.Value.Obj.GetComponent<CharCtr>().GetCharStateParams().m_InJumpping)
            {
                TriggerJump(p.Value.Obj);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<CharCtr>())
        {
            other.gameObject.GetComponent<CharCtr>().InWater = true;
        }
        TriggerEnter(other);
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.GetComponent<CharCtr>())
        {
            other.gameObject.GetComponent<CharCtr>().InWater = true;
        }
        // Stay also tries to record the object, so a character that entered without falling is
        // recorded once it starts to fall.
        TriggerEnter(other);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponent<CharCtr>())
        {
            other.gameObject.GetComponent<CharCtr>().InWater = false;
        }
        // Removing an id that was never recorded does nothing.
        triggerEnterObjs.Remove(other.gameObject.GetInstanceID());
    }

    void TriggerEnter(Collider other)
    {
        var obj = other.gameObject;
        if (obj.layer != 8)
            return;
        if (!obj.GetComponent<CharCtr>())
            return;
        // Each object is recorded once per stay in the water, so the entry effect plays only once.
        if (triggerEnterObjs.ContainsKey(obj.GetInstanceID()))
            return;
        // Objects descending slower than 1 unit per second are skipped; objects with no Rigidbody
        // pass this test.
        if (obj.GetComponent<Rigidbody>() && obj.GetComponent<Rigidbody>().velocity.y > -1)
            return;

        triggerEnterObjs.Add(obj.GetInstanceID(), new WaterTriggerObj { Obj = obj, LastJumpFrameCount = Time.frameCount });
        // The surface height is the centre y plus half the world y scale. For example, water at y
        // 2 with a scale of 4 gives 4. The effect z is fixed at 0.
        Vector3 pos = new Vector3(obj.transform.position.x, this.gameObject.transform.position.y + this.gameObject.transform.lossyScale.y * 0.5f, 0);
        Effect.PlayEffectByWorldPos(InWaterEffectName, pos);
    }

    void TriggerJump(GameObject obj)
    {
        if (!triggerEnterObjs.ContainsKey(obj.GetInstanceID()))
            return;
        triggerEnterObjs[obj.GetInstanceID()].LastJumpFrameCount = Time.frameCount;
        Vector3 pos = new Vector3(obj.transform.position.x, this.gameObject.transform.position.y + this.gameObject.transform.lossyScale.y * 0.5f, 0);
        Effect.PlayEffectByWorldPos(OutWaterEffectName, pos);
    }
}

/// <summary>
/// One record per character in the water: the object and the frame of its last entry or jump
/// effect.
/// </summary>
public class WaterTriggerObj
{
    public GameObject Obj { get; set; }
    public int LastJumpFrameCount { get; set; }
}
