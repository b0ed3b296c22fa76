using UnityEngine;

/// <summary>
/// Trigger child of a character that reports ladder contact to the parent CharCtr and, for the
/// object named "ClimbTrigger1", starts an edge hold.
/// </summary>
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
		// The trigger index comes from the last character of the object name minus one, so
		// "ClimbTrigger1" reports as index 0; a name not ending in a digit gives an index that
		// depends on what Utility.ToInt returns.
		int num = Assets.Scripts.Utility.ToInt(base.gameObject.name.Substring(base.gameObject.name.Length - 1)) - 1;
		CharCtr component = gameObject.transform.parent.gameObject.GetComponent<CharCtr>();
		if (component == null)
		{
			return;
		}
		if (component.roleEntity != null && component.roleEntity.ActivityRange != 0)
		{
			return;
		}
		// Contact is only refreshed by OnTriggerStay, so after more than 10 frames without a stay
		// on a climbable ladder the state is cleared, even if OnTriggerExit never fired.
		if (m_ClimbTriggerState && Time.frameCount - m_LastClimbTriggerFrame > 10)
		{
			TriggerExit();
		}
		component.SetClimbTriggerState(num, m_ClimbTriggerState);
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
		GameObject gameObject = this.gameObject.transform.parent.gameObject;
		CharCtr component = gameObject.GetComponent<CharCtr>();
		if (component == null || component.gameObject.tag.CompareTo("NPC") == 0)
		{
			return;
		}
		if (component.roleEntity.ActivityRange != 0)
		{
			return;
		}
		if (component.GetCharStateParams().m_IgnoreHoldingEdgeTime > 0f)
		{
			return;
		}
		// Layer 11 is treated as ladders; the ladder tag picks the climbing surface type, and an
		// unknown tag leaves the previous type in place.
		if (collider.gameObject.layer == 11)
		{
			if (!component.IsInterrupt() && CanClimb(component, collider))
			{
				component.CurrentLadder = collider.gameObject;
				m_ClimbTriggerState = true;
				m_LastClimbTriggerFrame = Time.frameCount;
				if (collider.gameObject.tag.CompareTo("RockLadder") == 0)
				{
					component.CurrentLadderType = Assets.Scripts.Model.LadderType.Rock;
				}
				else if (collider.gameObject.tag.CompareTo("GrassLadder") == 0)
				{
					component.CurrentLadderType = Assets.Scripts.Model.LadderType.Grass;
				}
				else if (collider.gameObject.tag.CompareTo("MetalLadder") == 0)
				{
					component.CurrentLadderType = Assets.Scripts.Model.LadderType.Metal;
				}
				else if (collider.gameObject.tag.CompareTo("WoodLadder") == 0)
				{
					component.CurrentLadderType = Assets.Scripts.Model.LadderType.Wood;
				}
			}
			else
			{
				m_ClimbTriggerState = false;
			}
		}
		// Only the trigger named exactly "ClimbTrigger1" touching layer 19 can start an edge hold.
		if (collider.gameObject.layer != 19 || this.gameObject.name.CompareTo("ClimbTrigger1") != 0)
		{
			return;
		}
		Ray ray = default(Ray);
		ray.direction = Vector3.up;
		// The probe starts half a unit behind the facing direction and casts half a unit up; a hit
		// on mask 8193 (layers 0 and 13) means something is above the edge, so no hold starts.
		if (component.GetCharStateParams().IsCharForword)
		{
			ray.origin = this.gameObject.transform.position - new Vector3(0.5f, 0f, 0f);
		}
		else
		{
			ray.origin = this.gameObject.transform.position + new Vector3(0.5f, 0f, 0f);
		}
		if (!Physics.Raycast(ray, 0.5f, 8193) && !component.GetCharStateParams().m_IsHoldingEdge && CanClimb(component, collider))
		{
			if (component.GetCharStateParams().m_FloatPara == 0)
			{
				component.PlayAnimator("StandBy", 0, 0f);
			}
			component.GetCharStateParams().m_IsHoldingEdge = true;
			component.PlayAnimator("HoldEdge", 0, 0f);
			component.GetCharStateParams().m_ClimbTrigger1TouchObj = collider.gameObject;
			// Landing detection is switched off while hanging so the character is not treated as
			// grounded on the edge.
			component.GetComponentInChildren<LandingTriggerCtr>().enabled = false;
			component.GetCharStateParams().m_ClimbEnd = 1;
			if (component.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Climb"))
			{
				component.PlayAnimator("ClimbEnd", 0, 0f);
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

	/// <summary>
	/// Characters with a nonzero ActivityRange keep their ladder state untouched.
	/// </summary>
	private void TriggerExit()
	{
		CharCtr component = gameObject.transform.parent.gameObject.GetComponent<CharCtr>();
		if (component != null && component.roleEntity != null && component.roleEntity.ActivityRange != 0)
		{
			return;
		}
		m_ClimbTriggerState = false;
		if (component != null)
		{
			component.CurrentLadderType = Assets.Scripts.Model.LadderType.None;
			component.CurrentLadder = null;
		}
	}

	public void SetClimbTriggerState(bool b)
	{
		m_ClimbTriggerState = b;
	}

	/// <summary>
	/// Objects whose names hold no Climb/Hang side marker can be climbed from either side; a Left
	/// marker needs the character facing forward, a Right marker needs it facing back.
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
		GameObject gameObject = collider.gameObject;
		if (!gameObject.name.Contains("Climb_Left") && !gameObject.name.Contains("Hang_Left") && !gameObject.name.Contains("Climb_Right") && !gameObject.name.Contains("Hang_Right"))
		{
			return true;
		}
		if (gameObject.name.Contains("Climb_Left") || gameObject.name.Contains("Hang_Left"))
		{
			if (ctr.GetCharStateParams().IsCharForword)
			{
				return true;
			}
		}
		if (gameObject.name.Contains("Climb_Right") || gameObject.name.Contains("Hang_Right"))
		{
			if (!ctr.GetCharStateParams().IsCharForword)
			{
				return true;
			}
		}
		return false;
	}
}
