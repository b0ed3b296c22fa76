/*
 * Applies one skill hit from a launcher to a receiver. The receiver may be a character or one of
 * its body parts. The code first drops hits that cannot land, then gets a base value from
 * LFight.Damage. That value, hpChange, is negative for harm and is passed through a fixed chain of
 * Status modifiers, each working on the result of the one before. Defensive statuses can cancel
 * the hit before any HP is written. After HP is applied, the code handles death, sound, hit
 * effects, damage numbers, combo display and player task progress. shownDamage is kept apart from
 * hpChange because the displayed value and the applied value can differ.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class SkillEventsAct
{
	/// <summary>
	/// launcher deals the hit; receiverChar may be a CharPartCtr part. Every guard returns with no
	/// effect at all, so a blocked hit plays no sound, effect or number.
	/// </summary>
	public static void HPChange(GameObject launcher, GameObject receiverChar, bool isLast, int change, float changeScale, int skillID, float volumeRatio = 1f, string hittype = "Blade", string hitvalue = "Default#Default", GameObject Area = null, List<GameObject> receives = null, float loseHpDamageAddPer = 0f, float comboAttackAdd = 0f, int comboCount = 0, float comboAttackPerMax = 0f, bool isClearCombaCount = false, bool isCanNotDead = false, float lowestLifePer = 0f, bool IsTriggerCombo = true, int otherWeaponId = 0, bool isHeavyBlow = false, AreaDetectionCtr isAreaDetection = null, bool replaceDefaultEffect = true, bool ignoreDamageHP = false, float greenHurtRadiationpercent = 0f, int greenHurtChangeNum = 0, float shadowDanceHitTimeSp = 0f, bool shadowDanceHitTimeSpOnce = false, bool bulletForTest = false, float test9th = 0f, bool cameraShakeFlag = true, bool isDataBaseLogic = true)
	{
		// An invincible receiver is skipped unless InvalidInvincible also holds. A receiver in the
		// neutral camp is never hit.
		if (receiverChar.GetComponent<CharInstanceModel>() != null)
		{
			if (receiverChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.Invincible) && !receiverChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible))
			{
				return;
			}
			if (receiverChar.GetComponent<CharInstanceModel>().RoleStatus.SideNum == CampType.NonStandPoint)
			{
				return;
			}
		}
		// A body part whose owner is neutral is skipped too. A part with a null CharObj passes
		// this check.
		if (receiverChar.GetComponent<CharPartCtr>() != null)
		{
			GameObject charObj = receiverChar.GetComponent<CharPartCtr>().CharObj;
			if (charObj != null && charObj.GetComponent<CharInstanceModel>().RoleStatus.SideNum == CampType.NonStandPoint)
			{
				return;
			}
		}
		// hitTarget keeps the object actually struck, for sound, effects and numbers. receiverChar
		// becomes the owning character for all stat logic, and its Animator, CharCtr and
		// CharInstanceModel are read below without null checks.
		CharPartCtr charPartCtr = null;
		GameObject hitTarget = receiverChar;
		if (receiverChar.GetComponent<CharPartCtr>() != null)
		{
			charPartCtr = receiverChar.GetComponent<CharPartCtr>();
			receiverChar = charPartCtr.CharObj;
		}
		bool isHazy = false;
		// A character in the Coma animation state is skipped unless it is in sleep status, so
		// sleeping targets can still be hit.
		if ((receiverChar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Coma") && !receiverChar.GetComponent<CharCtr>().GetCharStateParams().m_bSleepStatus))
		{
			return;
		}
		CharInstanceModel receiverModel = receiverChar.GetComponent<CharInstanceModel>();
		CharInstanceModel launcherModel = launcher.GetComponent<CharInstanceModel>();
		if (receiverModel.IsHaveCurrentStatus(StatusFuncType.InvalidHpChange))
		{
			return;
		}
		// A launcher with "_Goust" in its name and a ReplisomeObj changes the hit. Type 4 becomes
		// a Special hit with zero base change and scale 1. Type 2 uses the replisome's own attack
		// type when one is set.
		if (launcher.name.Contains("_Goust") && launcher.GetComponent<ReplisomeObj>() != null)
		{
			int replisomeType = launcher.GetComponent<ReplisomeObj>().ReplisomeType;
			if (replisomeType == 4)
			{
				hittype = AttackType.Special.ToString();
				change = 0;
				changeScale = 1f;
			}
			else if (replisomeType == 2 && !string.IsNullOrEmpty(launcher.GetComponent<ReplisomeObj>().ChangeAttackType))
			{
				hittype = launcher.GetComponent<ReplisomeObj>().ChangeAttackType;
			}
		}
		// This override runs after the replisome rule, so a ChangeAttackType status wins when both
		// apply.
		if (launcherModel.IsHaveCurrentStatus(StatusFuncType.ChangeAttackType))
		{
			string changedAttackType = (string)Status.TriggerStatusByReturnValue(StatusFuncType.ChangeAttackType, launcher, null, null);
			if (!string.IsNullOrEmpty(changedAttackType))
			{
				hittype = changedAttackType;
			}
		}
		// GetSkillDamage may rewrite change and changeScale by reference before the scaling below.
		Status.GetSkillDamage(launcher, skillID, ref change, ref changeScale);
		// The combo bonus applies only to launchers without a ReplisomeObj. It is comboAttackAdd
		// times the receiver's combo count, capped by comboAttackPerMax when that is positive.
		// With add 0.05, count 8 and max 0.3, the bonus of 0.4 is capped to 0.3, so a scale of 1.0
		// becomes 1.3.
		float comboAdd = 0f;
		if (launcher.GetComponent<ReplisomeObj>() == null)
		{
			comboAdd = comboAttackAdd * (float)Status.GetCharComboCount(receiverChar);
			if (comboAttackPerMax > 0f && comboAdd > comboAttackPerMax)
			{
				comboAdd = comboAttackPerMax;
			}
			if (comboAdd > 0f)
			{
				changeScale += comboAdd;
			}
		}
		if (launcher.GetComponent<NetherCharStateCtr>() != null)
		{
			changeScale *= launcher.GetComponent<NetherCharStateCtr>().m_AttackPer;
		}
		// hittype must name an AttackType member, or Enum.Parse throws. Damage is negated
		// here so that hpChange is negative for harm.
		int hpChange = -LFight.Damage(launcher, receiverChar.gameObject, launcherModel.RoleStatus, receiverModel.RoleStatus, change, changeScale, (AttackType)Enum.Parse(typeof(AttackType), hittype), out isHazy, skillID, otherWeaponId);
		// The part's own life takes the full hpChange first. The owner's value is then scaled by
		// CurrentScale, so -200 at scale 0.5 becomes -100; the int cast truncates toward zero.
		if (charPartCtr != null)
		{
			charPartCtr.ChangeLife(hpChange);
			hpChange = (int)((float)hpChange * charPartCtr.CurrentScale);
		}
		// hitvalue is "sound#effect". Both indexes 0 and 1 are read later, so a value without '#'
		// fails at specifyParts[1].
		string[] specifyParts = hitvalue.Split(new char[]
		{
			'#'
		});
		CharCtr receiverCtr = receiverChar.GetComponent<CharCtr>();
		ESkills skill = LBase.Get<ESkills>(skillID);
		// An AI receiver adds the launcher to its hostility list even when the hit is blocked
		// further down.
		if (receiverChar.GetComponent<AIContorller>() != null)
		{
			receiverChar.GetComponent<AIContorller>().imNPC.AddToFightHostilityList(launcher);
		}
		// Only one receiver-side factor applies: GetDamagePer for a "_Goust" replisome, otherwise
		// m_DamagePer for a nether character.
		if (receiverChar.name.Contains("_Goust") && receiverChar.GetComponent<ReplisomeObj>() != null)
		{
			hpChange = (int)((float)hpChange * receiverChar.GetComponent<ReplisomeObj>().GetDamagePer());
		}
		else if (receiverChar.GetComponent<NetherCharStateCtr>() != null)
		{
			hpChange = (int)((float)hpChange * receiverChar.GetComponent<NetherCharStateCtr>().m_DamagePer);
		}
		// ignoreDefend lets the launcher bypass the defend skill, the rebound knife and the
		// injured-count defence trigger.
		bool ignoreDefend = launcherModel.IsHaveCurrentStatus(StatusFuncType.InvalidAnyDefSkillAndRebKnife);
		// The defend skill works only if the receiver is neither paralysed nor asleep. A launcher
		// that pierces it clears the status without a defence. If DefendSkill returns true, the
		// status is used up and the hit deals nothing.
		if (receiverModel.IsHaveCurrentStatus(StatusFuncType.DefendSkill) && !receiverModel.IsHaveCurrentStatus(StatusFuncType.Paralysis) && !receiverModel.IsHaveCurrentStatus(StatusFuncType.Sleep))
		{
			if (!launcherModel.IsHaveCurrentStatus(StatusFuncType.InvalidDefendSkill) && !ignoreDefend)
			{
				if (Status.DefendSkill(receiverChar, launcher, string.Concat(skill.AttackDistance)))
				{
					Status.ClearCurrentStatusFuncEventList(StatusFuncType.DefendSkill, receiverChar);
					return;
				}
			}
			else
			{
				Status.ClearCurrentStatusFuncEventList(StatusFuncType.DefendSkill, receiverChar);
			}
		}
		// When DefendQE triggers, the whole hit is cancelled.
		if (receiverModel.IsHaveCurrentStatus(StatusFuncType.DefendQE) && !receiverModel.IsHaveCurrentStatus(StatusFuncType.Paralysis) && !receiverModel.IsHaveCurrentStatus(StatusFuncType.Sleep) && Status.TriggerDefendQE(receiverModel.gameObject, launcher))
		{
			return;
		}
		// When the rebound knife triggers, a far attacker's skill is ended. An obstacle effect
		// plays on the struck part, or with null for a whole character, and no damage is applied.
		if (receiverModel.IsHaveCurrentStatus(StatusFuncType.ReboundKnife) && !launcherModel.IsHaveCurrentStatus(StatusFuncType.InvalidReboundKnife) && !ignoreDefend && Status.TriggerReboundKnife(receiverChar, launcher, string.Concat(skill.AttackDistance)))
		{
			if (skill.AttackDistance == AttackDistanceType.Far)
			{
				launcher.GetComponent<CharCtr>().GetCharStateParams().m_EndSkillStatus = true;
			}
			TriggerObstacleEffectCtr obstacleEffect = receiverModel.GetComponentInChildren<TriggerObstacleEffectCtr>();
			if (obstacleEffect != null)
			{
				if (charPartCtr != null)
				{
					obstacleEffect.PlayObstacleEffect(charPartCtr.gameObject);
				}
				else
				{
					obstacleEffect.PlayObstacleEffect(null);
				}
			}
			return;
		}
		// From here on the hit lands. Each Status call takes and returns hpChange, so the order of
		// these calls decides how percentage changes stack.
		hpChange = Status.TriggerDamageAdd(launcher, receiverChar, hpChange, skillID);
		hpChange = Status.BattleDamageAdd(launcher, receiverChar, hpChange, skillID);
		hpChange = Status.SpeciesCategoryDamageAdd(launcher, receiverChar, hpChange, skillID);
		Status.RevengeMarker(launcher, receiverChar);
		// ThrillerInstinct and RigidVirus each add a fixed status ID to the receiver on every
		// landed hit.
		if (Status.IsFuncTypeCanExecute(launcher, StatusFuncType.ThrillerInstinct))
		{
			Status.AddStatusToChar(launcher, receiverCtr.gameObject, 30, 0, 0, null, 0);
		}
		if (Status.IsFuncTypeCanExecute(launcher, StatusFuncType.RigidVirus))
		{
			Status.AddStatusToChar(launcher, receiverCtr.gameObject, 173, 0, 0, null, 0);
		}
		Status.BeAttackedAddBuff(launcher, receiverChar, skillID);
		// This raises the size of the hit in proportion: -100 with 0.2 adds -20, giving -120.
		if (loseHpDamageAddPer > 0f)
		{
			hpChange += (int)((float)hpChange * loseHpDamageAddPer);
		}
		hpChange = Status.TriggerHPTransformDamage(launcher, hpChange);
		hpChange = Status.TriggerTargetLowerHPIncreaseDamage(launcher, receiverChar.gameObject, hpChange);
		// The shield returns whatever part of hpChange it leaves through.
		if (receiverModel.IsHaveCurrentStatus(StatusFuncType.Shield))
		{
			hpChange = Status.TriggerCurrentStatusFunc(StatusFuncType.Shield, launcher, receiverChar, hpChange);
		}
		// Rebound uses the value after the shield and before the MaxDamage cap.
		if (!receiverModel.IsHaveCurrentStatus(StatusFuncType.InvalidRebound) && receiverModel.IsHaveCurrentStatus(StatusFuncType.Rebound))
		{
			Status.TriggerRebound(launcher, receiverChar, string.Concat(skill.AttackDistance), hpChange);
		}
		// GetMaxDamage returns a positive size, hence the negation. The whole computed value is
		// replaced, not just limited.
		if (receiverModel.IsHaveCurrentStatus(StatusFuncType.MaxDamage))
		{
			hpChange = -Status.GetMaxDamage(receiverModel.gameObject, launcher);
		}
		if (launcherModel.IsHaveCurrentStatus(StatusFuncType.StealMP))
		{
			Status.TriggerStealEffect(StatusFuncType.StealMP, launcher, receiverChar, hpChange);
		}
		// HP steal takes at most the receiver's remaining HP. With CurHP 30 and hpChange -50,
		// stealDamage is -30.
		if (launcherModel.IsHaveCurrentStatus(StatusFuncType.StealHP))
		{
			int stealDamage = hpChange;
			if (receiverModel.RoleStatus.CurHP < Mathf.Abs(hpChange))
			{
				stealDamage = -receiverModel.RoleStatus.CurHP;
			}
			Status.TriggerStealEffect(StatusFuncType.StealHP, launcher, receiverChar, stealDamage);
		}
		// A receiver without CharCtr stops here with a log, but the statuses and steals triggered
		// above stay applied.
		if (receiverCtr == null)
		{
			Debug.Log("HP Change Faild!");
			return;
		}
		// A hidden launcher scales damage by the percentage from GetHideEffectPerent. A hidden
		// receiver loses hide when hit.
		if (launcherModel.IsHaveCurrentStatus(StatusFuncType.Hide))
		{
			hpChange = (int)((float)hpChange * Status.GetHideEffectPerent(launcher, receiverChar, skillID, hittype, hpChange));
		}
		hpChange = Status.TriggerDamageDrate(launcher, receiverChar, hpChange, skillID);
		if (receiverModel.IsHaveCurrentStatus(StatusFuncType.Hide))
		{
			Status.ClearHideStatus(receiverChar, launcher, hittype, hpChange);
		}
		// These per-distance injured counters feed TriggerSpecialInjuredCount and
		// TriggerInjuredCountToDefend. The second is skipped when the launcher ignores defence.
		if (skill != null)
		{
			switch (skill.AttackDistance)
			{
			case AttackDistanceType.Normal:
				receiverCtr.GetCharStateParams().m_NormalDisInjuredCount++;
				break;
			case AttackDistanceType.Far:
				receiverCtr.GetCharStateParams().m_FarDisInjuredCount++;
				break;
			case AttackDistanceType.Near:
				receiverCtr.GetCharStateParams().m_NearDisInjuredCount++;
				break;
			case AttackDistanceType.Special:
				receiverCtr.GetCharStateParams().m_SpecialDisInjuredCount++;
				break;
			}
		}
		Status.TriggerSpecialInjuredCount(receiverCtr.gameObject);
		if (!ignoreDefend && skill != null)
		{
			Status.TriggerInjuredCountToDefend(receiverCtr.gameObject, skill.AttackDistance);
		}
		// LoseLifeDefend and LoseLifeValueDefend can shrink hpChange by reference, but not while
		// the receiver is in its dead skill.
		if (!receiverCtr.GetCharStateParams().m_IsInDeadSkill)
		{
			if (receiverModel.IsHaveCurrentStatus(StatusFuncType.LoseLifeDefend) && skill != null)
			{
				Status.TriggerLoseLifeDefend(receiverModel.gameObject, ref hpChange, skill.AttackDistance.ToString());
			}
			if (receiverModel.IsHaveCurrentStatus(StatusFuncType.LoseLifeValueDefend) && skill != null)
			{
				Status.TriggerLoseLifeValueDefend(receiverModel.gameObject, ref hpChange, skill.AttackDistance.ToString());
			}
		}
		// This snapshot is taken before the death triggers, so a move into the dead skill during
		// this hit can be detected below.
		bool isInDeadSkill = receiverCtr.GetCharStateParams().m_IsInDeadSkill;
		// GetWillHP predicts HP after the change. On a lethal hit that may kill a non-"_Goust"
		// receiver, DeadDamage fires first; then DeadOffset cancels the hit, or else DeadTagger
		// fires.
		if (receiverModel.RoleStatus.GetWillHP(hpChange) <= 0 && !isCanNotDead && !receiverChar.name.Contains("_Goust"))
		{
			if (receiverModel.IsHaveCurrentStatus(StatusFuncType.DeadDamage))
			{
				List<object> deadDamageParams = new List<object>();
				deadDamageParams.Add(hpChange);
				if (receiverModel.IsHaveCurrentStatus(StatusFuncType.DeadDamage))
				{
					Status.TriggerStatus(StatusFuncType.DeadDamage, receiverChar, receiverChar, deadDamageParams);
				}
			}
			if (receiverModel.IsHaveCurrentStatus(StatusFuncType.DeadOffset))
			{
				hpChange = 0;
			}
			else if (receiverModel.IsHaveCurrentStatus(StatusFuncType.DeadTagger))
			{
				List<object> deadTaggerParams = new List<object>();
				deadTaggerParams.Add(hpChange);
				if (receiverModel.IsHaveCurrentStatus(StatusFuncType.DeadTagger))
				{
					Status.TriggerStatus(StatusFuncType.DeadTagger, receiverChar, receiverChar, deadTaggerParams);
				}
			}
		}
		// A TeachMonsterObj receiver takes nothing from the main weapon (otherWeaponId 0); other
		// weapons still deal damage.
		if (otherWeaponId == 0 && receiverChar.GetComponent<TeachMonsterObj>())
		{
			hpChange = 0;
		}
		// HitTagger fires once, on the part if one was struck. ComboHitTrigger then fires
		// comboCount + 1 times on the owner, so comboCount 2 gives three triggers. It is skipped
		// when IsTriggerCombo is false or for the two listed skill IDs.
		if (launcherModel.IsHaveCurrentStatus(StatusFuncType.HitTagger) || launcherModel.IsHaveCurrentStatus(StatusFuncType.ComboHitTrigger))
		{
			int comboTimes = 1 + comboCount;
			List<object> hitParams = new List<object>();
			hitParams.Add(skillID);
			hitParams.Add(StatusFuncType.ComboCount.ToString());
			if (charPartCtr != null)
			{
				Status.TriggerStatus(StatusFuncType.HitTagger, launcher, charPartCtr.gameObject, hitParams);
			}
			else
			{
				Status.TriggerStatus(StatusFuncType.HitTagger, launcher, receiverChar, hitParams);
			}
			if (IsTriggerCombo && skillID != 16838 && skillID != 16857)
			{
				while (comboTimes > 0)
				{
					comboTimes--;
					Status.TriggerStatus(StatusFuncType.ComboHitTrigger, launcher, receiverChar, hitParams);
				}
			}
		}
		if (receiverModel.IsHaveCurrentStatus(StatusFuncType.GetHitTrigger))
		{
			Status.TriggerStatus(StatusFuncType.GetHitTrigger, launcher, receiverChar, null);
		}
		// MaxDamage is applied again here and overwrites whatever hpChange holds after the
		// triggers above.
		if (receiverModel.IsHaveCurrentStatus(StatusFuncType.MaxDamage))
		{
			hpChange = -Status.GetMaxDamage(receiverModel.gameObject, launcher);
		}
		// ContinueJump sets the launcher's flag only while it has jumps counted and the status
		// covers this skill.
		if (launcherModel.IsHaveCurrentStatus(StatusFuncType.ContinueJump) && launcher.GetComponent<CharCtr>().GetCharStateParams().m_JumpTimes > 0 && Status.IsTriggerStatusBySkillID(launcher, StatusFuncType.ContinueJump, skillID))
		{
			launcher.GetComponent<CharCtr>().GetCharStateParams().m_IsContinueJump = true;
		}
		Status.TriggerMoveAddStatus(launcher);
		// shownDamage is what gets displayed and reported. If this hit moved the receiver into its
		// dead skill, only -1 is applied to HP while the full value is still shown. If it was
		// already in the dead skill, the shown and applied values are the same.
		int shownDamage = hpChange;
		if (!isInDeadSkill && receiverCtr.GetCharStateParams().m_IsInDeadSkill)
		{
			hpChange = -1;
		}
		if (isInDeadSkill)
		{
			shownDamage = hpChange;
		}
		// isCanNotDead puts a floor under HP after the change. With LifeLimit 1000 and
		// lowestLifePer 0.1, a CurHP of 50 is raised to 100; with 0 the floor is 0.
		if (isCanNotDead)
		{
			receiverModel.RoleStatus.AddCurHP(hpChange);
			if ((float)receiverModel.RoleStatus.CurHP <= (float)receiverModel.RoleStatus.FightAttribute.LifeLimit * lowestLifePer)
			{
				receiverModel.RoleStatus.CurHP = (int)((float)receiverModel.RoleStatus.FightAttribute.LifeLimit * lowestLifePer);
			}
		}
		else
		{
			receiverModel.RoleStatus.AddCurHP(hpChange);
		}
		// Adrenaline triggers below 10% of LifeLimit and sets HP to 70% of it. With limit 1000,
		// CurHP 80 becomes 700 and 620 is restored. The number, the effect and the removal of the
		// granting equipment happen only when status info is found.
		if (receiverModel.IsHaveCurrentStatus(StatusFuncType.Adrenaline) && (float)receiverModel.RoleStatus.CurHP * 1f / (float)receiverModel.RoleStatus.FightAttribute.LifeLimit < 0.1f)
		{
			int oldHP = receiverModel.RoleStatus.CurHP;
			receiverModel.RoleStatus.CurHP = (int)((float)receiverModel.RoleStatus.FightAttribute.LifeLimit * 0.7f);
			int restoredHP = receiverModel.RoleStatus.CurHP - oldHP;
			List<CharStatusRes> charStatusInfo = Status.GetCharStatusInfo(StatusFuncType.Adrenaline, receiverModel.gameObject);
			if (charStatusInfo.Count > 0)
			{
				int propID = charStatusInfo.FirstOrDefault<CharStatusRes>().PropID;
				IMRoleEquipment equipment = receiverModel.RoleStatus.EquipmentList.FirstOrDefault((IMRoleEquipment c) => c.PropsID == propID);
				LPlayerStatus.DemountEquipment(receiverModel.RoleStatus, equipment, false);
				HpFace(3, receiverModel.transform.position, restoredHP, false, receiverModel.gameObject);
				Effect.PlayEffectByBindObj("Hprestore_End", receiverModel.gameObject, true, false, null, 0, 0, 0f, false, false);
			}
		}
		if (launcher == LPlayerStatus.GetCurrentPlayer())
		{
			LPlayerStatus.S5HurtCheck(shownDamage);
		}
		// The dead skill holds the receiver at 1 HP. Both a real kill and entering the dead skill
		// count for TriggerKillEnemy.
		if (receiverModel.RoleStatus.CurHP <= 0 && receiverCtr.GetCharStateParams().m_IsInDeadSkill)
		{
			receiverModel.RoleStatus.CurHP = 1;
		}
		if (receiverModel.RoleStatus.CurHP <= 0 || receiverCtr.GetCharStateParams().m_IsInDeadSkill)
		{
			Status.TriggerKillEnemy(launcher);
			if (receives != null && receives.Count > 0)
			{
				Status.TriggerKillEnemyBaseOnTorlence(launcher, receiverModel.gameObject, receives);
			}
		}
		// deadDir points from launcher to receiver and gets 0.5 added upward after normalising, so
		// it is not unit length. A sling-caught receiver is flagged as dead instead of having
		// CharDead called.
		if (receiverModel.RoleStatus.CurHP <= 0)
		{
			Vector3 deadDir = Vector3.Normalize(receiverChar.transform.position - launcher.transform.position);
			deadDir += new Vector3(0f, 0.5f, 0f);
			if (!receiverCtr.GetCharStateParams().m_IsInDeadSkill && !receiverCtr.GetCharStateParams().m_IsSlingCatch)
			{
				receiverCtr.CharDead(launcher, deadDir, 1000, true);
			}
			if (receiverCtr.GetCharStateParams().m_IsSlingCatch)
			{
				receiverCtr.GetCharStateParams().m_IsSlingCatchDead = true;
			}
		}
		// The launcher is killed too if its HP is at or below zero at this point.
		if (launcherModel.RoleStatus.CurHP <= 0)
		{
			launcher.GetComponent<CharCtr>().CharDead(launcher, Vector3.zero, 0, true);
		}
		// The hit sound uses the part's material type, or else the character's armour type, and
		// plays at hitTarget.
		if (receiverModel.RoleStatus.CurHP >= 0)
		{
			if (charPartCtr != null)
			{
				Sound.PlaySoundByTag(specifyParts[0], hittype, charPartCtr.CharPartEntity.MaterialType, hitTarget, volumeRatio, "SoundClips/HitSound/");
			}
			else
			{
				Sound.PlaySoundByTag(specifyParts[0], hittype, receiverCtr.roleEntity.FightAttribute.ArmorType.ToString(), hitTarget, volumeRatio, "SoundClips/HitSound/");
			}
		}
		// Every landed hit stops forced movement, zeroes velocity and puts the owning character
		// into its suffer state.
		receiverCtr.CancelForceMove(true, true);
		receiverCtr.GetComponent<Rigidbody>().velocity = Vector3.zero;
		receiverCtr.OnBeHit();
		receiverCtr.SetSuffer();
		Vector3 hitPoint = Vector3.zero;
		ERoleBaseAttributeList roleBaseAttribute = LObjectIndex.GetRoleBaseAttributeByRoleName(receiverCtr.m_RoleName);
		// An effect of "None" picks a different hit-point mode and skips all hit, equipment and
		// death effects. "ShootHit<x" keeps only the text after '<' for the "Default" check.
		string effectName = specifyParts[1];
		if (effectName == "None")
		{
			hitPoint = GetHitPoint(launcher, hitTarget, 4356, Area);
		}
		else
		{
			hitPoint = GetHitPoint(launcher, hitTarget, 4352, Area);
			if (effectName.Contains("ShootHit<"))
			{
				effectName = specifyParts[1].Split(new char[]
				{
					'<'
				})[1];
			}
			// isRight comes from the horizontal offset from launcher to target; an offset of
			// exactly zero counts as right.
			float offsetX = (hitTarget.transform.position - launcher.transform.position).x;
			bool isRight = true;
			if (offsetX < 0f)
			{
				isRight = false;
			}
			// For a whole character, "Default" plays the automatic effect for the hit type and
			// armour. Otherwise replaceDefaultEffect chooses the custom effect alone or both
			// effects. The custom calls pass specifyParts[1] as it stands.
			if (charPartCtr == null)
			{
				if (effectName == "Default")
				{
					Effect.AutoPlayOnHitEffect(hittype, receiverModel.RoleStatus.FightAttribute.ArmorType.ToString(), hitPoint, hitTarget, isRight, isHeavyBlow);
				}
				else if (replaceDefaultEffect)
				{
					Effect.PlayEffectByWorldPos(specifyParts[1], hitPoint, hitTarget, false, isRight, 0, 0f, false);
				}
				else
				{
					Effect.AutoPlayOnHitEffect(hittype, receiverModel.RoleStatus.FightAttribute.ArmorType.ToString(), hitPoint, hitTarget, isRight, isHeavyBlow);
					Effect.PlayEffectByWorldPos(specifyParts[1], hitPoint, hitTarget, false, isRight, 0, 0f, false);
				}
			}
			else
			{
				// For a body part, the part's own hit effect plays first. HitSelfSkillID is sent
				// as the owner's event only when the detection area's parent has a CharCtr.
				// HitTargetSkillID is sent with the launcher as sender, and HitDestroy removes the
				// part.
				if (!string.IsNullOrEmpty(charPartCtr.CharPartEntity.BehitEffect))
				{
					Effect.PlayEffectByWorldPos(charPartCtr.CharPartEntity.BehitEffect, hitPoint, hitTarget, false, isRight, 0, 0f, false);
				}
				if (isAreaDetection && isAreaDetection.transform.parent && isAreaDetection.transform.parent.GetComponent<CharCtr>() && !string.IsNullOrEmpty(charPartCtr.CharPartEntity.HitSelfSkillID))
				{
					OneEvent selfEvent = new OneEvent
					{
						Sender = charPartCtr.CharObj
					};
					selfEvent.Params.Add(charPartCtr.CharPartEntity.HitSelfSkillID);
					EventProcessor.SkillEventTrigger(selfEvent);
				}
				if (!string.IsNullOrEmpty(charPartCtr.CharPartEntity.HitTargetSkillID))
				{
					OneEvent targetEvent = new OneEvent
					{
						Sender = launcher
					};
					targetEvent.Params.Add(charPartCtr.CharPartEntity.HitTargetSkillID);
					EventProcessor.SkillEventTrigger(targetEvent);
				}
				if (charPartCtr.CharPartEntity.HitDestroy)
				{
					Utility.Destroy(charPartCtr.gameObject);
				}
			}
			Status.TriggerEquipmentEffect(launcher, hitTarget, hitPoint, isRight);
			// The death effect plays only for a dead non-replisome receiver whose role defines no
			// dead status.
			if (roleBaseAttribute != null && roleBaseAttribute.m_DeadStatusID == 0 && receiverModel.RoleStatus.CurHP <= 0 && receiverModel.GetComponent<ReplisomeObj>() == null)
			{
				Effect.AutoPlayOnHitDeadEffect(hittype, receiverModel.RoleStatus.FightAttribute.ArmorType.ToString(), hitPoint, hitTarget, isRight);
			}
		}
		// Taken with the inner check, only receivers tagged neither Player nor Boss get the enemy
		// HP bar. A dead receiver, or one in its dead skill, shows 0.
		if (receiverChar.tag != "Player" || receiverChar.GetComponent<ReplisomeObj>() != null)
		{
			if (receiverChar.tag != "Player" && receiverChar.tag != "Boss")
			{
				float hpValue = receiverModel.RoleStatus.CurHP;
				float hpLimit = receiverModel.RoleStatus.FightAttribute.LifeLimit;
				string charName = receiverChar.name;
				if (receiverCtr.GetCharStateParams().m_IsDead || receiverCtr.GetCharStateParams().m_IsInDeadSkill)
				{
					hpValue = 0f;
				}
				SkillEventsAct.EnemyHpUi(hpValue, hpLimit, charName, receiverChar);
			}
		}
		// The damage number uses style 1 for a normal hit and 2 when Damage reported isHazy. A
		// part hit never marks the number as the player's. Combo points are either cleared or
		// shown for the current count.
		if (hitTarget.GetComponent<CharPartCtr>() != null)
		{
			if (!isHazy)
			{
				SkillEventsAct.HpFace(1, hitPoint, shownDamage, false, hitTarget);
			}
			else if (isHazy)
			{
				SkillEventsAct.HpFace(2, hitPoint, shownDamage, false, hitTarget);
			}
			if (isClearCombaCount)
			{
				Status.ClearCurrentStatusFuncEventList(StatusFuncType.ComboCount, receiverChar);
			}
			else if (IsTriggerCombo && !receiverCtr.m_IsInvisiableShader)
			{
				SkillEventsAct.ComboPoints(Status.GetCharComboCount(receiverChar), hitTarget, Status.GetCharComboValidTime(receiverChar));
			}
		}
		else
		{
			if (!isHazy)
			{
				SkillEventsAct.HpFace(1, hitPoint, shownDamage, receiverChar.tag == "Player", hitTarget);
			}
			else if (isHazy)
			{
				SkillEventsAct.HpFace(2, hitPoint, shownDamage, receiverChar.tag == "Player", hitTarget);
			}
			if (isClearCombaCount)
			{
				Status.ClearCurrentStatusFuncEventList(StatusFuncType.ComboCount, receiverChar);
			}
			else if (IsTriggerCombo && !receiverCtr.m_IsInvisiableShader)
			{
				SkillEventsAct.ComboPoints(Status.GetCharComboCount(receiverChar), receiverChar, Status.GetCharComboValidTime(receiverChar));
			}
		}
		// On the last hit the HP bar is refreshed again. A missing role or a Boss-type role
		// returns here, which also skips the task sweeps below.
		if (isLast && receiverChar.tag != "Player" && receiverChar.tag != "Boss")
		{
			ERole role = LObjectIndex.GetRoleByRoleName(receiverCtr.m_RoleName);
			if (role == null)
			{
				return;
			}
			if (role.Type == CharType.Boss)
			{
				return;
			}
			float hpValue = receiverModel.RoleStatus.CurHP;
			float hpLimit = receiverModel.RoleStatus.FightAttribute.LifeLimit;
			string charName = receiverChar.name;
			if (receiverCtr.GetCharStateParams().m_IsDead || receiverCtr.GetCharStateParams().m_IsInDeadSkill)
			{
				hpValue = 0f;
			}
			SkillEventsAct.EnemyHpUi(hpValue, hpLimit, charName, receiverChar);
		}
		// Hits by the current player advance the three skill-hit task types. The context carries
		// the skill, the enemy model and the enemy controller.
		if (launcher == LPlayerStatus.GetCurrentPlayer() && skill != null)
		{
			TaskContext taskContext = new TaskContext();
			// skill is checked for null before it is read here, as earlier.
			taskContext.SetParamsValue("skillid", skill.ID);
			taskContext.SetParamsValue("enemyModel", receiverModel);
			taskContext.SetParamsValue("enemyChar", receiverCtr);
			LPlayerTaskStatus.TaskExcuteSweep(taskContext, TaskExcuteType.PlayerUseSkillHit);
			LPlayerTaskStatus.TaskExcuteSweep(taskContext, TaskExcuteType.PlayerUseSkillHitWithTargetState);
			LPlayerTaskStatus.TaskExcuteSweep(taskContext, TaskExcuteType.PlayerUseSkillHitWithTargetDown);
		}
		// The current player being hit resets tasks that require avoiding damage for a time.
		if (receiverChar == LPlayerStatus.GetCurrentPlayer())
		{
			LPlayerTaskStatus.TaskExcuteClearSweep(new TaskContext(), TaskExcuteType.PlayerNotHurtWithTime);
		}
	}
}
