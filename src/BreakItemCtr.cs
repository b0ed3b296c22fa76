/*
 * Breakable map object with hit points that shakes when hit and shatters when its HP runs out.
 * Start restores HP saved in LMapStatus under the object's name and destroys the object if that HP
 * is zero or less. ExplodeBreak takes one HP per hit, plays sound and effects, saves the new HP,
 * then either starts a shake or explodes the FracturedObject and flags the object as broken.
 * Update then counts time since the break, and LateUpdate fires the gate events for EntityID and
 * destroys the object once more than 0.1 s has passed.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;

///地图物件击碎逻辑
public class BreakItemCtr : MonoBehaviour
{
    /// <summary>
    /// Owner ID used to look up the gate events fired after the break.
    /// </summary>
    public int EntityID;

    public bool SaveStatus = true;

    /// <summary>
    /// Saved and restored through the Tag of the map status entry.
    /// </summary>
    public int HP;
	public float BreakPow = 20000f;
	public float BreakRadius = 3f;
	public string EffectName;

	public float ShakeTime;
	public float ShakeRange;
	/// <summary>
	/// Multiplies the shake range after each offset; with 0.8 a range of 0.5 becomes 0.4, then
	/// 0.32.
	/// </summary>
	public float ShakeLostParam;
	private float CurShakeTime;
	private float CurShakeRange;
	private float TimeAfterBreak = 0;

	//Shake
	private Vector3 ShakeDeltaPos;
	/// <summary>
	/// Position captured when a shake starts and restored between and after offsets.
	/// </summary>
	private Vector3 ShakePrePos;

	private bool m_HasBeenBreak = false;
	public string HitSound = "";
	public string BreakSound = "";
    public bool IsShowInMiniMap = false;
    public bool IsIgnoreCharCollider = false;

    //mono相关
    void Start()
    {
	    if (LMapStatus.IsHaveObjectStatus(this.gameObject.name, SaveStatus))
	    {
		   var objectStatus = LMapStatus.FindObjectStatus<IMObjectBase>(this.gameObject.name, "");
		   this.HP = objectStatus.Tag;
		   if (objectStatus.Tag <= 0)
		   {
			   Destroy(this.gameObject);
		   }
	    }

	    Collider[] colliderList = this.gameObject.GetComponentsInChildren<Collider>();
	    if (this.IsIgnoreCharCollider)
	    {
		    foreach (var collider in colliderList)
		    {
			    // Only child colliders are moved; the root keeps its own layer.
			    if (collider.gameObject != this.gameObject)
				    collider.gameObject.layer = 23;
		    }
	    }
	    AutoCheck();
    }

    void Update()
    {
	    //处理游戏暂停情况
	    if (LGame.IsStop)
	    {
		    return;
	    }
	    // While paused this timer stops, which also delays the destroy in LateUpdate.
	    if (m_HasBeenBreak)
	    {
		    TimeAfterBreak += Time.deltaTime;
	    }
	    //震动计时
	    Shake();
    }

    void LateUpdate()
    {
	    //处理游戏暂停情况
	    if (LGame.IsStop)
	    {
		    return;
	    }
	    // Destroy is deferred to the end of the frame, so the events run once.
	    if (TimeAfterBreak > 0.1f)
	    {

		    EventManager.ExcuteAllEvent<EGateGameEvent>(LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.GateObj, EntityID), this.gameObject);
		    Destroy(this.gameObject);
	    }
    }

    //震动
    private void Shake()
    {
	    //震动计时
	    this.CurShakeTime -= Time.deltaTime;
	    if (this.CurShakeTime <= 0)	//震动且计时结束
	    {
		    //复原
		    if (this.ShakePrePos != Vector3.zero)
		    {
			    this.transform.position = this.ShakePrePos;
		    }
	    }
	    else	//震动中
	    {
		    //进入隔帧抖动模式
		    if (this.ShakeDeltaPos == Vector3.zero)
		    {
			    float dx = UnityEngine.Random.Range(-this.CurShakeRange, this.CurShakeRange);
			    float dy = UnityEngine.Random.Range(-this.CurShakeRange, this.CurShakeRange);
			    float dz = UnityEngine.Random.Range(-this.CurShakeRange, this.CurShakeRange);

			    this.ShakeDeltaPos = new Vector3(dx, dy, dz);
			    this.transform.position += this.ShakeDeltaPos;

			    this.CurShakeRange *= this.ShakeLostParam;
		    }
		    else
		    {
			    this.transform.position = this.ShakePrePos;
			    this.ShakeDeltaPos = Vector3.zero;
		    }

	    }
    }

    //设置震动
    public void SetShake()
    {
	    // A hit during a running shake does not restart or extend it.
	    if (CurShakeTime > 0)
	    {
		    return;
	    }

	    this.CurShakeTime = this.ShakeTime;
	    this.CurShakeRange = this.ShakeRange;
	    this.ShakePrePos = this.transform.position;

	    if (!string.IsNullOrEmpty(this.EffectName))
	    {
		    Effect.PlayEffectByBindObj(this.EffectName, this.gameObject, false);
	    }
    }

    //模型进行爆炸消耗
    public void ExplodeBreak(GameObject launcher, GameObject shootArea)
    {
	    FracturedObject fracturedComponent = this.gameObject.GetComponent<FracturedObject>();
	    // Without a FracturedObject the hit is ignored entirely and HP does not change.
	    if (fracturedComponent == null)
	    {
		    Debug.Log("Break Item Faild!");
		    return;
	    }

	    // With HP 1 this hit brings it to 0 and breaks the object; the zero HP is saved too, so
	    // Start destroys it on reload.
	    HP--;
	    if (!string.IsNullOrEmpty(this.BreakSound))
	    {
		    Sound.PlaySoundEffect(this.BreakSound, this.transform.position);
	    }
	    var hitPos = SkillEventsAct.GetHitPoint(launcher, this.gameObject, 4352, shootArea);
	    Effect.PlayEffectByWorldPos("HitBladeToShield", hitPos, this.gameObject);
	    LMapStatus.ChangeObjectStatus(new IMObjectBase()
	    {
		    Name = this.gameObject.name,
		    Tag = HP
	    }, SaveStatus);

	    if (HP > 0)
	    {
		    //震动
		    SetShake();
		    //音效
		    string[] soundArr = this.HitSound.TrimEnd('|').Split('|');
		    // The integer upper bound is exclusive, so every index is valid.
		    int randNum = Random.Range(0, soundArr.Length);
		    if (!string.IsNullOrEmpty(soundArr[randNum]))
		    {
			    Sound.PlaySoundEffect(soundArr[randNum], this.transform.position);
		    }
	    }
	    else
	    {
		    //碎模型
		    fracturedComponent.Explode(this.gameObject.transform.position, this.BreakPow, this.BreakRadius, true, true, true, true);
		    //设置其不可见
		    this.m_HasBeenBreak = true;
	    }
    }

    public void AutoCheck()
    {

    }
}
