/*
 * In edit mode only, builds the object hierarchy that RayLineEffectCtr expects and keeps it in
 * sync: a RayLineObj child holding StartPoint, EndPoint and EffectPoint, plus a ParticleEmitter
 * box. Each editor Update creates any missing object, lays the points out along local X by Length,
 * configures the LineRenderer and copies the timing and texture settings onto the
 * RayLineEffectCtr. The controller finds these objects by the same names. It looks up
 * ParticleEmitter through its parent, so the emitter is a child of this object rather than of
 * RayLineObj.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RayLineEffectEditor : MonoBehaviour
{
    //光柱材料
    public Material Material;
    //起始宽度
    public float StartWidth;
    //结束宽度
    public float EndWidth;
    //长度
    public float Length;
    //起始颜色
    public Color StartColor;
    //结束颜色
    public Color EndColor;
    //纹理x重复次数
    public float TextureTilingX;
    //纹理y重复次数
    public float TextureTilingY;
    //纹理x偏移
    public float TextureOffsetIntervalX;
    //纹理y偏移
    public float TextureOffsetIntervalY;
    //纹理偏移间隔(帧
    public float TextureOffsetIntervalFrame;
    //开始持续时间
    public float StartLastTime;
    //运行持续时间
    public float RunLastTime;
    //停止持续时间
    public float StopLastTime;


    private void Start()
    {

    }


    private void Update()
    {
        // In play mode nothing is rebuilt, so only the runtime controller changes lengths and
        // widths.
        if (Application.isPlaying) return;

        // Finding or creating each child by name stops repeated editor updates from adding
        // duplicates. A renamed child is not found, so a new one is created.
        var rayLineObj = transform.Find("RayLineObj");
        if (rayLineObj == null)
        {
            rayLineObj = new GameObject().transform;
            rayLineObj.parent = transform;
            rayLineObj.name = "RayLineObj";
        }

        var startPoint = rayLineObj.Find("StartPoint");
        if (startPoint == null)
        {
            startPoint = new GameObject().transform;
            startPoint.parent = rayLineObj;
            startPoint.name = "StartPoint";
        }
        var endPoint = rayLineObj.Find("EndPoint");
        if (endPoint == null)
        {
            endPoint = new GameObject().transform;
            endPoint.parent = rayLineObj;
            endPoint.name = "EndPoint";
        }
        var effectPoint = rayLineObj.Find("EffectPoint");
        if (effectPoint == null)
        {
            effectPoint = new GameObject().transform;
            effectPoint.parent = rayLineObj;
            effectPoint.name = "EffectPoint";
        }
 
        // Transforms are reset on every update to match the local-space line, so hand edits to
        // these points are overwritten.
        startPoint.transform.localPosition = Vector3.zero;
        startPoint.transform.localEulerAngles = Vector3.zero;
        startPoint.transform.localScale = new Vector3(1,1,1);

        endPoint.transform.localPosition = new Vector3(Length, 0, 0);
        endPoint.transform.localEulerAngles = Vector3.zero;
        endPoint.transform.localScale = new Vector3(1,1,1);

        effectPoint.transform.localPosition = new Vector3(Length, 0, 0);
        effectPoint.transform.localEulerAngles = Vector3.zero;
        effectPoint.transform.localScale = new Vector3(1,1,1);

        rayLineObj.transform.localPosition = Vector3.zero;
        rayLineObj.transform.localEulerAngles = Vector3.zero;
        rayLineObj.transform.localScale = new Vector3(1,1,1);


        var particleEmitter = transform.Find("ParticleEmitter");
        if (particleEmitter == null)
        {
            // A unit cube scaled by Length on X spans the beam. Removing its collider keeps it out
            // of physics queries such as the controller's raycasts, and its renderer is hidden.
            particleEmitter = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
            DestroyImmediate(particleEmitter.GetComponent<BoxCollider>());
            particleEmitter.parent = transform;
            particleEmitter.name = "ParticleEmitter";

            particleEmitter.GetComponent<MeshRenderer>().enabled = false;
        }

        particleEmitter.transform.localPosition = new Vector3(Length * 0.5f, 0, 0);
        particleEmitter.transform.localScale = new Vector3(Length, 1, 1);

        var linerenderer = rayLineObj.GetComponent<LineRenderer>();
        if (linerenderer == null)
        {
            linerenderer = rayLineObj.gameObject.AddComponent<LineRenderer>();
        }
        // The texture tiling below is written to the shared material, which affects every renderer
        // using that material.
        if (linerenderer.sharedMaterial != Material)
        {
            linerenderer.sharedMaterial = Material;
        }
        linerenderer.SetWidth(StartWidth, EndWidth);
        linerenderer.SetColors(StartColor, EndColor);
        linerenderer.SetPosition(1, new Vector3(Length, 0, 0));
        // Local positions let RayLineEffectCtr set the length by writing only the X value of the
        // end point.
        linerenderer.useWorldSpace = false;

        linerenderer.sharedMaterial.SetTextureScale("_MainTex", new Vector2(TextureTilingX, TextureTilingY));
        var rayLineEffectComponent = rayLineObj.GetComponent<RayLineEffectCtr>();
        if (rayLineEffectComponent == null)
        {
            rayLineEffectComponent = rayLineObj.gameObject.AddComponent<RayLineEffectCtr>();
        }
        // These copies give the runtime controller its settings. RawLineLength is the unclipped
        // length that the controller's raycasts may shorten.
        rayLineEffectComponent.Material = Material;
        rayLineEffectComponent.TextureOffsetIntervalX = this.TextureOffsetIntervalX;
        rayLineEffectComponent.TextureOffsetIntervalY = this.TextureOffsetIntervalY;
        rayLineEffectComponent.TextureOffsetIntervalFrame = this.TextureOffsetIntervalFrame;
        rayLineEffectComponent.RawLineLength = Length;
        rayLineEffectComponent.StartLastTime = this.StartLastTime;
        rayLineEffectComponent.RunLastTime = this.RunLastTime;
        rayLineEffectComponent.StopLastTime = this.StopLastTime;
        rayLineEffectComponent.RawStartWidth = this.StartWidth;
        rayLineEffectComponent.RawEndWidth = this.EndWidth;
    }


}
