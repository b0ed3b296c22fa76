/*
 * Draws minimap icons for the player, the spawn point, gate objects and registered props, and
 * keeps each icon over the object it tracks. When the current gate's ID changes, Update sorts the
 * gate's objects by name prefix into gateObjMarkCache. After that, ShowMark runs every frame and
 * creates, swaps, moves or destroys icons. markCache maps a tracked object's instance ID to its
 * icon. ShowOneMark loads icons from MapLogo/<type> resources, replaces an icon whose type
 * changes, and pins every icon to this root's z. The warp methods turn child objects inside
 * transmission-point icons on or off.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GateMapMarkCtr : MonoBehaviour
{
    public const string MarkRootName = "GateMapMark";

    private static GateMapMarkCtr InstanceMapMark;

    /// <summary>
    /// Taken from the gate in ShowMark, and fetched again only while it is unset or destroyed.
    /// </summary>
    private PlayerBorn PlayerBorn;

    /// <summary>
    /// The key is the tracked object's instance ID. The value's objid is the icon's own instance
    /// ID, and its obj is the icon.
    /// </summary>
    private Dictionary<int, GateObjMark> markCache = new Dictionary<int, GateObjMark>();

    /// <summary>
    /// Tracked gate objects, where objid is the object's own instance ID. ShowMark uses these IDs
    /// as markCache keys.
    /// </summary>
    private List<GateObjMark> gateObjMarkCache = new List<GateObjMark>();

    private List<PickProps> canPickUpProps = new List<PickProps>();

    /// <summary>
    /// Set by SetWarpEffect. ShowMark shows a warp icon's UI_glow_blue only when this is true and
    /// the game mode allows it.
    /// </summary>
    private bool isShowWarpEffect;

    /// <summary>
    /// Starts at 0, so the scan in Update first runs on the frame when the loaded gate's ID differs
    /// from 0.
    /// </summary>
    private int currentGateID;

    /// <summary>
    /// Creates the root on first use, with a disabled UIParticleUnsacleTime component attached.
    /// </summary>
    public static GateMapMarkCtr GetInstance()
    {
        if (!InstanceMapMark)
        {
            GameObject obj = new GameObject(MarkRootName);
            InstanceMapMark = obj.AddComponent<GateMapMarkCtr>();
            UIParticleUnsacleTime uiParticleUnsacleTime = obj.AddComponent<UIParticleUnsacleTime>();
            uiParticleUnsacleTime.enabled = false;
        }
        return InstanceMapMark;
    }
    
    void Start()
    {
        this.gameObject.name = GateMapMarkCtr.MarkRootName;
        // The root sits at z -4.9, 0.1 from the mask root at -5. ShowOneMark moves every icon to
        // this z.
        this.transform.localPosition = new Vector3(0, 0, -4.9f);
        this.transform.localEulerAngles = Vector3.zero;
        this.transform.localScale = new Vector3(1, 1, 1);
        this.gameObject.isStatic = true;
    }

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
        if (gate.MyGate.ID != currentGateID)
        {
            currentGateID = gate.MyGate.ID;
            foreach (var item in gate.allObjList)
            {
                // The Unity null check skips entries whose objects have been destroyed.
                if (item.Value)
                {
                    MarkType mt = GetMarkType(item.Key);
                    if (mt != MarkType.Unknow)
                    {
                        // Objects whose names match no known prefix get MarkType.Unknow and are
                        // never tracked.
                        gateObjMarkCache.Add(new GateObjMark(item.Value.GetInstanceID(), mt, item.Value));
                    }
                }
            }
        }
        ShowMark();
    }

    void ShowMark()
    {
        GateController gate = LMapStatus.GetCurrentGateController();
        GameObject player = LPlayerStatus.GetCurrentPlayer();
        if (player == null)
        {
            return;
        }
        var charStateParam = player.GetComponent<CharCtr>().GetCharStateParams();
        // Facing picks the side and the mirrored rotation: forward puts the icon 1.7 to the right
        // with yaw 90, otherwise 1.7 to the left with yaw -90.
        if (charStateParam.IsCharForword)
        {
            ShowOneMark(MarkType.Maplogo_ERZA, player.GetInstanceID(), player.transform.position, new Vector3(1.7f, 2f, 0), player).transform.localEulerAngles = new Vector3(90, 90, -180);
        }
        else
        {
            ShowOneMark(MarkType.Maplogo_ERZA, player.GetInstanceID(), player.transform.position, new Vector3(-1.7f, 2f, 0), player).transform.localEulerAngles = new Vector3(90, -90, -180);
        }

        if (!PlayerBorn)
        {
            PlayerBorn = gate.PlayerBorn;
        }
        if (PlayerBorn)
        {
            // Gate ID 42 uses the warp-in icon for the spawn point instead of the ordinary entry
            // icon.
            if (LMapStatus.GetCurrentGateController().MyGate.ID == 42)
            {
                ShowOneMark(MarkType.Maplogo_warp_in, this.PlayerBorn.gameObject.GetInstanceID(), this.PlayerBorn.transform.position, Vector3.zero, this.PlayerBorn.gameObject);
            }
            else
            {
                ShowOneMark(MarkType.Maplogo_in, this.PlayerBorn.gameObject.GetInstanceID(), this.PlayerBorn.transform.position, Vector3.zero, this.PlayerBorn.gameObject);
            }
        }
        foreach (GateObjMark item in gateObjMarkCache)
        {
            // When a tracked object is gone, its icon is destroyed.
            if (!item.obj)
            {
                HideOneMark(item.objid);
                continue;
            }
            if (item.marktype == MarkType.TransmissionPoint)
            {
                var currentMapBlockCtr = LMapStatus.GetCurrentGateController().GetPlayerInArea();
                var name = item.obj.GetComponent<TransmissionPointObj>();
                var boys = ShowOneMark(MarkType.Maplogo_warp, item.objid, item.obj.transform.position, new Vector3(0, 3f, 0), item.obj).transform.Find("UI_glow_blue");
                if (boys)
                {
                    // && binds tighter than ||, so Elevator mode always allows the glow. Roguelike
                    // mode allows it only when the block the player is in has the same BlockName
                    // as this point.
                    var showWarp = StatusManager.Instance.GStatus.GameModel == GameModelType.Elevator
                        || StatusManager.Instance.GStatus.GameModel == GameModelType.Roguelike && name && currentMapBlockCtr && currentMapBlockCtr.BlockName == name.BlockName;
                    if (isShowWarpEffect && showWarp)
                    {
                        boys.gameObject.SetActive(true);
                    }
                    else
                    {
                        boys.gameObject.SetActive(false);
                    }
                }
            }
            else if (item.marktype == MarkType.GateExit)
            {
                ShowOneMark(MarkType.Maplogo_exit, item.objid, item.obj.transform.position, new Vector3(0, 0, 0), item.obj);
            }
            else if (item.marktype == MarkType.Chest)
            {
                var door = item.obj.GetComponent<DoorObj>();
                if (door)
                {
                    // Chests with "red" in their name use the red icon set and all others use the
                    // blue one. CurrentStep 1 selects the open icon, any other step the closed
                    // one.
                    if (item.obj.name.Contains("red"))
                    {
                        if (door.CurrentStep == 1)
                        {
                            ShowOneMark(MarkType.Maplogo_treasure_Open, item.objid, item.obj.transform.position, new Vector3(0, 2f, 0), item.obj);
                        }
                        else
                        {
                            ShowOneMark(MarkType.Maplogo_treasure_close, item.objid, item.obj.transform.position, new Vector3(0, 2f, 0), item.obj);
                        }
                    }
                    else
                    {
                        if (door.CurrentStep == 1)
                        {
                            ShowOneMark(MarkType.Maplogo_treasure_Open_blue, item.objid, item.obj.transform.position, new Vector3(0, 2f, 0), item.obj);
                        }
                        else
                        {
                            ShowOneMark(MarkType.Maplogo_treasure_close_blue, item.objid, item.obj.transform.position, new Vector3(0, 2f, 0), item.obj);
                        }
                    }
                }
            }
            else if (item.marktype == MarkType.GreenDoor
                || item.marktype == MarkType.WhiteDoor
                || item.marktype == MarkType.YellowDoor)
            {
                var door = item.obj.GetComponent<DoorObj>();
                // A door at CurrentStep 1 has its icon removed. Otherwise its colour icon sits 1.3
                // above it.
                if (door && door.CurrentStep == 1)
                {
                    HideOneMark(item.objid);
                }
                else if(item.marktype == MarkType.GreenDoor)
                {
                    ShowOneMark(MarkType.Maplogo_door_green, item.objid, item.obj.transform.position, new Vector3(0, 1.3f, 0), item.obj);
                }
                else if (item.marktype == MarkType.WhiteDoor)
                {
                    ShowOneMark(MarkType.Maplogo_door_white, item.objid, item.obj.transform.position, new Vector3(0, 1.3f, 0), item.obj);
                }
                else if (item.marktype == MarkType.YellowDoor)
                {
                    ShowOneMark(MarkType.Maplogo_door_yellow, item.objid, item.obj.transform.position, new Vector3(0, 1.3f, 0), item.obj);
                }
            }
        }
        foreach (PickProps item in canPickUpProps)
        {
            if (!item.obj)
            {
                HideOneMark(item.objid);
                continue;
            }
            // On the first frame the icon is created at zero offset and its sprite is loaded from
            // PropsIcon/<icon>. On later frames it is moved 1.7 up.
            if (!markCache.ContainsKey(item.objid))
            {
                var m = ShowOneMark(MarkType.Maplogo_props, item.objid, item.obj.transform.position, new Vector3(0, 0, 0), item.obj);
                var sprite = Resources.Load<Sprite>("PropsIcon/"+item.icon);
                // The MapLogo/Maplogo_props prefab must carry a SpriteRenderer, or this line
                // throws.
                m.GetComponent<SpriteRenderer>().sprite = sprite;
            }
            else
            {
                ShowOneMark(MarkType.Maplogo_props, item.objid, item.obj.transform.position, new Vector3(0, 1.7f, 0), item.obj);
            }
        }
    }

    GameObject ShowOneMark(MarkType type, int objid, Vector3 position, Vector3 offset, GameObject obj)
    {
        GameObject currentMark = null;
        // With no icon yet for this object, one is created. If the resource is missing, nothing is
        // cached and null is returned.
        if (!markCache.ContainsKey(objid))
        {
            currentMark = CreateMark(type);
            if (currentMark)
            {
                markCache.Add(objid, new GateObjMark(currentMark.GetInstanceID(), type, currentMark));
            }
        }
        else
        {
            GateObjMark mark = markCache[objid];
            if (mark != null)
            {
                // A change of type destroys the old icon and creates one of the new type under the
                // same key.
                if (mark.marktype != type)
                {
                    GameObject temp = mark.obj;
                    this.markCache.Remove(objid);
                    Utility.Destroy(temp);
                    currentMark = CreateMark(type);
                    if (currentMark)
                    {
                        markCache.Add(objid, new GateObjMark(currentMark.GetInstanceID(), type, currentMark));
                    }
                }
                else
                {
                    currentMark = mark.obj;
                }
            }
        }
        if (currentMark)
        {
            // Keeps x and y, forces z to the root's z, and then adds the offset.
            currentMark.transform.position = new Vector3(position.x, position.y, this.transform.position.z) + offset;
        }
        return currentMark;
    }

    void HideOneMark(int objid)
    {
        // Destroys only the icon and leaves its markCache entry. A later ShowOneMark of the same
        // type gets back the destroyed icon, which it neither positions nor recreates.
        if (!markCache.ContainsKey(objid))
        {
            return;
        }
        GateObjMark om = markCache[objid];
        if (om == null)
        {
            return;
        }
        if (!om.obj)
        {
            return;
        }
        Utility.Destroy(om.obj);
    }

    GameObject CreateMark(MarkType type)
    {
        // The path is built from the enum name, so MarkType.Maplogo_exit loads
        // "MapLogo/Maplogo_exit".
        Object prefab = Resources.Load<Object>("MapLogo/" + type);
        if (prefab == null)
        {
            Debug.Log("未找到资源MapLogo/" + type);
            return null;
        }
        // Icons are parented to this root so that they share its transform.
        GameObject obj = GameObject.Instantiate(prefab as GameObject, this.transform);
        obj.name = type.ToString();
        return obj;
    }
    
    public void AddCanPickUpProps(GameObject obj, string icon)
    {
        // An object that is already registered, compared by reference, is ignored.
        var list = canPickUpProps.Any(c => c.obj == obj);
        if (list)
        {
            return;
        }
        canPickUpProps.Add(new PickProps() { objid = obj.GetInstanceID(), obj=obj, icon=icon });
    }

    public void SetWarpEffect(bool isShow)
    {
        this.isShowWarpEffect = isShow;
    }
    
    private MarkType GetMarkType(string name)
    {
        MarkType type = MarkType.Unknow;
        // Prefix checks are case-sensitive. A magic door whose name holds none of the three
        // colours stays Unknow.
        if (name.StartsWith("TransmissionPoint_"))
        {
            type = MarkType.TransmissionPoint;
        } else if (name.StartsWith("gateexit_"))
        {
            type = MarkType.GateExit;
        } else if (name.StartsWith("chest_small_"))
        {
            type = MarkType.Chest;
        } else if (name.StartsWith("Porps_magicdoor"))
        {
            if (name.Contains("green"))
            {
                type = MarkType.GreenDoor;
            }else if (name.Contains("white"))
            {
                type = MarkType.WhiteDoor;
            }
            else if (name.Contains("yellow"))
            {
                type = MarkType.YellowDoor;
            }
        }
        return type;
    }

    /// <summary>
    /// objid is the tracked point's instance ID, not the icon's. Only the matching icon's UI_Select
    /// is turned on and others are left alone, so call ClearAllWarpSelected first if only one
    /// should look selected.
    /// </summary>
    public void SetWarpSelected(int objid)
    {
        foreach (GateObjMark gateObjMark in gateObjMarkCache)
        {
            if (!gateObjMark.obj)
            {
                continue;
            }
            if (gateObjMark.marktype != MarkType.TransmissionPoint)
            {
                continue;
            }
            if (objid == gateObjMark.objid)
            {
                GateObjMark mark = markCache.ContainsKey(gateObjMark.objid) ? markCache[gateObjMark.objid] : null;
                if (mark == null)
                {
                    break;
                }
                if (!mark.obj)
                {
                    break;
                }
                mark.obj.transform.Find("UI_Select").gameObject.SetActive(true);
                break;
            }
        }
    }

    public void ClearAllWarpSelected()
    {
        foreach (GateObjMark gateObjMark in gateObjMarkCache)
        {
            if (!gateObjMark.obj)
            {
                continue;
            }
            if (gateObjMark.marktype != MarkType.TransmissionPoint)
            {
                continue;
            }
            GateObjMark mark = markCache.ContainsKey(gateObjMark.objid) ? markCache[gateObjMark.objid] : null;
            if (mark == null)
            {
                continue;
            }
            if (!mark.obj)
            {
                continue;
            }
            mark.obj.transform.Find("UI_Select").gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// A prop registered through AddCanPickUpProps. objid is the prop's instance ID and is used as its
/// markCache key.
/// </summary>
public class PickProps
{
    public int objid;
    public GameObject obj;
    public string icon;
}

/// <summary>
/// Used both for tracked objects and for icons, and objid means a different thing in each case, as
/// noted on the two caches.
/// </summary>
public class GateObjMark
{
    public int objid;
    public MarkType marktype;
    public GameObject obj;

    public GateObjMark(int _objid, MarkType _marktype, GameObject _obj)
    {
        objid = _objid;
        marktype = _marktype;
        obj = _obj;
    }
}
