using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;

/// <summary>
/// A flying object (missile) driven by its EGameObject row: it moves by MoveWay at MoveSpeed units
/// per second (Gravity in units per second squared), flies back to its caster when it is a
/// boomerang, runs its EGameObjectEvent rows at their frames (0 on start, -1 when it ends) as skill
/// events of CastedSkillID, and ends after LifeFrame frames plus ExtraLifeTime seconds.
/// </summary>
public class GameObjectBase : MonoBehaviour
{
    /// <summary>
    /// EGameObject ID; a public field so pooled copies take it from the template.
    /// </summary>
    public int MissileID;

    public GameObject SkillCaster { get; set; }

    public GameObject MissleCaster { get; set; }

    public GameObject AttackTarget { get; set; }

    public GameObject FollowTarget { get; set; }

    /// <summary>
    /// What the missile hit last, set by its collision trigger; passed to the end events.
    /// </summary>
    public GameObject colliderToDestory { get; set; }

    public int CastedSkillID { get; set; }

    public int OtherWeaponID { get; set; }

    /// <summary>
    /// Flight angle in degrees from the facing direction, upward positive.
    /// </summary>
    public float BirthAngle { get; set; }

    public int AddAngle { get; set; }

    /// <summary>
    /// Vertical drift (per unit of forward flight) of a following missile that has no target.
    /// </summary>
    public float FollowY { get; set; }

    public AttackForwad attackForward { get; set; }

    /// <summary>
    /// Waits NearPlayerXTime seconds where it was placed before flying.
    /// </summary>
    public bool IsNearPlayerX { get; set; }

    /// <summary>
    /// Facing: true is +x, false is -x.
    /// </summary>
    public bool StartForward { get; set; }

    /// <summary>
    /// Seconds added to the life time.
    /// </summary>
    public int ExtraLifeTime { get; set; }

    /// <summary>
    /// Seconds left without moving.
    /// </summary>
    public float PauseMoveTime { get; set; }

    /// <summary>
    /// Set when the missile is cleared by another skill; its end events are then not run.
    /// </summary>
    public bool isInterrupt { get; set; }

    /// <summary>
    /// Effects started by this missile's events; they end with it.
    /// </summary>
    public List<GameObject> EffectObjManager { get; private set; } = new List<GameObject>();

    private class SoundObjInfo
    {
        public GameObject Obj;
        public float LiveTime;
    }

    private readonly List<SoundObjInfo> soundObjs = new List<SoundObjInfo>();

    private EGameObject missileInfo;

    private List<EGameObjectEvent> objectEvents = new List<EGameObjectEvent>();

    private List<Transform> startChildren = new List<Transform>();

    private bool isStarted = false;

    private bool isEnded = false;

    private bool isDestroying = false;

    private bool isMoveBack = false;

    private int currentFrame = 0;

    private float moveTime = 0f;

    private float speed = 0f;

    private Vector3 velocity = Vector3.zero;

    private const float BrokenLineInterval = 0.5f;

    private const int GroundLayerMask = (1 << 0) | (1 << 13) | (1 << 24);

    /// <summary>
    /// The EGameObject row of MissileID (an empty row when there is none).
    /// </summary>
    public EGameObject GetMissleInfo()
    {
        if (missileInfo == null || missileInfo.ID != MissileID)
        {
            missileInfo = LBase.Get<EGameObject>(MissileID);
            if (missileInfo == null)
            {
                missileInfo = new EGameObject() { ID = MissileID };
            }
        }
        return missileInfo;
    }

    /// <summary>
    /// Keeps a sound started by this missile; when the missile ends the sound gets liveTime
    /// seconds more (or stops at once when liveTime is 0).
    /// </summary>
    public void AddSoundObj(GameObject soundObj, float liveTime)
    {
        if (soundObj == null)
        {
            return;
        }
        soundObjs.Add(new SoundObjInfo() { Obj = soundObj, LiveTime = liveTime });
    }

    /// <summary>
    /// Turns a boomerang back toward its caster.
    /// </summary>
    public void MoveBack()
    {
        isMoveBack = true;
    }

    /// <summary>
    /// Ends the missile: runs its end events (unless interrupted), ends its effects and sounds and
    /// hands it back to the missile pool.
    /// </summary>
    public void DestroySelf()
    {
        if (isEnded || isDestroying)
        {
            return;
        }
        isDestroying = true;
        if (!isInterrupt)
        {
            List<Transform> before = transform.Cast<Transform>().ToList();
            RunEvents(-1);
            // Areas of the end events stay where the missile ended.
            foreach (Transform child in transform.Cast<Transform>().Where(c => !before.Contains(c)).ToList())
            {
                child.SetParent(null);
            }
        }
        EndMissile();
        MissilesPoolManager.Destroy(gameObject);
    }

    private void Start()
    {
        EGameObject info = GetMissleInfo();
        objectEvents = info.Events ?? new List<EGameObjectEvent>();
        startChildren = transform.Cast<Transform>().ToList();
        isStarted = true;

        if (attackForward == AttackForwad.Left)
        {
            StartForward = false;
        }
        else if (attackForward == AttackForwad.Right)
        {
            StartForward = true;
        }
        else
        {
            float y = Mathf.Repeat(transform.eulerAngles.y, 360f);
            StartForward = !(y > 90f && y < 270f);
        }

        speed = (float)info.MoveSpeed;
        float randomSpeed;
        if (TryRandomSpeed(info.RandomMoveSpeed, out randomSpeed))
        {
            speed = randomSpeed;
        }

        float angle = BirthAngle + AddAngle;
        if (info.MoveWay == MoveWay.RandomInitAngleLine)
        {
            angle = Random.Range(-Mathf.Abs(angle), Mathf.Abs(angle));
        }
        if (info.MoveWay == MoveWay.FreeFall)
        {
            velocity = Vector3.zero;
        }
        else
        {
            velocity = GetDirection(angle) * speed;
        }
        if (IsNearPlayerX)
        {
            PauseMoveTime = Mathf.Max(PauseMoveTime, info.NearPlayerXTime);
        }
        if (!string.IsNullOrEmpty(info.EffectsName))
        {
            GameObject effect = Effect.PlayEffectByBindObj(info.EffectsName, gameObject);
            if (effect != null)
            {
                EffectObjManager.Add(effect);
            }
        }
        RunEvents(0);
    }

    private void Update()
    {
        if (!isStarted || isEnded || LGame.IsStop)
        {
            return;
        }
        EGameObject info = GetMissleInfo();
        float deltaTime = Time.deltaTime;
        currentFrame++;
        RunEvents(currentFrame);
        if (isEnded)
        {
            return;
        }

        if (PauseMoveTime > 0f)
        {
            PauseMoveTime -= deltaTime;
        }
        else
        {
            moveTime += deltaTime;
            if (info.IsBoomerang && !isMoveBack && info.MoveBackDelayTime > 0f && moveTime >= info.MoveBackDelayTime)
            {
                MoveBack();
            }
            if (isMoveBack)
            {
                MoveToCaster(deltaTime);
                if (isEnded)
                {
                    return;
                }
            }
            else
            {
                Move(info, deltaTime);
            }
        }

        if (info.LifeFrame > 0 && currentFrame >= info.LifeFrame + ExtraLifeTime * 60)
        {
            DestroySelf();
        }
    }

    private void Move(EGameObject info, float deltaTime)
    {
        switch (info.MoveWay)
        {
            case MoveWay.Follow:
                {
                    GameObject target = FollowTarget != null ? FollowTarget : AttackTarget;
                    Vector3 direction;
                    if (target != null && target.activeInHierarchy)
                    {
                        direction = AreaDetectionCtr.GetColliderMiddle(target) - transform.position;
                        direction.z = 0f;
                        direction = direction.sqrMagnitude > 0.0001f ? direction.normalized : velocity.normalized;
                    }
                    else
                    {
                        direction = (new Vector3(StartForward ? 1f : -1f, FollowY, 0f)).normalized;
                    }
                    velocity = direction * speed;
                    transform.position += velocity * deltaTime;
                    break;
                }
            case MoveWay.Line:
            case MoveWay.RandomInitAngleLine:
                {
                    // The facing may be changed by an event while flying.
                    velocity.x = Mathf.Abs(velocity.x) * (StartForward ? 1f : -1f);
                    transform.position += velocity * deltaTime;
                    break;
                }
            case MoveWay.Parabola:
            case MoveWay.FreeFall:
                {
                    velocity.x = Mathf.Abs(velocity.x) * (StartForward ? 1f : -1f);
                    velocity += Vector3.down * GetGravity(info) * deltaTime;
                    transform.position += velocity * deltaTime;
                    break;
                }
            case MoveWay.Rotation:
                {
                    transform.Rotate(0f, 0f, speed * deltaTime);
                    return;
                }
            case MoveWay.GroundRoll:
                {
                    Vector3 position = transform.position + new Vector3((StartForward ? 1f : -1f) * speed * deltaTime, 0f, 0f);
                    RaycastHit hit;
                    if (Physics.Raycast(position + Vector3.up * 0.5f, Vector3.down, out hit, 1f, GroundLayerMask))
                    {
                        velocity = new Vector3(velocity.x, 0f, 0f);
                        position.y = hit.point.y;
                    }
                    else
                    {
                        velocity += Vector3.down * GetGravity(info) * deltaTime;
                        position.y += velocity.y * deltaTime;
                    }
                    transform.position = position;
                    break;
                }
            case MoveWay.BrokenLine:
                {
                    // The vertical part changes sign every interval, giving a zigzag.
                    int segment = (int)(moveTime / BrokenLineInterval);
                    float angle = BirthAngle + AddAngle;
                    velocity = GetDirection(segment % 2 == 0 ? angle : -angle) * speed;
                    transform.position += velocity * deltaTime;
                    break;
                }
            default:
                {
                    // None and Custom are not moved by this script.
                    return;
                }
        }
        UpdateRotation();
    }

    private void MoveToCaster(float deltaTime)
    {
        GameObject caster = SkillCaster != null ? SkillCaster : MissleCaster;
        if (caster == null || !caster.activeInHierarchy)
        {
            velocity = -velocity;
            transform.position += velocity * deltaTime;
            isMoveBack = false;
            return;
        }
        Vector3 target = AreaDetectionCtr.GetColliderMiddle(caster);
        Vector3 offset = target - transform.position;
        offset.z = 0f;
        float step = Mathf.Max(speed, 0.1f) * deltaTime;
        if (offset.magnitude <= Mathf.Max(step, 0.5f))
        {
            DestroySelf();
            return;
        }
        velocity = offset.normalized * Mathf.Max(speed, 0.1f);
        transform.position += velocity * deltaTime;
        UpdateRotation();
    }

    private Vector3 GetDirection(float angle)
    {
        float radian = angle * Mathf.Deg2Rad;
        return new Vector3(Mathf.Cos(radian) * (StartForward ? 1f : -1f), Mathf.Sin(radian), 0f);
    }

    private static float GetGravity(EGameObject info)
    {
        return info.Gravity != 0f ? info.Gravity : -Physics.gravity.y;
    }

    /// <summary>
    /// Faces the facing side, and with IsAutoRatation also turns along the flight.
    /// </summary>
    private void UpdateRotation()
    {
        float z = 0f;
        if (GetMissleInfo().IsAutoRatation && velocity.sqrMagnitude > 0.0001f)
        {
            z = Mathf.Atan2(velocity.y, Mathf.Abs(velocity.x)) * Mathf.Rad2Deg;
        }
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, StartForward ? 0f : 180f, z);
    }

    private void RunEvents(int frame)
    {
        foreach (EGameObjectEvent objectEvent in objectEvents.Where(c => c.Frame == frame).OrderBy(c => c.Index).ToList())
        {
            if (isEnded && frame != -1)
            {
                return;
            }
            GameObject caster = SkillCaster != null ? SkillCaster : (MissleCaster != null ? MissleCaster : gameObject);
            MonoBehaviour behaviour = caster.GetComponent<CharCtr>();
            if (behaviour == null || !behaviour.isActiveAndEnabled)
            {
                behaviour = this;
            }
            LCharSkillExecutor.ExecuteEventInfo(ToEventInfo(objectEvent), gameObject, caster, behaviour, transform, colliderToDestory);
        }
    }

    private SkillEventAnalysisInfo ToEventInfo(EGameObjectEvent objectEvent)
    {
        SkillEventAnalysisInfo info = new SkillEventAnalysisInfo();
        info.Index = objectEvent.Index;
        info.SkillID = CastedSkillID;
        info.EventID = objectEvent.ID;
        info.EventModelID = objectEvent.ID;
        info.EventName = objectEvent.EventName.ToString();
        info.EventFrameID = objectEvent.Frame;
        info.OtherWeaponID = OtherWeaponID;
        if (!string.IsNullOrEmpty(objectEvent.RangeName))
        {
            info.BaseOnArea = true;
            info.AreaParams = new AreaParamsInfo();
            info.AreaParams.m_AreaName = objectEvent.RangeName;
            info.AreaParams.m_LifeTime = (float)objectEvent.RangeLifeTime;
            info.AreaParams.m_LimitEffCount = objectEvent.RangeRetriggerTimes;
            info.AreaParams.m_EffInterval = (float)objectEvent.RangeRetriggerInterval;
            info.AreaParams.m_SceneBreakParam = (int)objectEvent.RangeSceneBreakID;
            info.AreaParams.m_IsDestroyParent = objectEvent.RangeDestroyParent;
            info.AreaParams.m_TriggerCountLimit = objectEvent.RangeTriggerCountLimit;
            info.AreaParams.m_IsFriendlyEvent = objectEvent.RangeFriendlyEvent;
            info.AreaParams.m_IsKnockDownEvent = objectEvent.RangeKnockdownEvent;
            info.AreaParams.m_IsNeedRayJudge = objectEvent.RangeRayJudge;
            info.AreaParams.m_ParentNode = objectEvent.RangeParent;
            info.AreaParams.m_IsContainsSelfByFriendly = objectEvent.RangeContainsSelfByFriendly;
            info.AreaParams.m_IsOneObjTriggerOnce = objectEvent.RangeIsOneObjTriggerOnce;
            info.AreaParams.m_UnscaledTime = objectEvent.UnscaledTime;
        }
        string[] values =
        {
            objectEvent.EventParam1, objectEvent.EventParam2, objectEvent.EventParam3, objectEvent.EventParam4, objectEvent.EventParam5,
            objectEvent.EventParam6, objectEvent.EventParam7, objectEvent.EventParam8, objectEvent.EventParam9, objectEvent.EventParam10,
            objectEvent.EventParam11, objectEvent.EventParam12, objectEvent.EventParam13, objectEvent.EventParam14, objectEvent.EventParam15,
            objectEvent.EventParam16, objectEvent.EventParam17, objectEvent.EventParam18, objectEvent.EventParam19, objectEvent.EventParam20,
        };
        // As for skill events, the parameter model of the event name decides how many are kept,
        // then trailing blanks are dropped.
        int count = values.Length;
        EParametModel paramet = LBase.ListAll<EParametModel>().FirstOrDefault(c => c.Group == "SkillEvent" && c.ModelName == info.EventName);
        if (paramet != null)
        {
            count = Mathf.Clamp(paramet.GetRealParametCount() - 1, 0, values.Length);
        }
        while (count > 0 && string.IsNullOrEmpty(values[count - 1]))
        {
            count--;
        }
        for (int i = 0; i < count; i++)
        {
            info.EventParams.Add(values[i] ?? "");
        }
        return info;
    }

    /// <summary>
    /// Ends effects, sounds and what the events added under the missile, and drops it from its
    /// caster's missile list.
    /// </summary>
    private void EndMissile()
    {
        if (isEnded)
        {
            return;
        }
        isEnded = true;
        foreach (GameObject effect in EffectObjManager)
        {
            if (effect == null)
            {
                continue;
            }
            EffectCtr effectCtr = effect.GetComponent<EffectCtr>();
            if (effectCtr != null)
            {
                if (!effectCtr.IsDestory())
                {
                    effectCtr.lasttime = 0f;
                }
            }
            else
            {
                Utility.Destroy(effect);
            }
        }
        EffectObjManager.Clear();
        foreach (SoundObjInfo sound in soundObjs)
        {
            if (sound.Obj == null)
            {
                continue;
            }
            SoundCtr soundCtr = sound.Obj.GetComponent<SoundCtr>();
            if (sound.LiveTime > 0f && soundCtr != null)
            {
                soundCtr.lasttime = sound.LiveTime;
            }
            else
            {
                AudioPoolManager.DestroyAudio(sound.Obj);
            }
        }
        soundObjs.Clear();
        if (isStarted)
        {
            // Children added by events (areas, collision triggers) do not go back to the pool.
            foreach (Transform child in transform.Cast<Transform>().ToList())
            {
                if (startChildren.Contains(child))
                {
                    continue;
                }
                AreaDetectionCtr area = child.GetComponent<AreaDetectionCtr>();
                if (area != null)
                {
                    // Detached first, so an area that ends its parent does not end the missile.
                    child.SetParent(null);
                    area.DestoryArea();
                }
                else
                {
                    Utility.Destroy(child.gameObject);
                }
            }
        }
        GameObject caster = SkillCaster != null ? SkillCaster : MissleCaster;
        if (caster != null && caster.GetComponent<CharCtr>() != null)
        {
            caster.GetComponent<CharCtr>().m_CastedMissileList.Remove(gameObject);
        }
    }

    private void OnDestroy()
    {
        EndMissile();
    }

    private static bool TryRandomSpeed(string range, out float value)
    {
        value = 0f;
        if (string.IsNullOrEmpty(range))
        {
            return false;
        }
        string[] parts = range.Split('|', ',', '#', '*', '~');
        float min;
        float max;
        if (parts.Length < 2 || !float.TryParse(parts[0], out min) || !float.TryParse(parts[1], out max))
        {
            return false;
        }
        value = Random.Range(Mathf.Min(min, max), Mathf.Max(min, max));
        return true;
    }
}
