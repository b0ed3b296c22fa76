/*
 * Turns a character object into an inert, fading afterimage. Init freezes the Rigidbody, strips
 * the control and AI components, named trigger children and effects, moves the hierarchy to layer
 * 10 and gives every skinned mesh one shared material copy. Update then lowers that material's
 * _touming value linearly to zero over the given life and destroys the object. Init must run
 * before the first Update, which uses the material Init creates.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class IllusionCtr : MonoBehaviour
{
    private float m_CurAlpha;
    private float m_InitAlpha;

    private float m_LastLifeTime;//剩余持续时间
    private float m_TotalLifeTime;

    private Color m_initColor;

    private Material m_mt;

    private void Start()
    {
    }

    private void Update()
    {
        if (LGame.IsStop)
            return;

        // The countdown, and so the fade, pauses while LGame.IsStop is set.
        m_LastLifeTime -= Time.deltaTime;
        if (m_LastLifeTime > 0)
        {
            // Linear fade from the starting value: an initial 0.8, a 2 s life and 0.5 s left give
            // 0.5 / 2 * 0.8 = 0.2.
            m_CurAlpha = (m_LastLifeTime / m_TotalLifeTime * m_InitAlpha);
        }
        else
        {
            m_CurAlpha = 0;
        }

        m_mt.SetFloat("_touming", m_CurAlpha);
        // The else branch forces exactly 0 once the time runs out, which this test relies on to
        // destroy the object.
        if (m_CurAlpha == 0)
        {
            Utility.Destroy(gameObject);
        }
    }

    public void Init(float IllusionLife)
    {
        GameObject cty = gameObject;
        // The object must have a Rigidbody; it is stopped and made kinematic without gravity, so
        // it stays where it was created.
        cty.GetComponent<Rigidbody>().velocity = Vector3.zero;
        cty.GetComponent<Rigidbody>().isKinematic = true;
        cty.GetComponent<Rigidbody>().useGravity = false;
        if (cty.GetComponent<CharCtr>() != null)
		{
           Utility.Destroy(cty.GetComponent<CharCtr>());
		}
        if (cty.GetComponent<CharSkillCtr>() != null)
        {
            Utility.Destroy(cty.GetComponent<CharSkillCtr>());
        }
        if (cty.GetComponent<PlayerController>() != null)
        {
            Utility.Destroy(cty.GetComponent<PlayerController>());
        }
        if (cty.GetComponent<AIContorller>() != null)
		{
            Utility.Destroy(cty.GetComponent<AIContorller>());
		}
        // Each named trigger child is destroyed only if it is present.
        if (cty.transform.Find("ClimbTrigger1"))
        {
            Utility.Destroy(cty.transform.Find("ClimbTrigger1").gameObject);
        }
        if (cty.transform.Find("ClimbTrigger2"))
        {
            Utility.Destroy(cty.transform.Find("ClimbTrigger2").gameObject);
        }
        if (cty.transform.Find("TouchWallTrigger"))
        {
            Utility.Destroy(cty.transform.Find("TouchWallTrigger").gameObject);
        }
        if (cty.transform.Find("LandingTrigger1"))
        {
            Utility.Destroy(cty.transform.Find("LandingTrigger1").gameObject);
		}
		if (cty.transform.Find("LandingTrigger2"))
		{
		    Utility.Destroy(cty.transform.Find("LandingTrigger2").gameObject);
		}

        EffectCtr[] Effs = base.gameObject.GetComponentsInChildren<EffectCtr>();
        foreach (EffectCtr eff in Effs)
        {
            Utility.Destroy(eff.gameObject);
        }

        Transform[] allCTs = cty.GetComponentsInChildren<Transform>();
        foreach(Transform ct in allCTs)
        {
            // GetComponentsInChildren includes this object, so the whole hierarchy moves to layer
            // 10.
            ct.gameObject.layer = 10;
        }

        SkinnedMeshRenderer[] SkinMeshes = cty.GetComponentsInChildren<SkinnedMeshRenderer>();
        // new Material copies the loaded asset, so the fade changes only this copy.
        Material mt = new Material(RENNETIXResource.Load("DynamicArtRes/testmm") as Material);
        m_mt = mt;
        m_CurAlpha = mt.GetFloat("_touming");
        m_InitAlpha = m_CurAlpha;

        m_TotalLifeTime = IllusionLife;
        m_LastLifeTime = IllusionLife;

        //运行时替换所有材质球
        for (int i = 0; i < SkinMeshes.Length; i++)
        {
            SkinMeshes[i].useLightProbes = false;
            SkinMeshes[i].receiveShadows = false;
            SkinMeshes[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            Material[] original = SkinMeshes[i].materials;
            SkinMeshes[i].material = mt;
            // Each renderer ends with two slots that both hold the copy, so a single SetFloat in
            // Update fades every mesh; shadows and light probes are switched off.
            SkinMeshes[i].materials = new Material[] { mt, mt };
        }

    }
}
