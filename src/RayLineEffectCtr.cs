/*
 * Animates a beam drawn by a LineRenderer along its local X axis. It scrolls the material texture,
 * cuts the beam short at the nearest obstacle, and grows, holds and then shrinks the line width
 * over three timed phases before deactivating the parent. Start finds the sibling transforms by
 * name and calls Init, which resets the timers and reactivates the parent so the beam can play
 * again. Each Update works out the beam length with two raycasts and applies it to the line end,
 * EffectPoint, the ParticleEmitter box and every AreaDetectionCtr under the parent.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class RayLineEffectCtr : MonoBehaviour
{
    #region 字段
    /// <summary>
    /// 收射线 线的原始长度
    /// </summary>
    public float RawLineLength;

    /// <summary>
    /// Added to the horizontal texture offset at each offset step; the Y value works the same way
    /// for the vertical offset.
    /// </summary>
    public float TextureOffsetIntervalX;

    public float TextureOffsetIntervalY;

    /// <summary>
    /// An offset step happens only when more than this many frames have passed since PreFrame. With
    /// a value of 2 and PreFrame 10, the next step is on frame 13.
    /// </summary>
    public float TextureOffsetIntervalFrame;
    /// <summary>
    /// 开始时长
    /// </summary>
    public float StartLastTime;
    /// <summary>
    /// 运行时长
    /// </summary>
    public float RunLastTime;
    /// <summary>
    /// 停止时长
    /// </summary>
    public float StopLastTime;

    /// <summary>
    /// Full widths at the line's start and end, reached once StartLastTime has elapsed.
    /// </summary>
    public float RawStartWidth;
    public float RawEndWidth;

    public Material Material;

    //----cur
    private float PreFrame;
    private float CurOffsetX;
    private float CurOffsetY;

    /// <summary>
    /// LineRender
    /// </summary>
    private LineRenderer LineRenderer;
    /// <summary>
    /// 起始点
    /// </summary>
    private Transform StartPoint;
    /// <summary>
    /// 结束点
    /// </summary>
    private Transform EndPoint;
    /// <summary>
    /// 特效位置点
    /// </summary>
    private Transform EffectPoint;
    /// <summary>
    /// 这是模拟粒子的位置
    /// </summary>
    private Transform ParticleEmitter;
    /// <summary>
    /// 当前开始时长
    /// </summary>
    private float CurStartLastTime;
    /// <summary>
    /// 当前运行时长
    /// </summary>
    private float CurRunLastTime;
    /// <summary>
    /// 当前停止时长
    /// </summary>
    private float CurStopLastTime;
    /// <summary>
    /// 是否忽略 时间减速影响
    /// </summary>
    public bool IsNegativeRealTime;
    #endregion

    #region 方法
    private void Start()
    {
        LineRenderer = GetComponent<LineRenderer>();
        LineRenderer.SetWidth(0, 0);
        StartPoint = transform.Find("StartPoint");
        EndPoint = transform.Find("EndPoint");
        EffectPoint = transform.Find("EffectPoint");
        ParticleEmitter = transform.parent.Find("ParticleEmitter");
        Init();
    }

    public void Init()
    {
        CurStartLastTime = 0;
        CurRunLastTime = 0;
        CurStopLastTime = 0;
        if (LineRenderer != null)
        {
            LineRenderer.SetWidth(0, 0);
        }

        PreFrame = 0;
        CurOffsetX = 0;
        CurOffsetY = 0;
        transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stays true until the first pass over the areas, so their margins are measured once from the
    /// initial layout, before any resizing.
    /// </summary>
    private bool IsFirstSetArea = true;

    private void Update()
    {

        // With IsNegativeRealTime set, the unscaled delta is used, so time scaling does not slow
        // the phases.
        var a = Time.deltaTime;
        if (IsNegativeRealTime)
        {
            a = Time.unscaledDeltaTime;
        }
        CurStartLastTime += a;
        if (Time.frameCount - PreFrame > TextureOffsetIntervalFrame)
        {
            PreFrame = Time.frameCount;
            CurOffsetX += TextureOffsetIntervalX;
            CurOffsetY += TextureOffsetIntervalY;
            if (CurOffsetX >= float.MaxValue)
                CurOffsetX = 0;
            if (CurOffsetY >= float.MaxValue)
                CurOffsetY = 0;
            Material.SetTextureOffset("_MainTex", new Vector2(CurOffsetX, CurOffsetY));
        }
        var c = LWeather.GetGateCamera();
        RaycastHit hit;
        // The forward cast clips the length to the first hit. For example, RawLineLength 10 and a
        // hit 6 units away give a length of 6, and the hit point becomes the origin of the reverse
        // cast.
        bool b = RaycastHit(StartPoint.position, EndPoint.position, out hit);

        var specifyLength = RawLineLength;
        var autoLineEndPos = EndPoint.position;
        if (b)
        {
            var targetlength = Vector3.Distance(StartPoint.position, hit.point);
            if (targetlength < specifyLength)
            {
                specifyLength = targetlength;
            }
            autoLineEndPos = hit.point;
        }
        //从终点射向起点，看终点到起点是否有阻挡物体，如果有 重置长度到起点到这个点距离

        RaycastHit hit2;
        if (RaycastHit(autoLineEndPos, StartPoint.position, out hit2))
        {
            var targetlength = Vector3.Distance(StartPoint.position, hit2.point);
            if (targetlength < specifyLength)
            {
                specifyLength = targetlength;
            }
        }
        // Index 1 is the line's end point. The line uses local positions, so the length is written
        // along local X from the origin.
        LineRenderer.SetPosition(1, new Vector3(specifyLength, 0, 0));
        EffectPoint.transform.localPosition = new Vector3(specifyLength, 0, 0);
        // The emitter box is scaled to the length and centred at half of it, so it spans from 0 to
        // the length. A length of 6 gives scale 6 at x 3.
        ParticleEmitter.localScale = new Vector3(specifyLength, 1, 1);
        ParticleEmitter.localPosition = new Vector3(specifyLength * 0.5f, 0, 0);

        // Width ramps linearly from zero, so at half of StartLastTime both widths are half their
        // full values. CurRunLastTime advances only after this phase ends.
        if (CurStartLastTime < StartLastTime)
        {
            LineRenderer.SetWidth(CurStartLastTime * RawStartWidth / StartLastTime, CurStartLastTime * RawEndWidth / StartLastTime);
        }
        else
        {
            LineRenderer.SetWidth(RawStartWidth, RawEndWidth);
            CurRunLastTime += a;
        }

        // After the run time is used up, the stop timer advances and the width shrinks linearly.
        // With StopLastTime 0.5 and 0.2 elapsed, the width is 0.6 of full. At StopLastTime the
        // parent is deactivated, which halts this Update until Init is called.
        if (CurRunLastTime >= RunLastTime)
        {
            CurStopLastTime += a;
        }
        if (CurStopLastTime > 0 && CurStopLastTime < StopLastTime)
        {
            LineRenderer.SetWidth((StopLastTime - CurStopLastTime) * RawStartWidth / StopLastTime, (StopLastTime - CurStopLastTime) * RawEndWidth / StopLastTime);
        }
        else if (CurStopLastTime >= StopLastTime)
        {
            LineRenderer.SetWidth(0, 0);
            transform.parent.gameObject.SetActive(false);
        }


        var arealist = transform.parent.GetComponentsInChildren<AreaDetectionCtr>();

        for (int i = 0; i < arealist.Length; i++)
        {
            var areaobj = arealist[i].transform;
            var areaPos = areaobj.localPosition;
            //为了防止 长度发生变化 需要设置一个始终不变的距离
            if (IsFirstSetArea)
            {
                // Margins are measured against the unclipped RawLineLength. An area at x 5 with
                // scale 12 and RawLineLength 10 gets LeftLength 1 and RightLength 1.
                arealist[i].LeftLength = Mathf.Abs(areaPos.x - areaobj.localScale.x * 0.5f);
                arealist[i].RightLength = Mathf.Abs(areaPos.x + areaobj.localScale.x * 0.5f - RawLineLength);
            }
            // The area is resized to the beam length plus both margins and recentred to keep them.
            // With margins of 1 and 1 and a length of 6, it gets scale 8 at x 3, spanning from -1
            // to 7.
            areaobj.localScale = new Vector3(specifyLength + arealist[i].LeftLength + arealist[i].RightLength, areaobj.localScale.y, areaobj.localScale.z);
            areaobj.localPosition = new Vector3((specifyLength - arealist[i].LeftLength + arealist[i].RightLength) * 0.5f, areaobj.localPosition.y, areaobj.localPosition.z);
            if (i == arealist.Length - 1)
            {
                IsFirstSetArea = false;
            }
        }
    }


    /// <summary>
    /// Casts from startpos toward endPos, limited to their distance and to a fixed layer mask, and
    /// returns the first hit. The segment is also drawn for debugging.
    /// </summary>
    private bool RaycastHit(Vector3 startpos, Vector3 endPos, out RaycastHit raycastHit)
    {
        var line = endPos - startpos;
        var dir = Vector3.Normalize(line);
        var length = Vector3.Distance(endPos, startpos);
        var ray = new Ray { origin = startpos, direction = dir };
        Debug.DrawLine(startpos, endPos);
        return Physics.Raycast(ray, out raycastHit, length, 104898561);
    }
    #endregion
}
