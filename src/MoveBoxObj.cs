/*
 * Drives a pushable box from the current player's push and pull state. Start sets up the collider
 * and rigid body and restores any saved position or parent. Update reads NearMoveBox and the
 * interaction input to set MoveBoxPrepare, PushBox and PullBox, and starts a short glide when a
 * push is released. FixedUpdate raycasts down to tell resting from floating and locks X only while
 * resting and unhandled. It also saves the position, applies the glide and plays float and landing
 * sounds. BoxMove and CancelBoxMove start and stop the move sound, and SetParent attaches the box
 * elsewhere and ends the interaction.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;


/// <summary>
/// 推箱子
/// </summary>
public class MoveBoxObj : MonoBehaviour
{
    /// <summary>
    /// Passed to LMapStatus: Start restores the saved position and parent, and FixedUpdate writes
    /// the position every physics step.
    /// </summary>
    public bool SaveStatus = true;

    /// <summary>
    /// Empty disables this sound; like the two below it loads from "SoundClips/Scene/".
    /// </summary>
    public string FloatSound = "";

    public string LandingSound = "";

    public string MoveSound = "";
    
    //碰撞检测，如果人移动，或事箱子脱离之后，应该清空Velocity
    private bool clearVelocity;
    //箱子受力后，向前运动时松开按键，应该给一个初始速度，让箱子可以向前滑行一段时间，此时，不清空Velovity
    private float ExitPushBoxContinueTime;
    //退出Box时的速度
    private Vector2 ExitPushBoxSD;
    
    //屋子是否处于悬浮状态
    private bool IsFloating;
    /// <summary>
    /// Stays true from the first floating step until landing, so the float sound starts once per
    /// fall.
    /// </summary>
    private bool IsFloatingBegin;

    /// <summary>
    /// NPC-tagged layer-8 objects currently touching the box, kept by the collision callbacks and
    /// read by CheckCollisionChar.
    /// </summary>
    private readonly List<GameObject> CollisionObjectList = new List<GameObject>();
    /// <summary>
    /// Keeps BoxMove from restarting the move sound every frame; CancelBoxMove clears it.
    /// </summary>
    private bool IsPlayMoveSound;

    // Use this for initialization
    private void Start()
    {
        var boxCollider = GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider>();
        }

        boxCollider.material = RENNETIXResource.Load<PhysicMaterial>("PhysicMaterials/Smooth");
        var rigidBody = GetComponent<Rigidbody>();
        if (rigidBody == null)
        {
            rigidBody = gameObject.AddComponent<Rigidbody>();
        }
        // Z position and X/Y rotation are frozen so the box stays on its plane; the very large
        // mass makes other bodies barely move it by contact.
        rigidBody.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        rigidBody.mass = 5000000000;
        rigidBody.angularDrag = 0;
        if (LMapStatus.IsHaveObjectStatus(gameObject.name, SaveStatus))
        {
            var objBase = LMapStatus.FindObjectStatus<IMStageMoveBox>(gameObject.name);
            gameObject.transform.position = new Vector3((float)objBase.PositionX, (float)objBase.PositionY, (float)objBase.PositionZ);
            if (!string.IsNullOrEmpty(objBase.ParentName))
            {
                var target = GameObject.Find(objBase.ParentName);
                if (target != null)
                {
                    gameObject.transform.parent = target.transform;
                    // A disabled component gets no Update or FixedUpdate, so a parented box stops
                    // reacting to the player.
                    enabled = false;
                }
                else
                {
                    Debug.Log("未找到MoveBox:" + gameObject.name + "的父节点" + objBase.ParentName);
                }
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }
        var currentObj = LPlayerStatus.GetCurrentPlayer();
        if (currentObj == null)
        {
            return;
        }
        var playerChar = currentObj.GetComponent<CharCtr>();
        if (playerChar == null)
        {
            return;
        }
        LGuide.MeetGuide(gameObject, "PullBox", LLanguageInfo.GetValue("PullBox"));

        // The player must be near a box with m_FloatPara at zero or below; otherwise the else
        // branch ends any interaction.
        if (playerChar.NearMoveBox != null && playerChar.GetCharStateParams().m_FloatPara <= 0) //靠近
        {
            if (playerChar.GetCharStateParams().PullBox || playerChar.GetCharStateParams().PushBox)
            {
                // Arms clearVelocity so the departure branch runs its stop logic once after the
                // player leaves.
                clearVelocity = false;
            }
            OpenTips();
            if (InputManager.HaveInput(InputCode.GameInteraction, KeyPressType.Press)) //准备开始移动
            {
                // Enters the prepare state once per press and resets CharPreXPosition.
                if (playerChar.GetCharStateParams().MoveBoxPrepare != 1)
                {
                    playerChar.GetCharStateParams().MoveBoxPrepare = 1;
                    playerChar.CharPreXPosition = 0;
                    if (!playerChar.GetCharStateParams().PullBox && !playerChar.GetCharStateParams().PullBox)
                    {
                        playerChar.GetCharStateParams().SetMoving(MoveType.None);
                    }
                }
            }
            else
            {
                if (playerChar.GetCharStateParams().MoveBoxPrepare > 0)
                {
                    if (playerChar.GetCharStateParams().PushBox)
                    {
                        // Releasing during a push starts a 0.5 s glide at twice the current
                        // velocity, unless one is running. Example: velocity (1.5, 0, 0) gives (3,
                        // 0, 0).
                        if (ExitPushBoxContinueTime <= 0)
                        {
                            ExitPushBoxContinueTime = 0.5f;
                            ExitPushBoxSD = GetComponent<Rigidbody>().velocity * 2;
                        }
                    }
                    else
                    {
                        GetComponent<Rigidbody>().velocity = Vector3.zero;
                    }
                }
                // Without input the push and pull flags are cleared every frame.
                playerChar.GetCharStateParams().MoveBoxPrepare = 0;
                playerChar.GetCharStateParams().PullBox = false;
                playerChar.GetCharStateParams().PushBox = false;
                playerChar.GetCharStateParams().SetMoving(MoveType.None);
            }
        }
        else
        {
            CloseTips();
            // clearVelocity makes this block run once per departure, not every frame the player is
            // away.
            if (!clearVelocity)
            {
                clearVelocity = true;
                playerChar.GetCharStateParams().SetMoving(MoveType.None);
                if (playerChar.GetCharStateParams().PushBox)
                {
                    ExitPushBoxContinueTime = 0.5f;
                    ExitPushBoxSD = GetComponent<Rigidbody>().velocity * 2;
                }
                else
                {
                    GetComponent<Rigidbody>().velocity = Vector3.zero;
                }
            }
            playerChar.GetCharStateParams().MoveBoxPrepare = 0;
            playerChar.GetCharStateParams().PullBox = false;
            playerChar.GetCharStateParams().PushBox = false;
        }

        BoxMove(playerChar);
        CancelBoxMove(playerChar);
    }

    private void FixedUpdate()
    {
        if (LGame.IsStop)
        {
            return;
        }
        // No physics work while SharedBattleCtr.FixWaitTime is positive.
        if (SharedBattleCtr.FixWaitTime > 0)
        {
            return;
        }
        if (LPlayerStatus.GetCurrentPlayer() == null)
        {
            return;
        }

        if (LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>() == null)
        {
            return;
        }

        var wasFloating = IsFloating;

        var downRay = new Ray();
        downRay.direction = Vector3.down;
        downRay.origin = new Vector3(gameObject.transform.position.x,
            gameObject.transform.position.y + 0.1f,
            gameObject.transform.position.z);

        RaycastHit hit;
        // Cast length is collider height times scale; the ray starts 0.1 above the pivot and
        // checks 1.1 times that length against mask 1 (layer 0). Example: size.y 1, scale 2 gives
        // a 2.2 ray.
        var castLength = GetComponent<BoxCollider>().size.y * gameObject.transform.localScale.y;
        if (Physics.Raycast(downRay, out hit, castLength * 1.1f, 1))
        { //place on floor normally
            Debug.DrawLine(downRay.origin, downRay.GetPoint(castLength * 1.1f), Color.green);
            IsFloating = false;
            var playerChar = LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>();
            if (playerChar.GetCharStateParams().PullBox || playerChar.GetCharStateParams().PushBox) //如果角色正在和箱子交互，应保持箱子原状
            {
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            }
            else
            {
                // Resting and not handled, X is frozen as well so the box can't be shoved; during
                // push or pull X stays free.
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionX;
            }
        }
        else
        { //in mid-air
            // Only a debug line, drawn at 0.8 of the length even though the cast used 1.1.
            Debug.DrawLine(downRay.origin, downRay.GetPoint(castLength * 0.8f), Color.red);
            IsFloating = true;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        }
        if (SaveStatus)
        {
            LMapStatus.ChangeObjectStatus(new IMStageMoveBox()
            {
                Name = gameObject.name,
                PositionX = gameObject.transform.position.x,
                PositionY = gameObject.transform.position.y,
                PositionZ = gameObject.transform.position.z
            }, SaveStatus);
        }

        // temp holds the value before this step, so velocity is zeroed once on the step the glide
        // runs out; at 0.02 s steps a 0.5 s glide lasts 25 steps.
        var temp = ExitPushBoxContinueTime;
        ExitPushBoxContinueTime = ExitPushBoxContinueTime - Time.deltaTime;
        if (ExitPushBoxContinueTime > 0)
        {
            GetComponent<Rigidbody>().velocity = ExitPushBoxSD;
        }
        else if (temp > 0 && ExitPushBoxContinueTime <= 0)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        var obj = LPlayerStatus.GetCurrentPlayer();
        // While the player is near a box, the float and landing sound logic is skipped.
        if (obj != null && obj.GetComponent<CharCtr>().NearMoveBox != null)
        {
            return;
        }

        if (IsFloating)
        {
            if (!IsFloatingBegin)
            {
                IsFloatingBegin = true;
                if (!string.IsNullOrEmpty(FloatSound))
                {
                    Sound.SetAudioSource(gameObject, FloatSound, "SoundClips/Scene/");
                }
            }
        }
        else
        {
            // wasFloating was captured before the raycast, so the landing sound plays only on the
            // step that turns floating into resting.
            if (wasFloating)
            {
                IsFloatingBegin = false;
                if (!string.IsNullOrEmpty(LandingSound))
                {
                    Sound.SetAudioSource(gameObject, LandingSound, "SoundClips/Scene/", true, false, false);
                }
            }
            else
            {
                IsFloatingBegin = false;
            }
        }
    }

    /// <summary>
    /// When the box moves faster than 0.1 along x, it stops horizontally and returns true if any
    /// tracked NPC lies more than 0.1 away on the side it moves toward. Example: velocity.x 2 and
    /// an NPC 1.0 to the right give true.
    /// </summary>
    public bool CheckCollisionChar()
    {
        var r = GetComponent<Rigidbody>();
        var velValue = r.velocity.x;
        if (velValue > 0.1f || velValue < -0.1f)
        {
            for (var i = 0; i < CollisionObjectList.Count; i++)
            {
                var obj = CollisionObjectList[i];
                if (obj == null || !obj.activeInHierarchy)
                {
                    continue;
                }
                var dir = obj.transform.position.x - gameObject.transform.position.x;
                if (dir > 0.1f && velValue > 0.1f || dir < -0.1f && velValue < -0.1f)
                {
                    r.velocity = new Vector3(0, r.velocity.y, r.velocity.z);
                    return true;
                }
            }
        }
        return false;
    }

    private void OpenTips()
    {
    }

    private void CloseTips()
    {
    }

    private void BoxMove(CharCtr playerChar)
    {
        // The move sound only starts while the player pushes or pulls and the box has nonzero
        // velocity.
        if (playerChar.NearMoveBox == null || (!playerChar.GetCharStateParams().PullBox && !playerChar.GetCharStateParams().PushBox) || GetComponent<Rigidbody>().velocity == Vector3.zero)
        {
            return;
        }
        if (string.IsNullOrEmpty(MoveSound))
        {
            return;
        }

        if (IsPlayMoveSound)
        {
            return;
        }
        IsPlayMoveSound = true;
        Sound.SetAudioSource(gameObject, MoveSound, "SoundClips/Scene/");
    }

    private void CancelBoxMove(CharCtr playerChar)
    {
        // Stops the sound as soon as any of those conditions ends; only an AudioSource on this
        // object is stopped.
        if (GetComponent<Rigidbody>().velocity == Vector3.zero || playerChar.NearMoveBox == null || (!playerChar.GetCharStateParams().PullBox && !playerChar.GetCharStateParams().PushBox))
        {
            if (IsPlayMoveSound)
            {
                IsPlayMoveSound = false;
                if (GetComponent<AudioSource>() != null)
                {
                    GetComponent<AudioSource>().Stop();
                }
            }
        }

    }

    /// <summary>
    /// Expects a current player with a CharCtr. Saving ParentName lets Start reattach the box on
    /// reload, and the player's box flags are cleared so no push or pull stays active.
    /// </summary>
    public void SetParent(string parentName)
    {
        var tempObj = GameObject.Find(parentName);
        if (tempObj == null)
        {
            Debug.Log("未找到MoveBox:" + gameObject.name + "的父节点" + parentName);
        }
        else
        {
            gameObject.transform.parent = tempObj.transform;
            // FindObjectStatus adds a missing entry; it is null only when the box's map has no
            // status record.
            var boxStatus = LMapStatus.FindObjectStatus<IMStageMoveBox>(gameObject.name);
            if (boxStatus != null)
                boxStatus.ParentName = tempObj.name;
            enabled = false;
            var pl = LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>();
            pl.NearMoveBox = null;
            pl.GetCharStateParams().MoveBoxPrepare = 0;
            pl.GetCharStateParams().PullBox = false;
            pl.GetCharStateParams().PushBox = false;
            pl.GetCharStateParams().SetMoving(MoveType.None);
            CancelBoxMove(pl);
        }
    }


    private void OnCollisionEnter(Collision collision)
    {
        // Only NPC-tagged objects on layer 8 are tracked, and Contains keeps each one in the list
        // once.
        if (collision.gameObject.layer == 8 && collision.gameObject.tag.CompareTo("NPC") == 0)
        {
            if (!CollisionObjectList.Contains(collision.gameObject))
            {
                CollisionObjectList.Add(collision.gameObject);
                Debug.Log("OnCollisionEnter gameObject");
            }
        }
    }
    private void OnCollisionExit(Collision collision)
    {
        // Exit removes any listed object, whatever its layer or tag.
        if (CollisionObjectList.Contains(collision.gameObject))
        {
            CollisionObjectList.Remove(collision.gameObject);
            Debug.Log("OnCollisionExit gameObject");
        }
    }
}
