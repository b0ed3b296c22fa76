/*
 * Shows the full-screen map of the current gate and, when opened with a true first page parameter,
 * lets the player pick a nearby warp point and teleport to it. Init swaps the mini-map camera for
 * the large-map camera, collects usable warp points, takes the one nearest the player as the
 * source and preselects a first target. Each frame Update pans and zooms the map camera, clamps it
 * through AreaCheck, moves the selection with DrawLine and FindTargetTransmissionPoint, and sends
 * a warp event on confirm. Free restores the mini-map camera and removes the line and markers.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.InstanceModel;
using Lemon;
using UnityEngine;
using UnityEngine.UI;

public class Page_MaxMap : ContentPage
{
    /// <summary>
    /// Static flag, true from Init until Free, so other code can tell whether the large map is
    /// open.
    /// </summary>
    public static bool IsShow;
    public Text TextMapName;
    public RawImage ImageMiniMap;
    public GameObject GuidEnter;
    private Camera MiniMapCamera;
    private Camera MaxMapCamera;

    /// <summary>
    /// Read from the first page parameter in Init; when false no warp points are collected and
    /// DrawLine always returns false.
    /// </summary>
    private bool CanTransmit = false;//是否能传送

    /// <summary>
    /// Nearest usable warp point to the player; every line starts here and it is never offered as a
    /// target.
    /// </summary>
    private GameObject sourcePoint;//开始的传送点
    /// <summary>
    /// Once set, FindTargetTransmissionPoint searches from here, so repeated presses step from
    /// point to point.
    /// </summary>
    private Transform targetPoint;//目标传送点
    private LineRenderer lineRenderer;

    private float cameraPz = -33;//相机深度

    /// <summary>
    /// 所有附近的传送点
    /// </summary>
    private List<GameObject> allTransmissionPoint = new List<GameObject>();

    public Control_KeyHints selectLeft;
    public Control_KeyHints selectRight;
    public Control_KeyHints selectUp;
    public Control_KeyHints selectDown;
    public Control_KeyHints moveLeft;
    public Control_KeyHints moveRight;
    public Control_KeyHints moveUp;
    public Control_KeyHints moveDown;

    protected override void Init()
    {
        base.Init();

        // Reset so the first search starts from the source rather than a selection left from an
        // earlier showing.
        sourcePoint = null;
        targetPoint = null;

        MaxMapCamera = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().MaxMapCamera;
        MiniMapCamera = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().MinMapCamera;
        MaxMapCamera.gameObject.SetActive(true);
        MiniMapCamera.gameObject.SetActive(false);

        CanTransmit = GetPar<bool>(0);

        IsShow = true;

        UIUtility.OpenWindow(true);

        GateMapMarkCtr.GetInstance().GetComponent<UIParticleUnsacleTime>().enabled = true;

        if (CanTransmit)
        {
            GateMapMarkCtr.GetInstance().SetWarpEffect(true);

            GuidEnter.gameObject.SetActive(true);
            FindAllTransmissionPoint();
            GameObject line = new GameObject();
            lineRenderer = line.AddComponent<LineRenderer>();
            lineRenderer.material = Resources.Load<Material>("Materials/UI_warpSelect_1"); 
            // Tries the four directions in this order and keeps the first that finds a target, so
            // the map opens with a point selected whenever one exists.
            if (!DrawLine(AttachmentType.Left))
                if (!DrawLine(AttachmentType.Right))
                    if (!DrawLine(AttachmentType.Up))
                        DrawLine(AttachmentType.Down);
        }
        else
            GuidEnter.gameObject.SetActive(false);
        // Centering on the player comes last, so it overrides the move DrawLine made to the chosen
        // target.
        SetToPosition( LPlayerStatus.GetCurrentPlayer().transform.position);
    }

    void CloseMaxMapCamera()
    {
        MaxMapCamera.gameObject.SetActive(false);
    }

    protected override void Free()
    {
        base.Free();

        IsShow = false;

        GateMapMarkCtr.GetInstance().GetComponent<UIParticleUnsacleTime>().enabled = false;

        MaxMapCamera.gameObject.SetActive(false);
        MiniMapCamera.gameObject.SetActive(true);


        GateMapMarkCtr.GetInstance().SetWarpEffect(false);
        GateMapMarkCtr.GetInstance().ClearAllWarpSelected();

        if (lineRenderer != null)
            Utility.Destroy(lineRenderer.gameObject);
    }

    /// <summary>
    /// Last seen HandlePlan value; it starts at 0, so hints are rewritten only when the plan
    /// differs, and with plan 0 their initial state is kept.
    /// </summary>
    private int handlePlan = 0;
    void Update()
    {
        GateController gc = LMapStatus.GetCurrentGateController();

        // While no gate controller exists the page ignores all input, including close.
        if (gc == null) return;

        if (handlePlan != SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan)
        {
            handlePlan = SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan;
            // A non-zero plan shows only selectLeft and moveDown; plan 0 shows all eight hints.
            if (SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan != 0)
            {
                selectLeft.gameObject.SetActive(true);
                selectRight.gameObject.SetActive(false);
                selectUp.gameObject.SetActive(false);
                selectDown.gameObject.SetActive(false);
                moveLeft.gameObject.SetActive(false);
                moveRight.gameObject.SetActive(false);
                moveUp.gameObject.SetActive(false);
                moveDown.gameObject.SetActive(true);
            }
            else
            {
                selectLeft.gameObject.SetActive(true);
                selectRight.gameObject.SetActive(true);
                selectUp.gameObject.SetActive(true);
                selectDown.gameObject.SetActive(true);
                moveLeft.gameObject.SetActive(true);
                moveRight.gameObject.SetActive(true);
                moveUp.gameObject.SetActive(true);
                moveDown.gameObject.SetActive(true);
            }
        }

        TextMapName.text = LLanguageInfo.GetValue(gc.MyGate.Description);

        if (InputManager.HaveInput(InputCode.MiniMap, KeyPressType.Down) || InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down))
        {
            UIUtility.CloseWindow(true);
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }

        // Pan step in world units, applied once per frame while a map key is held, with no time
        // scaling.
        float mapMoveSpeed = 10;

        //移动大地图
        if (InputManager.HaveInput(InputCode.MapLeft, KeyPressType.Press))
            MaxMapCamera.transform.position = new Vector3(MaxMapCamera.transform.position.x - mapMoveSpeed, MaxMapCamera.transform.position.y, cameraPz);
        if (InputManager.HaveInput(InputCode.MapRight, KeyPressType.Press))
            MaxMapCamera.transform.position = new Vector3(MaxMapCamera.transform.position.x + mapMoveSpeed, MaxMapCamera.transform.position.y, cameraPz);
        if (InputManager.HaveInput(InputCode.MapUp, KeyPressType.Press))
            MaxMapCamera.transform.position = new Vector3(MaxMapCamera.transform.position.x, MaxMapCamera.transform.position.y + mapMoveSpeed, cameraPz);
        if (InputManager.HaveInput(InputCode.MapDown, KeyPressType.Press))
            MaxMapCamera.transform.position = new Vector3(MaxMapCamera.transform.position.x, MaxMapCamera.transform.position.y - mapMoveSpeed, cameraPz);
        
        if (InputManager.HaveInput(InputCode.Left, KeyPressType.Down))//方向键选传送点
            DrawLine(AttachmentType.Left);
        if (InputManager.HaveInput(InputCode.Right, KeyPressType.Down))
            DrawLine(AttachmentType.Right);
        if (InputManager.HaveInput(InputCode.Up, KeyPressType.Down))
            DrawLine(AttachmentType.Up);
        if (InputManager.HaveInput(InputCode.Down, KeyPressType.Down))
            DrawLine(AttachmentType.Down);

        if (InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Down) && gc != null && CanTransmit)//传送
        {
            if (targetPoint == null)
                AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_117"), true);//没有选择传送地点
            else
            {
                // Params are, in order, the gate ID, the target position as "x*y*0" (a target at
                // (120.5, -40) gives "120.5*-40*0"), "true", an empty string and "Transmit".
                OneEvent e = new OneEvent();
                e.Params.Add(gc.MyGate.ID.ToString());
                e.Params.Add(targetPoint.position.x + "*" + targetPoint.position.y + "*" + 0);
                e.Params.Add("true");
                e.Params.Add("");
                e.Params.Add("Transmit");

                EventProcessor.WarpGate(e);
                UIUtility.CloseWindow(true);
                AppUI.GetWindow<PagesWindow>().ClosePage();
            }
        }

        //键盘控制大地图的缩放
        if (InputManager.HaveInput(InputCode.MapZoomIn, KeyPressType.Press))
        {
            MaxMapCamera.GetComponent<Camera>().orthographicSize = MaxMapCamera.GetComponent<Camera>().orthographicSize - 1;//数值越小越大
            // Smaller orthographic size means a closer view; both branches clamp it to 20..120,
            // and zoom in wins when both keys are held because the second check is an else-if.
            if (MaxMapCamera.GetComponent<Camera>().orthographicSize < 20)
                MaxMapCamera.GetComponent<Camera>().orthographicSize = 20;
            else if (MaxMapCamera.GetComponent<Camera>().orthographicSize > 120)
                MaxMapCamera.GetComponent<Camera>().orthographicSize = 120;
        }
        else if (InputManager.HaveInput(InputCode.MapZoomOut, KeyPressType.Press))
        {
            MaxMapCamera.GetComponent<Camera>().orthographicSize = MaxMapCamera.GetComponent<Camera>().orthographicSize + 1;//数值越小越大
            if (MaxMapCamera.GetComponent<Camera>().orthographicSize < 20)
                MaxMapCamera.GetComponent<Camera>().orthographicSize = 20;
            else if (MaxMapCamera.GetComponent<Camera>().orthographicSize > 120)
                MaxMapCamera.GetComponent<Camera>().orthographicSize = 120;
        }
        AreaCheck();
    }

    /// <summary>
    /// Orthographic size is half the view height and aspect times it is half the width, so the
    /// allowed center area is the map shrunk by those amounts: with aspect 1.78 and size 45 the
    /// half width is about 80, and a map spanning x 0 to 500 allows centers from 80 to 420. If the
    /// map is smaller than the view, the max checks run last and decide the center.
    /// </summary>
    private void AreaCheck()
    {
        if (LMapStatus.GetCurrentGateController() == null) return;

        float camerawidth = MaxMapCamera.aspect * MaxMapCamera.orthographicSize;
        Rect mapArea = LMapStatus.GetCurrentGateController().GetMapArea();
        Rect validMoveZone = new Rect();
        validMoveZone.min = new Vector2(mapArea.min.x + camerawidth, mapArea.min.y + MaxMapCamera.orthographicSize);
        validMoveZone.max = new Vector2(mapArea.max.x - camerawidth, mapArea.max.y - MaxMapCamera.orthographicSize);
        if (MaxMapCamera.transform.position.x < validMoveZone.min.x)
            MaxMapCamera.transform.position = new Vector3(validMoveZone.min.x, MaxMapCamera.transform.position.y, cameraPz);
        if (MaxMapCamera.transform.position.x > validMoveZone.max.x)
            MaxMapCamera.transform.position = new Vector3(validMoveZone.max.x, MaxMapCamera.transform.position.y, cameraPz);
        if (MaxMapCamera.transform.position.y < validMoveZone.min.y)
            MaxMapCamera.transform.position = new Vector3(MaxMapCamera.transform.position.x, validMoveZone.min.y, cameraPz);
        if (MaxMapCamera.transform.position.y > validMoveZone.max.y)
            MaxMapCamera.transform.position = new Vector3(MaxMapCamera.transform.position.x, validMoveZone.max.y, cameraPz);
    }

    /// <summary>
    /// Used for the player at open and for each newly selected target; the clamp keeps the view
    /// inside the map.
    /// </summary>
    private void SetToPosition(Vector3 p)
    {
        MaxMapCamera.transform.position = new Vector3(p.x, p.y, cameraPz);
        AreaCheck();
    }

    /// <summary>
    /// 寻找所有附近的传送点
    /// </summary>
    private void FindAllTransmissionPoint()
    {
        // Keeps objects with a TransmissionPointObj whose parent has a DoorObj at CurrentStep 1;
        // in Town mode any block counts, in Roguelike only the player's current block, and in
        // other modes none are kept.
        GateController gc = LMapStatus.GetCurrentGateController();
        if (gc == null) return;

        MapBlockCtr mbc = LMapStatus.GetCurrentGateController().GetPlayerInArea();

        allTransmissionPoint.Clear();
        GameObject player = LPlayerStatus.GetCurrentPlayer();
        // Source search starts at 1000 units, so if every kept point is at least that far from the
        // player sourcePoint stays null and no target can be selected.
        float distance = 1000;
        foreach (KeyValuePair<string, GameObject> go in gc.allObjList)
        {
            if (go.Value != null)
            {
                var tpObj = go.Value.GetComponent<TransmissionPointObj>();
                if (tpObj == null) continue;
                //找到当前区块的传送点
                if (SingletonBase<StatusManager>.Instance.GStatus.GameModel == GameModelType.Town || 
                    (SingletonBase<StatusManager>.Instance.GStatus.GameModel == GameModelType.Roguelike && mbc.BlockName == tpObj.BlockName))
                {
                    DoorObj dObj = go.Value.transform.parent.GetComponent<DoorObj>();
                    if (dObj && dObj.CurrentStep == 1)
                    {
                        allTransmissionPoint.Add(go.Value);

                        float d = Vector3.Distance(player.transform.position, go.Value.transform.position);
                        if (d < distance)
                        {
                            distance = d;
                            sourcePoint = go.Value;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Selects the nearest point in a direction, recenters the map on it, draws a 3-wide blue line
    /// from the source and marks it by instance ID. With no point that way it returns false and
    /// leaves the earlier selection and line as they were.
    /// </summary>
    private bool DrawLine(AttachmentType dir)
    {
        if (!CanTransmit) return false;
        Transform target = FindTargetTransmissionPoint(dir);
        if (target != null)
        {
            targetPoint = target;
            SetToPosition(target.position);
            lineRenderer.startWidth = 3;
            lineRenderer.endWidth = 3;
            lineRenderer.startColor = Color.blue;
            lineRenderer.endColor = Color.blue;
            Vector3 v1 = new Vector3(sourcePoint.transform.position.x, sourcePoint.transform.position.y + 3, -20);
            Vector3 v2 = new Vector3(targetPoint.transform.position.x, targetPoint.transform.position.y + 3, -20);

            lineRenderer.SetPositions(new Vector3[] { v1, v2 });

            GateMapMarkCtr.GetInstance().ClearAllWarpSelected();
            GateMapMarkCtr.GetInstance().SetWarpSelected(target.gameObject.GetInstanceID());

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 寻找指定方向最可能的目标点
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    private Transform FindTargetTransmissionPoint(AttachmentType dir)
    {
        // Without a source there is nothing to search from; otherwise the search starts at the
        // current target, or at the source when nothing is selected yet.
        if (sourcePoint == null) return null;
        Vector3 currPosition = Vector3.zero;
        if (targetPoint == null)
            currPosition = sourcePoint.transform.position;
        else
            currPosition = targetPoint.position;
        float sx = currPosition.x;
        float sy = currPosition.y;
        float distanceMin = float.MaxValue;
        float disX = float.MaxValue;
        float disY = float.MaxValue;
        Transform resultetTargetTransmPoint = null;
        for (int i = 0; i < allTransmissionPoint.Count; i++)
        {
            if (allTransmissionPoint[i] == sourcePoint)
                continue;
            Transform tempTransmPoint = allTransmissionPoint[i].transform;

            // Filters are strict, so a point level with the current one (same x for Left/Right,
            // same y for Up/Down) is skipped, which also excludes the current target itself.
            if (dir == AttachmentType.Left) { if (tempTransmPoint.position.x >= sx) continue; }
            else if (dir == AttachmentType.Right) { if (tempTransmPoint.position.x <= sx) continue; }
            else if (dir == AttachmentType.Up) { if (tempTransmPoint.position.y <= sy) continue; }
            else if (dir == AttachmentType.Down) { if (tempTransmPoint.position.y >= sy) continue; }

            // Ranking uses straight-line distance, not offset along the pressed direction: from
            // (0,0) pressing Right, a point at (5,20), about 20.6 away, loses to one at (15,0), 15
            // away.
            float tempDis = Vector3.Distance(tempTransmPoint.position, currPosition);//到当前选择点的距离
            if (tempDis < distanceMin)
            {
                distanceMin = tempDis;
                resultetTargetTransmPoint = tempTransmPoint;
            }
            else if (tempDis == distanceMin)
            {
                // On an exact tie the later point replaces the pick unless its cross-direction
                // offset exceeds the smallest one recorded; disX and disY start at float.MaxValue
                // and change only on ties, so the first tie always replaces.
                if (dir == AttachmentType.Left || dir == AttachmentType.Right)
                {
                    var tempDisY = Mathf.Abs(tempTransmPoint.position.y - currPosition.y);
                    if (tempDisY > disY) continue;
                    disY = tempDisY;
                }

                if (dir == AttachmentType.Up || dir == AttachmentType.Down)
                {
                    var tempDisX = Mathf.Abs(tempTransmPoint.position.x - currPosition.x);
                    if (tempDisX > disX) continue;
                    disX = tempDisX;
                }
                distanceMin = tempDis;
                resultetTargetTransmPoint = tempTransmPoint;
            }
        }
        return resultetTargetTransmPoint;
    }
}
