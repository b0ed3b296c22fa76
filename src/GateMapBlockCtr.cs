/*
 * Covers the current gate's map area with a grid of mask blocks and hides each block once the
 * player has been inside its cell. Start first builds the block children and then, only if the
 * stage's saved grid list is empty, adds one grid record per child to the shared status data.
 * After the gate has loaded, Update takes turns: on even frames it marks the cells holding points
 * around the player as visited, and on odd frames it deactivates the blocks whose grids are
 * marked. Grid records and block objects are matched by the name "i*j".
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GateMapBlockCtr : MonoBehaviour
{
    public const string BlockRootName = "MapMaskRoot";

    /// <summary>
    /// Set by CreateInstance. GetInstance returns null until that has run, and a second
    /// CreateInstance replaces the reference.
    /// </summary>
    private static GateMapBlockCtr InstanceMapBlock;

    /// <summary>
    /// Cell size used for the block scale and for the grid bounds. CreateMapMaskBlock spaces blocks
    /// with a literal 10, so these values and that spacing must agree.
    /// </summary>
    float GridWidth = 10;
    float GridHeight = 10;

    /// <summary>
    /// 创建地图挡板管理器
    /// </summary>
    /// <returns></returns>
    public static GateMapBlockCtr CreateInstance()
    {
        GameObject obj = new GameObject(BlockRootName);
        InstanceMapBlock = obj.AddComponent<GateMapBlockCtr>();
        return InstanceMapBlock;
    }

    /// <summary>
    /// 获取地图挡板管理器实例
    /// </summary>
    /// <returns></returns>
    public static GateMapBlockCtr GetInstance()
    {
        return InstanceMapBlock;
    }

    /// <summary>
    /// The blocks must exist before GenerateMapGridStatus runs, because it builds the grid list
    /// from this object's children.
    /// </summary>
    void Start()
    {
        //创建地图迷雾挡板
        CreateMapMaskBlock();
        //生成地图网格状态列表
        GenerateMapGridStatus();
    }

    /// <summary>
    /// 每帧交替标记玩家所在网格和去除被标记的地图挡板
    /// </summary>
    void Update()
    {
        if (LMapStatus.InGateChange)
        {
            return;
        }
        GateController gate = LMapStatus.GetCurrentGateController();
        if (gate == null)
        {
            return;
        }
        if (!gate.IsAllLoadComplated)
        {
            return;
        }
        // Marking and unmasking each run every other frame, so a newly visited cell is unmasked at
        // most one frame after it is marked.
        if (Time.frameCount % 2 == 0)
        {
            this.SignalMapGrid();
        }
        else
        {
            this.UpdateMask();
        }
    }
    
    /// <summary>
    /// 创建地图遮罩网格
    /// </summary>
    void CreateMapMaskBlock()
    {
        this.gameObject.name = GateMapBlockCtr.BlockRootName;
        this.transform.localPosition = new Vector3(0, 0, -5f);
        this.transform.localEulerAngles = Vector3.zero;
        this.transform.localScale = new Vector3(1, 1, 1);
        this.gameObject.isStatic = true;
        var R = LMapStatus.GetCurrentGateController().GetMapArea();
        // Only whole cells are counted. A width of 95 gives Floor(9.5) = 9 blocks along x, and the
        // last 5 units stay uncovered.
        int row = (int)Math.Floor(R.width/10.0f);
        int column = (int)Math.Floor(R.height/10.0f);
        GameObject prefabMaskBlock = Resources.Load<GameObject>("ScenesPrefabs/MapMaskBlock");
        for(int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                GameObject newObj = GameObject.Instantiate(prefabMaskBlock);
                newObj.transform.parent = this.transform;
                // This name is the key that UpdateMask uses to find the block through
                // transform.Find.
                newObj.name = i + "*" + j;
                // Places the block at the centre of cell (i, j). With min.x = -50 and i = 2, x =
                // -50 + 20 + 5 = -25.
                newObj.transform.localPosition = new Vector3(R.min.x + (i * 10) + 5.0f, R.min.y + (j * 10) + 5.0f, 0.0f);
                newObj.transform.localEulerAngles = Vector3.zero;
                newObj.transform.localScale = new Vector3(GridWidth, GridHeight, 0.1f);
                newObj.isStatic = true;
            }
        }
    }

    /// <summary>
    /// 更新遮罩
    /// </summary>
    void UpdateMask()
    {
        // Looks up the current stage's status by a case-insensitive name match. If no entry
        // matches, nothing is unmasked.
        var stageIM = StatusManager.Instance.GStatus.MapStatusList.FirstOrDefault(c => c.Name.ToLower() == LMapStatus.CurrentGateName.ToLower());
        if (stageIM == null)
        {
            return;
        }
        foreach (var grid in stageIM.MapGridList)
        {
            if (grid.HaveBeenTo)
            {
                var itemObj = this.transform.Find(grid.Name);
                if (itemObj != null)
                {
                    // Each block is deactivated only once and is skipped on later passes.
                    if (itemObj.gameObject.activeInHierarchy)
                    {
                        itemObj.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 生成地图状态列表
    /// </summary>
    void GenerateMapGridStatus()
    {
        var stageIM = StatusManager.Instance.GStatus.MapStatusList.FirstOrDefault(c => c.Name.ToLower() == LMapStatus.CurrentGateName.ToLower());
        if (stageIM == null)
        {
            return;
        }
        // A list that already has entries is kept, so visited flags saved from earlier visits to
        // this stage survive.
        if (stageIM.MapGridList.Count != 0)
        {
            return;
        }
        var gate = LBase.ListAll<EGate>().FirstOrDefault(c => c.Name == LMapStatus.CurrentGateName);
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform b = this.transform.GetChild(i);
            IMMapGrid mapgrid = new IMMapGrid()
            {
                Name = b.name,
                StartX = b.position.x - GridWidth * 0.5f,
                StartY = b.position.y - GridHeight * 0.5f,
                Width = GridWidth,
                Height = GridHeight,
            };
            stageIM.MapGridList.Add(mapgrid);
        }
    }
    
    void SignalMapGrid()
    {
        // Same case-insensitive stage lookup as UpdateMask, done here with string.Compare.
        var stageIM = StatusManager.Instance.GStatus.MapStatusList.FirstOrDefault(c => string.Compare(c.Name, LMapStatus.CurrentGateName, true) == 0);
        if (stageIM == null)
        {
            return;
        }
        var player = LPlayerStatus.GetCurrentPlayer();
        if (player == null)
        {
            return;
        }
        Vector3 p = player.transform.position;
        // The feet position is always checked. The five extra points below are checked only when
        // the player has a BoxCollider.
        SignalOneMapGrid(stageIM, p);
        BoxCollider box = player.GetComponent<BoxCollider>();
        if (box == null)
        {
            return;
        }
        // Raises the point by half the collider's local height; a size.y of 4 lifts it 2 units.
        // The four probes then sit 2 units above, below, right and left of that point.
        Vector3 center = player.transform.position + new Vector3(0, box.size.y * 0.5f, 0);
        SignalOneMapGrid(stageIM, center);
        Vector3 top = center + new Vector3(0, 2, 0);
        SignalOneMapGrid(stageIM, top);
        Vector3 bottom = center + new Vector3(0, -2, 0);
        SignalOneMapGrid(stageIM, bottom);
        Vector3 right = center + new Vector3(2, 0, 0);
        SignalOneMapGrid(stageIM, right);
        Vector3 left = center + new Vector3(-2, 0, 0);
        SignalOneMapGrid(stageIM, left);
    }

    void SignalOneMapGrid(IMStage stageIM, Vector3 p)
    {
        List<IMMapGrid> list = stageIM.MapGridList;
        for (int i = 0; i < list.Count; i++)
        {
            IMMapGrid grid = list[i];
            // Each interval includes its start and excludes its end, so a point on a shared edge
            // falls in exactly one cell. The loop stops at the first match.
            if (p.x >= grid.StartX && p.x < (grid.StartX + GridWidth)
                && p.y >= grid.StartY && p.y < (grid.StartY + GridHeight))
            {
                grid.HaveBeenTo = true;
                break;
            }
        }
    }

}
