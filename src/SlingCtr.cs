/*
 * Runs a grappling sling as a state machine in LateUpdate after Init sets caster, target and
 * timings. In Out, the sling stretches toward the target; in Catch, it waits; in Back, it drags
 * the target toward the caster with forced movement while the target's controllers are off, then
 * destroys itself. A hostile sling damages and interrupts the target on catching it. A friendly
 * one kills the target on return and heals the caster.
 */
using UnityEngine;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Assets.Scripts;
using Lemon;

public class SlingCtr : MonoBehaviour
{
    public float OutUseTime = 0.5f;
    public float CatchUseTime = 0.2f;
    public float BackUseTime = 0.3f;
    public float AfterBackDiableTime = 0.5f;//击中后间隔禁用时间
    public SlingState State;
    private float StartScaleZ = 0.3f;
    private float CurrentTime;
    public float BackDragCharTime = 0.2f;
    public Vector3 BackDragRelativeP = new Vector3(-1, 0, 0);
    private Vector3 StartPosition;//起始坐标
    private int Resistibility;
    private GameObject Target;
    private GameObject SkillCaster;
    private int SkillID;
    private bool IsFriendly;
    private int ChangeHP = -50;
    private float RecoverPercent = 0.1f;
    private Transform BindObj;
    /// <summary>
    /// Must run before the first LateUpdate. CatchUseTime always takes BackDelayTime, while per,
    /// OutTime and backTime replace the defaults only when above zero.
    /// </summary>
    public void Init(GameObject skillCaster, GameObject target, int resistibility, int changeHP, Transform bindObj, float BackDelayTime, int skillID, bool isFriendly, float per, float OutTime, float backTime)
    {
        SkillCaster = skillCaster;
        Target = target;
        Resistibility = resistibility;
        ChangeHP = changeHP;
        State = SlingState.Out;
        BindObj = bindObj;
        gameObject.transform.position = bindObj.position;
        SkillID = skillID;
        CatchUseTime = BackDelayTime;
        IsFriendly = isFriendly;

        if (per > 0)
        {
			RecoverPercent = per;
        }

        if (OutTime > 0)
        {
			OutUseTime = OutTime;
        }

		if (backTime>0)
        {
			BackUseTime = backTime;
        }
    }
	// Use this for initialization
	void Start () {
        StartPosition = transform.position;//起始坐标
        StartScaleZ = transform.localScale.z;
	}
	
	// Update is called once per frame
	void Update () {
        if (LGame.IsStop)
        {
            return;
        }
	}

    private void LateUpdate()
    {
        if (LGame.IsStop)
        {
            return;
        }
        //1.按参数走OutUseTime
        //2.按参数Catch CatchUseTime
        //3.退回 目标处 BackUseTime
        //状态机
        if (BindObj == null || SkillCaster == null)
        {
            ReleaseTarget();
            CurrentTime = 0;
            State = SlingState.Unknown;
            Utility.Destroy(gameObject);
            return;
        }
        // The start point follows the bind point every frame, and LateUpdate runs after every
        // Update, so the sling sees where the caster has moved this frame.
        StartPosition = BindObj.position;
        CastSling(Target);
    }

    private void ReleaseTarget()
    {
        // Nothing has been applied to the target during Out or after the sling finishes, so there
        // is nothing to undo.
        if (Target == null || State == SlingState.Out || State == SlingState.Unknown)
        {
            return;
        }
        CharCtr charCtr = Target.GetComponent<CharCtr>();
        // CurrentTime above zero in Back means the first Back frame already disabled the
        // controllers and started the drag, so a full restore is needed.
        if (State == SlingState.Back && CurrentTime > 0.0f)
        {
            RestoreTarget(charCtr);
        }
        else
        {
            charCtr.GetCharStateParams().m_IsSlingCatch = false;
        }
    }

    /// <summary>Re-enables the target's controllers disabled at the start of Back, ends its drag and clears its catch flag.</summary>
    private void RestoreTarget(CharCtr charCtr)
    {
        if (Target.GetComponent<AIContorller>() != null)
        {
            Target.GetComponent<AIContorller>().enabled = true;
        }
        if (Target.GetComponent<PlayerController>() != null)
        {
            Target.GetComponent<PlayerController>().enabled = true;
        }
        charCtr.CancelForceMove(true, true);
        charCtr.GetCharStateParams().m_IsSlingCatch = false;
    }
    public void CastSling(GameObject target)
    {
        if (target==null)
        {            
            CurrentTime = 0;
            State = SlingState.Unknown;
            Utility.Destroy(gameObject);
            return;
        }

        if (State == SlingState.Unknown)
        {
            return;
        }
        
        Vector3 TT = target.transform.position;//目标点坐标
        BoxCollider BC = target.GetComponent<BoxCollider>();//目标点碰撞体
        if (BC != null)
        {
            TT += new Vector3(0, BC.size.y / 2, 0);
        }
        transform.LookAt(TT);
        // The head travels only to the midpoint, and its z scale is twice the distance travelled.
        // For a target 6 units away, the head stops 3 units out with a z scale of 6.
        Vector3 mid = Vector3.Lerp(StartPosition, TT, 0.5f);//起点与目标点的中点坐标
        float L = Vector3.Distance(StartPosition, TT);//起点与目标点的距离

        if (State == SlingState.Out)
        {
            if (CurrentTime == 0.0f)
            {
                Animation[] animations = GetComponentsInChildren<Animation>();
                foreach (Animation a in animations)
                {
                    a.Play();
                }
            }

            CurrentTime += Time.deltaTime;
            transform.position = Vector3.Lerp(StartPosition, mid, CurrentTime / OutUseTime);
            float newScaleZ = Vector3.Distance(transform.position, StartPosition) * 2;//根据x系数1和往返距离来扩大资源z方向长度
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, newScaleZ);

            // Vector3.Lerp clamps its factor to 1, so once CurrentTime reaches OutUseTime the head
            // sits exactly on mid and this test passes.
            if (transform.position == mid)
            {
                CurrentTime = 0.0f;
                State = SlingState.Catch;
                Target.GetComponent<CharCtr>().GetCharStateParams().m_IsSlingCatch = true;
                // Character collisions are ignored for the whole catch and drag, and the
                // interruption lasts that long plus AfterBackDiableTime.
                Target.GetComponent<CharCtr>().IgnoreCharCollider(CatchUseTime + BackUseTime);//设置角色不会与怪物发生碰撞
                if (!IsFriendly)
                {
                    SkillEventsAct.HPChange(SkillCaster, Target, true, ChangeHP, 0, SkillID);
                    SkillEventsAct.Interuption(SkillCaster, Target, Resistibility, CatchUseTime+BackUseTime+AfterBackDiableTime,true,true,false,0,0);
                }
            }
            
        }
        else if (State == SlingState.Catch)
        {
            CurrentTime += Time.deltaTime;
            if (CurrentTime >= CatchUseTime)
            {
                CurrentTime = 0.0f;
                State = SlingState.Back;
            }
        }
        else if(State == SlingState.Back)
        {
            CharCtr charCtr = Target.GetComponent<CharCtr>();
            
            if (CurrentTime == 0.0f)
            {
				// The drag target is the caster's position shifted by BackDragRelativeP. With the
				// caster at x 0, the target at x 5 and an offset x of -1, a forward-facing target
				// gets -6 and any other gets 4 (-5 minus -1, negated).
				float deltaX = SkillCaster.transform.position.x - Target.transform.position.x;

				if (!charCtr.GetCharStateParams().IsCharForword)
                {
					deltaX -= BackDragRelativeP.x;
					deltaX = -deltaX;
				}
                else
                {
					deltaX += BackDragRelativeP.x;
				}

				float deltaY = SkillCaster.transform.position.y - Target.transform.position.y;
				deltaY += BackDragRelativeP.y;

                charCtr.IsStatic = false;
                charCtr.SetForceMove(deltaX, 0, BackUseTime, false,CharForceMoveType.X,true,false);
                charCtr.SetForceMove(deltaY, 0, BackUseTime, false,CharForceMoveType.Y,true,false);

                if (Target.GetComponent<AIContorller>() != null)
                {
                    Target.GetComponent<AIContorller>().enabled = false;
                }
                if (Target.GetComponent<PlayerController>() != null)
                {
                    Target.GetComponent<PlayerController>().enabled = false;
                }
            }

            CurrentTime += Time.deltaTime;
            Vector3 oldPos = transform.position;
			transform.position = Vector3.Lerp(mid, StartPosition, CurrentTime / BackUseTime);
            float newScaleZ = Vector3.Distance(transform.position, StartPosition) * 2;//根据x系数1和往返距离来扩大资源z方向长度
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, newScaleZ);

            // The drag ends early once the head is within 0.5 units of the target horizontally.
            if (Mathf.Abs(transform.position.x - Target.transform.position.x) <= 0.5f)
            {
				charCtr.CancelForceMove(true, true);
            }
            
            if (transform.position == StartPosition)
            {
                CurrentTime = 0.0f;
                State = SlingState.Unknown;

                if (IsFriendly)
                {
                    CharInstanceModel ownerData = SkillCaster.GetComponent<CharInstanceModel>();

                    if (ownerData != null)
                    {
                        charCtr.CharDead(SkillCaster,Vector3.zero, 0, false);

                        int currentRecoverHP = 0;
                        // Values in (0, 1] are a share of LifeLimit, and anything else is a flat
                        // amount. With LifeLimit 1000, 0.1 heals 100 and 50 heals 50, capped at
                        // LifeLimit.
                        if (RecoverPercent > 0 && RecoverPercent <= 1.0f)//按比例回血
                        {
                            currentRecoverHP = (int)(ownerData.RoleStatus.FightAttribute.LifeLimit * RecoverPercent);
                        }
                        else//按值回血
                        {
                            currentRecoverHP = (int)RecoverPercent;
                        }

                        ownerData.RoleStatus.CurHP += currentRecoverHP;
                        ownerData.RoleStatus.CurHP = Mathf.Min(ownerData.RoleStatus.CurHP, ownerData.RoleStatus.FightAttribute.LifeLimit);

						SkillEventsAct.HpFace(3, SkillCaster.transform.position, currentRecoverHP, false, ownerData.gameObject);
                    }
                }

				// Runs for hostile and friendly slings alike, re-enabling the target's controllers
				// before removal.
				RestoreTarget(charCtr);

                Utility.Destroy(gameObject);
            }
        }

    }
}
