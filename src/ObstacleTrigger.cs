/*
 * Walls off an area once triggered, either by player contact or by an outside Trigger call when
 * NeedEventTrigger is set. Trigger turns the first two children into solid walls with
 * ObstacleEffectCtr and PlayerStopCtr, switches off this object's own trigger box, places
 * invisible camera-stop cubes at the walls and shows the OtherObjsRoot child hidden in Start. From
 * then on, once the gate has finished loading, Update destroys the whole object as soon as no
 * MonsterLairObj and no AIContorller remain beneath it, and otherwise calls CheckInOrOutObstacle.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class ObstacleTrigger : MonoBehaviour
{

    private GameObject left;
    private GameObject right;
    private bool IsTriggered;

    
    
    public bool UseLeft = true;
    public bool UseRight = true;
    public string LeftEffectName;
    public string RightEffectName;
    public bool NeedEventTrigger;
    private Transform OtherObjsRoot;
    void Start()
    {
        var collider = GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }
        collider.gameObject.layer = (int)GameLayer.LayerEvent;
        collider.isTrigger = true;
        // Found only among direct children; it stays hidden until Trigger shows it.
        OtherObjsRoot = transform.Find("OtherObjsRoot");
        if(OtherObjsRoot != null)
        OtherObjsRoot.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (LGame.IsStop) return;
        if (LMapStatus.GetCurrentGateController() == null) return;
        if (!LMapStatus.GetCurrentGateController().IsAllLoadComplated) return;
        if (IsTriggered)
        {
            // AIs are counted including inactive ones, lairs only when active.
            MonsterLairObj[] lair = gameObject.GetComponentsInChildren<MonsterLairObj>();            
            AIContorller[] aiObj = gameObject.GetComponentsInChildren<AIContorller>(true);
            if(aiObj.Length == 0 && lair.Length == 0)
            {
                Destroy(gameObject);
                return;
            }
            //刷新检测
            CheckInOrOutObstacle(aiObj);
        }
        
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (LGame.IsStop) return;
        if (NeedEventTrigger) return;
        if (collider.tag == "Player" && !collider.gameObject.name.Contains("_Goust"))
        {//当碰撞器2进入触发器，并且碰撞器2的tag是player
            Trigger();
        }
    }

    public void Trigger()
    {
        IsTriggered = true;
        float halfMaxLen = 7.5f;
        // Trigger needs at least two children: child 0 is the left wall and child 1 the right, and
        // GetChild throws when an index is missing.
        left = gameObject.transform.GetChild(0).gameObject;
        if (left != null && UseLeft)
        {
            if (left.GetComponent<BoxCollider>() == null)
            {
                left.AddComponent<BoxCollider>();
            }
            left.GetComponent<BoxCollider>().enabled = true;
            left.GetComponent<BoxCollider>().isTrigger = false;
            left.AddComponent<ObstacleEffectCtr>(); //添加效果触发器
            left.AddComponent<PlayerStopCtr>();     //添加Player停止脚本
        }
        right = gameObject.transform.GetChild(1).gameObject;
        if (right != null && UseRight)
        {
            if (right.GetComponent<BoxCollider>() == null)
            {
                right.AddComponent<BoxCollider>();
            }
            right.GetComponent<BoxCollider>().enabled = true;
            right.GetComponent<BoxCollider>().isTrigger = false;
            right.AddComponent<ObstacleEffectCtr>();    //添加效果触发器
            right.AddComponent<PlayerStopCtr>();     //添加Player停止脚本
        }

        // ResetTimeShiftStaus is called on the player only when both walls are used.
        if (left != null && UseLeft && right != null && UseRight) {    //如果时光壳完成，进度归零
            LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().ResetTimeShiftStaus();
        }

        // Disabling its own box stops further OnTriggerEnter calls, so contact fires Trigger once.
        gameObject.GetComponent<BoxCollider>().enabled = false;

        //3.set camera stop . 计算两点距离的方法
        if (left != null && right != null && UseLeft && UseRight)
        {
            // Example: walls at x 2 and x 12 give maxLen 10, so halfMaxLen drops from 7.5 to 5 and
            // each camera stop is 10 wide; walls 30 apart keep 7.5 and give cubes 15 wide.
            float maxLen = Mathf.Abs(right.transform.position.x - left.transform.position.x);
            if (halfMaxLen > maxLen * 0.5f) { halfMaxLen = maxLen * 0.5f; }
        }
        if (left != null && UseLeft)
        {
            var cameraStopObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cameraStopObj.GetComponent<MeshRenderer>().enabled = false;
            // Parented like the wall, that is under this object, so the cube goes when Destroy
            // removes this object.
            cameraStopObj.transform.parent = left.transform.parent;
            cameraStopObj.transform.localScale = new Vector3(halfMaxLen * 2, 10, 0.1f);
            cameraStopObj.transform.position = new Vector3(left.transform.position.x, left.transform.position.y, -8.5f);
            cameraStopObj.tag = "CameraBlockXStopRight";
            cameraStopObj.name = "cameraStopLeft";
        }
        if (right != null && UseRight)
        {
            var cameraStopObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cameraStopObj.GetComponent<MeshRenderer>().enabled = false;
            cameraStopObj.transform.parent = right.transform.parent;
            cameraStopObj.transform.localScale = new Vector3(halfMaxLen * 2, 10, 0.1f);
            cameraStopObj.transform.position = new Vector3(right.transform.position.x, right.transform.position.y, -8.5f);
            cameraStopObj.tag = "CameraBlockXStopLeft";
            cameraStopObj.name = "cameraStopRight";
        }


        //显示隐藏障碍物
        if(OtherObjsRoot != null)
            OtherObjsRoot.gameObject.SetActive(true);
    }
    private void CheckInOrOutObstacle(AIContorller[] aiList)
    {
        // Runs only on frames whose count is a multiple of 600, about every ten seconds at 60 fps.
        if (Time.frameCount % (60*10) != 0) return;
        GameObject playerObj = LPlayerStatus.GetCurrentPlayer();
        if (playerObj == null) return;
        CharCtr charCtr = playerObj.GetComponent<CharCtr>();


        foreach (var aiObj in aiList)
        {
            // Each AI for which the player's CharCtr.CheckObstacle returns true, with 1 as second
            // argument, is moved onto the player's position.
            if (charCtr.CheckObstacle(aiObj.gameObject, 1))
            {
                aiObj.transform.position = playerObj.transform.position;
            }
        }
    }
}
