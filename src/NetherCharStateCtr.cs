using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives a summoned character a lifetime in seconds, after which it fires its DeadTagger status or
/// dies.
/// </summary>
public class NetherCharStateCtr : MonoBehaviour
{
	public float m_LifeTime = 10000f;

	public float m_AttackPer = 1f;

	public float m_DamagePer = 1f;

	public bool IsPlayerAttack;

	private CharInstanceModel model;

	private void Start()
	{
		model = base.gameObject.GetComponent<CharInstanceModel>();
	}

	private void Update()
	{
		// On expiry the component disables itself, so the death path runs only once.
		m_LifeTime -= Time.deltaTime;
		if (!(m_LifeTime <= 0f))
		{
			return;
		}
		base.enabled = false;
		if (model == null)
		{
			model = base.gameObject.GetComponent<CharInstanceModel>();
		}
		if (model.IsHaveCurrentStatus(StatusFuncType.DeadTagger))
		{
			List<object> list = new List<object>();
			list.Add(-2147483647);
			Status.TriggerStatus(StatusFuncType.DeadTagger, base.gameObject, base.gameObject, list);
		}
		// As on a fatal hit: unless the death status started a death skill, the summon dies now.
		if (!base.gameObject.GetComponent<CharCtr>().GetCharStateParams().m_IsInDeadSkill)
		{
			base.gameObject.GetComponent<CharCtr>().CharDead(base.gameObject, Vector3.zero, 0, false);
		}
	}
}
