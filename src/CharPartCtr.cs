/*
 * Controls one body part of a character: its life, a temporary damage-scale multiplier, a lifetime
 * limit, and a death event. Init either finds the part's ECharPart by the character's role ID and
 * this object's name, or takes one directly. Both paths set the starting life, the damage scale
 * and the collider mode. Update and ChangeLife do nothing until CharPartEntity is set.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 角色部位控制器
/// </summary>
public class CharPartCtr:MonoBehaviour {

    /// <summary>
    /// -1 is the sentinel for "no scale to restore".
    /// </summary>
    private float OldScale = -1f;

    public GameObject CharObj;      //角色战斗主体
    public ECharPart CharPartEntity;

    private float CurrentLife;

    public bool IsDead = false;
    public float CurrentScale;
    private float ChangeScaleTime;

    private float CurrentLifeTime = 0f;

    private void Start () {
        this.gameObject.layer = 12;
    }

    /// <summary>
    /// 刷新 CharPart 属性
    /// </summary>
	public void Init() {
        string Key = CharObj.GetComponent<CharCtr>().m_RoleName;
        ERole Role = LObjectIndex.GetRoleByRoleName(Key);

        // The match uses gameObject.name, so renaming the object breaks the lookup; on no match
        // the name is logged and the part stays inert.
        CharPartEntity = LBase.ListAll<ECharPart>().FirstOrDefault(c => c.CharID == Role.ID && c.PartBox == this.gameObject.name);

        if(CharPartEntity == null)
        {
            Debug.Log(gameObject.name);
            return;
        }
        // A LifeTime of 0 means no expiry: float.MaxValue ensures the Update comparison never
        // passes.
        if(CharPartEntity.LifeTime == 0)
        {
            CharPartEntity.LifeTime = float.MaxValue;
        }
        CurrentLife = CharPartEntity.MaxLife;
        //设定部位碰撞体大小，防止攻击立即生效
        if (this.GetComponent<Collider>() != null)
        {
            this.GetComponent<Collider>().isTrigger = true;
        }
       
        if(CharPartEntity.BlockEnemy &&Role.SideNum==0 && this.GetComponent<Collider>() != null)
            {
                this.GetComponent<Collider>().isTrigger = false;
            }
        CurrentScale = CharPartEntity.DamageScale;
    }

    /// <summary>
    /// 刷新 CharPart 属性
    /// </summary>
    public void Init(ECharPart eCharPart)
    {
        // Same setup as Init(), but with the entity supplied instead of looked up.
        string Key = CharObj.GetComponent<CharCtr>().m_RoleName;
        ERole Role = LObjectIndex.GetRoleByRoleName(Key);

        CharPartEntity = eCharPart;
        if (CharPartEntity.LifeTime == 0)
        {
            CharPartEntity.LifeTime = float.MaxValue;
        }

        CurrentLife = CharPartEntity.MaxLife;

        //设定部位碰撞体大小，防止攻击立即生效
        if (this.GetComponent<Collider>() != null)
        {
            this.GetComponent<Collider>().isTrigger = true;
        }

        if (CharPartEntity.BlockEnemy && Role.SideNum == 0 && this.GetComponent<Collider>() != null)
        {
            this.GetComponent<Collider>().isTrigger = false;
        }
        CurrentScale = CharPartEntity.DamageScale;
    }
    private void Update()
    {
        // While LGame.IsStop is set, both the scale timer and the lifetime freeze.
        if (LGame.IsStop)
        {
            return;
        }
        if (CharPartEntity == null)
        {
            return;
        }

        ChangeScaleTime -= Time.deltaTime;
        // Clamping at -1 stops the timer drifting further negative once it has expired.
        ChangeScaleTime = Mathf.Max(-1, ChangeScaleTime);
        // OldScale of -1 marks "no pending restore"; a second change during an active one keeps
        // the original scale as OldScale.
        if (ChangeScaleTime <= 0 && OldScale != -1 && CurrentScale != OldScale)
        {
            CurrentScale = OldScale;
            OldScale = -1;
        }

        // Lifetime counts only the frames in which an entity is set and the game is not stopped.
        CurrentLifeTime += Time.deltaTime;
        if (CurrentLifeTime > CharPartEntity.LifeTime)
        {
            Assets.Scripts.Utility.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 改变角色部位的生命
    /// </summary>
    /// <param name="change"></param>
    public void ChangeLife(int change)
    {
        // A CharHPLock on the character blocks all life changes.
        if (CharObj.GetComponent<CharHPLock>() != null)
        {
            return;
        }

        if (CharPartEntity == null)
        {
            return;
        }

        // change is added, so damage arrives negative: MaxLife 100 with change -30 gives 70.
        CurrentLife += change;
        if (CurrentLife <= 0)
        {
            CharPartDead();
        }
    }

    /// <summary>
    /// 改变角色部位的伤害比例
    /// </summary>
    /// <param name="change"></param>
    public void ChangePartDamageScale(float time, float scale)
    {
        if (OldScale == -1)
        {
            OldScale = CurrentScale;
        }
        CurrentScale = scale;
        // A new call replaces the running timer rather than adding to it.
        ChangeScaleTime = time;
    }

    /// <summary>
    /// 角色身上的某个部位死亡
    /// </summary>
    private void CharPartDead()
    {
        // IsDead makes the death events fire once, even though later ChangeLife calls keep
        // lowering the life.
        if(IsDead)
        {
            return;
        }
        // 执行角色部位死亡事件
        EventManager.ExcuteAllEvent<ECharPartEvent>(LBase.ListAll<ECharPartEvent>().Where(t => t.OwnerID == CharPartEntity.ID).ToList(), this.gameObject);
        IsDead = true;
    }
}
