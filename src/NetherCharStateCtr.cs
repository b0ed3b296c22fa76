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
		// Nothing stops this after expiry, so the death path runs again every frame while the
		// object stays active.
		m_LifeTime -= Time.deltaTime;
		if (!(m_LifeTime <= 0f))
		{
			return;
		}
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
		else
		{
			base.gameObject.GetComponent<CharCtr>().CharDead(base.gameObject, Vector3.zero, 0, false);
		}
	}
}
