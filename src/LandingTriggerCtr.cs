/*
 * Decides whether a character is standing on ground by watching trigger contacts below it, and
 * keeps the parent CharCtr's landing flag, ground object, platform and ground type in step.
 * TriggerUpdate runs on enter and on stay: it maps the collider's tag to a GroundType, filters out
 * contacts that must not count, and on a valid one marks the character landed and resets its jump
 * and air-sprint counters. Update clears the landed state once contacts stop refreshing a short
 * timer.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LandingTriggerCtr : MonoBehaviour
{
	public bool m_State;

	/// <summary>
	/// Despite the name this is a countdown in seconds: each landing contact sets it to three frame
	/// times and Update subtracts one. At 0.016 s per frame it starts at 0.048 and reaches 0 after
	/// about three frames without contact.
	/// </summary>
	public float m_LastStateTrueFrame;

	private CharCtr CharCtr;

	/// <summary>
	/// Holds the last m_State seen by Update, so Update reacts only on the frame m_State changes.
	/// </summary>
	private bool PreState;

	private List<GameObject> TouchCharList = new List<GameObject>();

	private Collider CurrentCollider;

	private void Start()
	{
		if (GetComponent<MeshRenderer>() != null)
		{
			GetComponent<MeshRenderer>().enabled = false;
		}
	}

	private void Update()
	{
		if (LGame.IsStop)
		{
			return;
		}
		if (!CharCtr)
		{
			// CharCtr is resolved only here; TriggerUpdate returns while it is still null, so
			// contacts before the first Update are ignored.
			CharCtr = gameObject.transform.parent.gameObject.GetComponent<CharCtr>();
		}
		if (!CharCtr)
		{
			return;
		}
		if (m_State != PreState)
		{
			PreState = m_State;
			if (m_State && CharCtr.gameObject == LPlayerStatus.GetCurrentPlayer() && CurrentCollider is BoxCollider)
			{
				// The box top is the transform's y position plus half its lossy y scale: a box at
				// y 2 with scale 1 gives 2.5. A player at 2.42 is within 0.2, so it is stopped and
				// placed at y 2.5 with z 0; rotated boxes are skipped.
				float boxTopY = CurrentCollider.transform.position.y + CurrentCollider.transform.lossyScale.y * 0.5f;
				if (Mathf.Abs(CharCtr.transform.position.y - boxTopY) < 0.2f && CurrentCollider.transform.eulerAngles == Vector3.zero)
				{
					CharCtr.GetComponent<Rigidbody>().velocity = Vector3.zero;
					CharCtr.transform.position = new Vector3(CharCtr.transform.position.x, boxTopY, 0f);
				}
			}
		}
		m_LastStateTrueFrame -= Time.deltaTime;
		m_LastStateTrueFrame = Mathf.Max(0f, m_LastStateTrueFrame);
		if (m_State && m_LastStateTrueFrame == 0f)
		{
			TriggerExit();
		}
		if (!m_State)
		{
			if (CharCtr.gameObject == LPlayerStatus.GetCurrentPlayer())
			{
				CharCtr.SetTouchPlatform(null);
			}
			TriggerExit();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		TriggerUpdate(other);
	}

	private void OnTriggerStay(Collider collider)
	{
		TriggerUpdate(collider);
	}

	private void TriggerExit()
	{
		// For a role with a nonzero ActivityRange, or one whose main body cannot be hit, the
		// landed flags are left as they are.
		if (!(CharCtr != null) || CharCtr.roleEntity == null || CharCtr.roleEntity.ActivityRange != 0 || !CharCtr.roleEntity.MainBodyCanBeHit)
		{
			return;
		}
		CharCtr.GetCharStateParams().m_LandingTriggerState = false;
		m_State = false;
		CharCtr.TouchGroundObj = null;
	}

	private void TriggerUpdate(Collider collider)
	{
		if (LGame.IsStop || CharCtr == null || CharCtr.roleEntity == null || CharCtr.roleEntity.ActivityRange != 0)
		{
			return;
		}
		// IgnoreObjectsCollider is a '#'-separated list of collider names, such as "A#B", that
		// never count as ground.
		if (CharCtr.roleEntity != null && !string.IsNullOrEmpty(CharCtr.roleEntity.IgnoreObjectsCollider) && CharCtr.roleEntity.IgnoreObjectsCollider.Split('#').Contains(collider.name))
		{
			return;
		}
		// This is read before any change, so the end of the method can detect the step from not
		// landed to landed.
		bool landingTriggerState = CharCtr.GetCharStateParams().m_LandingTriggerState;
		// The ground type is updated even when the checks below then refuse the landing; an
		// unrecognised tag falls back to Default.
		if (collider.gameObject.layer == 0 || collider.gameObject.layer == 13 || collider.gameObject.layer == 24)
		{
			if (collider.gameObject.CompareTag("DefaultGround"))
			{
				CharCtr.CurrentGroundType = GroundType.Default;
			}
			else if (collider.gameObject.CompareTag("GrainsOfSandGround"))
			{
				CharCtr.CurrentGroundType = GroundType.GrainsOfSand;
			}
			else if (collider.gameObject.CompareTag("RockGround"))
			{
				CharCtr.CurrentGroundType = GroundType.Rock;
			}
			else if (collider.gameObject.CompareTag("WoodGround"))
			{
				CharCtr.CurrentGroundType = GroundType.Wood;
			}
			else if (collider.gameObject.CompareTag("MetalGround"))
			{
				CharCtr.CurrentGroundType = GroundType.Metal;
			}
			else if (collider.gameObject.CompareTag("ShallowWaterGround"))
			{
				CharCtr.CurrentGroundType = GroundType.ShallowWater;
			}
			else if (collider.gameObject.CompareTag("GrassGround"))
			{
				CharCtr.CurrentGroundType = GroundType.Grass;
			}
			else
			{
				CharCtr.CurrentGroundType = GroundType.Default;
			}
		}
		if (CharCtr.GetCharStateParams().m_IsHoldingEdge || CharCtr.GetCharStateParams().m_LastIgloreLandingTime > 0f || CharCtr.ani.GetCurrentAnimatorStateInfo(0).IsName("ClimbEnd"))
		{
			return;
		}
		if (collider.gameObject.layer == 0 || collider.gameObject.layer == 13 || collider.gameObject.layer == 24)
		{
			bool countsAsLanding = true;
			if (collider.gameObject.layer == 24)
			{
				Transform parent = collider.transform.parent;
				string colliderName = collider.name;
				// A layer-24 collider with an _Obs suffix is matched to the sibling named without
				// it, so Arm_Obs looks up Arm. A part flagged IsNotTriggerLanding, or a collider
				// carrying PlayerStopCtr, does not count as ground.
				Transform partTransform = Utility.FindChild(parent, colliderName.Replace("_Obs", ""));
				if (partTransform != null && partTransform.GetComponent<CharPartCtr>() != null && partTransform.GetComponent<CharPartCtr>().CharPartEntity.IsNotTriggerLanding)
				{
					countsAsLanding = false;
					CharCtr.GetCharStateParams().m_LandingCharPart = true;
				}
				else if (collider.GetComponent<PlayerStopCtr>() != null)
				{
					countsAsLanding = false;
				}
			}
			if (CharCtr.TouchWallObj == collider.gameObject)
			{
				countsAsLanding = false;
			}
			if (countsAsLanding)
			{
				CharCtr.GetCharStateParams().m_LandingCharPart = false;
				// Each live character in TouchCharList is passed to Utility.PhysicsIgnoreCollosion
				// with false only when neither side lists the other in IgnoreCharColliderList and
				// both objects and colliders are active and enabled. The list is emptied
				// afterwards.
				foreach (GameObject touchChar in TouchCharList)
				{
					if (!touchChar)
					{
						continue;
					}
					CharCtr touchCharCtr = touchChar.GetComponent<CharCtr>();
					if (CharCtr != null && touchCharCtr != null && !touchCharCtr.IgnoreCharColliderList.ContainsKey(CharCtr.m_CharGUID) && !CharCtr.IgnoreCharColliderList.ContainsKey(touchCharCtr.m_CharGUID) && touchChar.gameObject.GetComponent<Collider>() != null && CharCtr.charCollider != null && touchChar.gameObject.activeSelf && CharCtr.gameObject.activeSelf && CharCtr.charCollider.enabled && touchChar.gameObject.GetComponent<Collider>().enabled)
					{
						Utility.PhysicsIgnoreCollosion(CharCtr.gameObject, touchChar.gameObject, false);
					}
				}
				TouchCharList.Clear();
				CharCtr.GetCharStateParams().m_LandingTriggerState = true;
				if (collider.gameObject.layer == 0 && !CharCtr.GetCharStateParams().m_IsDisable && CharCtr.GetCharStateParams().m_BoundFloatLastTime > 0f)
				{
					CharCtr.GetCharStateParams().m_BoundFloatLastTime = 0f;
				}
				m_State = true;
				CharCtr.skillCtr.AirCanSprintTimes = 1;
				CharCtr.TouchGroundObj = collider.gameObject;
				CurrentCollider = collider;
				CharCtr.GetCharStateParams().SetJumping(false);
				CharCtr.GetCharStateParams().m_JumpTimes = 0;
				m_LastStateTrueFrame = Time.deltaTime * 3f;
				CharCtr.SetTouchPlatform(collider.gameObject);
			}
		}
		// This runs only on the contact that turns the landing flag on; a static character that is
		// not mid-jump keeps its jump state.
		if (!landingTriggerState && CharCtr.GetCharStateParams().m_LandingTriggerState && (collider.gameObject.layer == 0 || collider.gameObject.layer == 13 || collider.gameObject.layer == 24))
		{
			if (CharCtr.IsStatic && !CharCtr.GetCharStateParams().m_InJumpping)
			{
				return;
			}
			CharCtr.SetJumpState(false, 0);
			CharCtr.GetCharStateParams().m_IsEnterTimeStop = false;
		}
	}
}
