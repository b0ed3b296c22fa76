/*
 * Tracks whether a climb trigger under a CharCtr touches a climbable collider, and reports that
 * flag to the parent CharCtr every frame. OnTriggerStay sets the flag, CurrentLadder and
 * CurrentLadderType for layer-11 colliders. For the object named ClimbTrigger1 it can also start
 * an edge hold on layer-19 colliders. Update reports the flag under an index read from the
 * object's name, and clears it through TriggerExit once contact stops being refreshed. CanClimb
 * gates both paths by skill, animation and facing.
 */
using UnityEngine;

public class ClimbTriggerCtr : MonoBehaviour
{
	private bool m_ClimbTriggerState;

	private int m_LastClimbTriggerFrame;

	private void Start()
	{
		if (GetComponent<MeshRenderer>() != null)
		{
			GetComponent<MeshRenderer>().enabled = false;
		}
	}

	private void Update()
	{
		if (Assets.Scripts.Model.Logic.LGame.IsStop)
		{
			return;
		}
		// The last character of the object name, minus one, is the slot index: "ClimbTrigger1"
		// gives 0 and "ClimbTrigger2" gives 1.
		int triggerIndex = Assets.Scripts.Utility.ToInt(base.gameObject.name.Substring(base.gameObject.name.Length - 1)) - 1;
		CharCtr charCtr = gameObject.transform.parent.gameObject.GetComponent<CharCtr>();
		if (charCtr == null)
		{
			return;
		}
		if (charCtr.roleEntity != null && charCtr.roleEntity.ActivityRange != 0)
		{
			return;
		}
		// OnTriggerStay refreshes m_LastClimbTriggerFrame while contact lasts, so a flag that goes
		// more than 10 frames without a refresh is cleared here even if no OnTriggerExit arrives.
		if (m_ClimbTriggerState && Time.frameCount - m_LastClimbTriggerFrame > 10)
		{
			TriggerExit();
		}
		charCtr.SetClimbTriggerState(triggerIndex, m_ClimbTriggerState);
	}

	private void OnTriggerEnter(Collider collider)
	{
		_ = Assets.Scripts.Model.Logic.LGame.IsStop;
	}

	private void OnTriggerStay(Collider collider)
	{
		if (Assets.Scripts.Model.Logic.LGame.IsStop)
		{
			return;
		}
		GameObject parentObject = this.gameObject.transform.parent.gameObject;
		CharCtr charCtr = parentObject.GetComponent<CharCtr>();
		if (charCtr == null || charCtr.gameObject.tag.CompareTo("NPC") == 0)
		{
			return;
		}
		if (charCtr.roleEntity.ActivityRange != 0)
		{
			return;
		}
		if (charCtr.GetCharStateParams().m_IgnoreHoldingEdgeTime > 0f)
		{
			return;
		}
		// Layer-11 colliders are treated as ladders; a refused climb clears the flag at once
		// instead of waiting for the 10-frame timeout.
		if (collider.gameObject.layer == 11)
		{
			if (!charCtr.IsInterrupt() && CanClimb(charCtr, collider))
			{
				charCtr.CurrentLadder = collider.gameObject;
				m_ClimbTriggerState = true;
				m_LastClimbTriggerFrame = Time.frameCount;
				// A ladder tag not listed below leaves CurrentLadderType at its previous value.
				if (collider.gameObject.tag.CompareTo("RockLadder") == 0)
				{
					charCtr.CurrentLadderType = Assets.Scripts.Model.LadderType.Rock;
				}
				else if (collider.gameObject.tag.CompareTo("GrassLadder") == 0)
				{
					charCtr.CurrentLadderType = Assets.Scripts.Model.LadderType.Grass;
				}
				else if (collider.gameObject.tag.CompareTo("MetalLadder") == 0)
				{
					charCtr.CurrentLadderType = Assets.Scripts.Model.LadderType.Metal;
				}
				else if (collider.gameObject.tag.CompareTo("WoodLadder") == 0)
				{
					charCtr.CurrentLadderType = Assets.Scripts.Model.LadderType.Wood;
				}
			}
			else
			{
				m_ClimbTriggerState = false;
			}
		}
		// The edge-hold check runs only for layer-19 colliders and only on the trigger named
		// ClimbTrigger1.
		if (collider.gameObject.layer != 19 || this.gameObject.name.CompareTo("ClimbTrigger1") != 0)
		{
			return;
		}
		// The ray points up for 0.5 units from a spot 0.5 units along x, on the side chosen by
		// facing; any hit against mask 8193 blocks the hold.
		Ray ray = default(Ray);
		ray.direction = Vector3.up;
		if (charCtr.GetCharStateParams().IsCharForword)
		{
			ray.origin = this.gameObject.transform.position - new Vector3(0.5f, 0f, 0f);
		}
		else
		{
			ray.origin = this.gameObject.transform.position + new Vector3(0.5f, 0f, 0f);
		}
		if (!Physics.Raycast(ray, 0.5f, 8193) && !charCtr.GetCharStateParams().m_IsHoldingEdge && CanClimb(charCtr, collider))
		{
			if (charCtr.GetCharStateParams().m_FloatPara == 0)
			{
				charCtr.PlayAnimator("StandBy", 0, 0f);
			}
			charCtr.GetCharStateParams().m_IsHoldingEdge = true;
			charCtr.PlayAnimator("HoldEdge", 0, 0f);
			charCtr.GetCharStateParams().m_ClimbTrigger1TouchObj = collider.gameObject;
			// Landing detection is switched off while the edge is held; LandingTriggerCtr also
			// skips landing while m_IsHoldingEdge is set.
			charCtr.GetComponentInChildren<LandingTriggerCtr>().enabled = false;
			charCtr.GetCharStateParams().m_ClimbEnd = 1;
			if (charCtr.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Climb"))
			{
				charCtr.PlayAnimator("ClimbEnd", 0, 0f);
			}
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.layer == 11)
		{
			TriggerExit();
		}
	}

	private void TriggerExit()
	{
		CharCtr charCtr = gameObject.transform.parent.gameObject.GetComponent<CharCtr>();
		if (charCtr != null && charCtr.roleEntity != null && charCtr.roleEntity.ActivityRange != 0)
		{
			return;
		}
		m_ClimbTriggerState = false;
		if (charCtr != null)
		{
			charCtr.CurrentLadderType = Assets.Scripts.Model.LadderType.None;
			charCtr.CurrentLadder = null;
		}
	}

	public void SetClimbTriggerState(bool b)
	{
		m_ClimbTriggerState = b;
	}

	/// <summary>
	/// Names without a Climb_ or Hang_ side marker are climbable from either facing. Left names
	/// need IsCharForword true and Right names need it false, so Hang_Left_A with IsCharForword
	/// false returns false.
	/// </summary>
	private bool CanClimb(CharCtr ctr, Collider collider)
	{
		if (ctr.GetCharStateParams().m_InSkill)
		{
			return false;
		}
		if (ctr.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("FloatInterupt"))
		{
			return false;
		}
		GameObject colliderObject = collider.gameObject;
		if (!colliderObject.name.Contains("Climb_Left") && !colliderObject.name.Contains("Hang_Left") && !colliderObject.name.Contains("Climb_Right") && !colliderObject.name.Contains("Hang_Right"))
		{
			return true;
		}
		if (colliderObject.name.Contains("Climb_Left") || colliderObject.name.Contains("Hang_Left"))
		{
			if (ctr.GetCharStateParams().IsCharForword)
			{
				return true;
			}
		}
		if (colliderObject.name.Contains("Climb_Right") || colliderObject.name.Contains("Hang_Right"))
		{
			if (!ctr.GetCharStateParams().IsCharForword)
			{
				return true;
			}
		}
		return false;
	}
}
