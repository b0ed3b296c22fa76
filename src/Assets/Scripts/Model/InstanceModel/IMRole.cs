/*
 * Keeps the serializable state of one role and the attribute block its combat stats live in. HP
 * changes go through ChangeCurHP, which clamps to 0..LifeLimit, runs the player HP check when the
 * role is the current player, and, for a role with an AIContorller, fires its pending HP-step
 * events once HP falls below a fraction of the limit. GetWillHP predicts that same result without
 * changing anything. ObtainALicense grades a cup from boss battle time and magic cores and merges
 * it into LicenseList. GetGroupCastSkill only returns data after BulidGroupCastSkill has filled
 * the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;

namespace Assets.Scripts.Model.InstanceModel
{
	/// <summary>
	/// Pairs an interaction type with a cooling value; IMRole keeps these in
	/// InteractionCoolingList.
	/// </summary>
	[Serializable]
	public class InteractionCooling
	{
		public CharInteractionType Type
		{
			get;
			set;
		}

		public double Cooling
		{
			get;
			set;
		}
	}

	/// <summary>
	/// One camp's kill count plus a drop string, kept per camp in IMRole.KilledCharCampList.
	/// </summary>
	[Serializable]
	public class KillCharCampInfo
	{
		public CampType Camp
		{
			get;
			set;
		}

		public int KillNum
		{
			get;
			set;
		}

		public string DropInfo
		{
			get;
			set;
		}
	}
	/// <summary>
	/// Name, Tag and IsDead come from IMObjectBase; Name is also the key used with GameObject.Find
	/// to reach this role's scene object.
	/// </summary>
	[Serializable]
	public class IMRole : IMObjectBase
	{
		public string ID;

		public int RoleID;

		public SpeciesType Species;

		public string NickName;

		public CampType SideNum;

		public CampType DramaCamp;

		/// <summary>
		/// ChangeCurHP clamps this to 0..FightAttribute.LifeLimit; direct writes skip that clamp.
		/// </summary>
		public int CurHP;

		public double CurMP;

		public double CurTime;

		public int Level;

		public int Experience;

		public double Gold;

		public double PositionX;

		public double PositionY;

		public double PositionZ;

		public bool IsForword;

		public int MasteryNum;

		public bool CanTwiceJump;

		public bool CanTripleJump;

		public bool CanAbsorbGold;

		public bool CanExcutorQE;

		public bool isRecoverMotion;

		public string RecoverMotionName;

		public int LevelUpCount;

		public int CharIllustrationCount;

		public int CharIllustrationAddCount;

		public int AchievementCount;

		public int MaterialAddCount;

		public int MaterialAddStatusID;

		public int KilledCharByCampStateCount;

		public IMRoleAttribute FightAttribute;

		public int OtherAddHPLimit;

		public int MaxTreatmentPotionNum;

		public int MaxPow;

		public int EntityLimitAdd;

		public IMKilledCharRecord KilledCharRecord;

		public List<IMRoleTask> TaskList;

		public List<IMRoleProps> PropsList;

		public List<IMRoleShortcutKey> ShortcutKeyList;

		public List<IMRoleEquipment> EquipmentList;

		public List<IMRoleSkillCast> SkillCastList;

		public List<IMRoleFavorability> RoleFavorabilityList;

		public List<int> PassiveSkillsList;

		public List<int> FightAttributeList;

		public List<int> OpenMasteryList;

		public List<int> SelectedDramaItemList;

		public List<InteractionCooling> InteractionCoolingList;

		public List<int> KilledCharIllustratedList;

		public List<int> MaterialList;

		public List<KillCharCampInfo> KilledCharCampList;

		public List<int> EquipmentPassiveSkillsList;

		public List<IMRoleOtherWeapon> OtherWeaponList;

		public List<IMRoleFunctional> FunctionaList;

		public List<IMRoleLicense> LicenseList;

		public List<IMRoleEquipmentUpgrade> EquipmentUpgradeList;

		public HairColor HairColor;
		/// <summary>
		/// Filled only by BulidGroupCastSkill, so it stays empty until that runs and does not track
		/// later SkillCastList edits until it is rebuilt.
		/// </summary>
		private Dictionary<string, List<IMRoleSkillCast>> commandGroup = new Dictionary<string, List<IMRoleSkillCast>>();

		/// <summary>
		/// Starts HP at 1 rather than 0, gives Gold 300, creates a fresh GUID ID and empties every
		/// list so callers can Add without null checks.
		/// </summary>
		public IMRole()
		{
			CurHP = 1;
			CanExcutorQE = true;
			ID = Guid.NewGuid().ToString();
			FightAttribute = new IMRoleAttribute();
			TaskList = new List<IMRoleTask>();
			PropsList = new List<IMRoleProps>();
			ShortcutKeyList = new List<IMRoleShortcutKey>();
			EquipmentList = new List<IMRoleEquipment>();
			SkillCastList = new List<IMRoleSkillCast>();
			RoleFavorabilityList = new List<IMRoleFavorability>();
			OpenMasteryList = new List<int>();
			PassiveSkillsList = new List<int>();
			FightAttributeList = new List<int>();
			SelectedDramaItemList = new List<int>();
			InteractionCoolingList = new List<InteractionCooling>();
			KilledCharIllustratedList = new List<int>();
			MaterialList = new List<int>();
			KilledCharCampList = new List<KillCharCampInfo>();
			EquipmentPassiveSkillsList = new List<int>();
			OtherWeaponList = new List<IMRoleOtherWeapon>();
			FunctionaList = new List<IMRoleFunctional>();
			LicenseList = new List<IMRoleLicense>();
			EquipmentUpgradeList = new List<IMRoleEquipmentUpgrade>();
			Gold = 300.0;
			KilledCharRecord = new IMKilledCharRecord();
		}

		/// <summary>
		/// A negative delta on a scene object that has LoseLife status triggers that status first;
		/// the sum then goes through ChangeCurHP, so CurHP 50 with addHP -80 ends at 0, not -30.
		/// </summary>
		public void AddCurHP(int addHP)
		{
			GameObject roleObject = GameObject.Find(Name);
			if (roleObject != null && addHP < 0 && roleObject.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.LoseLife))
			{
				Status.TriggerLoseLife(roleObject, addHP);
			}
			ChangeCurHP(CurHP + addHP);
		}

		public void ChangeCurHP(int curHP)
		{
			CurHP = curHP;
			// Lower bound is applied before the upper one, so with LifeLimit 100 a request of 130
			// becomes 100 and -5 becomes 0.
			if (CurHP < 0)
			{
				CurHP = 0;
			}
			if (CurHP > FightAttribute.LifeLimit)
			{
				CurHP = FightAttribute.LifeLimit;
			}
			// The HP-change check runs only when this role's Name matches the current player's
			// GameObject name.
			if (LPlayerStatus.GetCurrentPlayer() != null && Name == LPlayerStatus.GetCurrentPlayer().name)
			{
				Status.CheckHPChange(LPlayerStatus.GetCurrentPlayer());
			}
			GameObject roleObject = GameObject.Find(Name);
			if (roleObject != null)
			{
				AIContorller aiController = roleObject.GetComponent<AIContorller>();
				// The threshold is LimitHP times LifeLimit; with LifeLimit 1000 and LimitHP 0.5,
				// HP under 500 enters this branch.
				if (aiController != null && (float)CurHP < (float)FightAttribute.LifeLimit * aiController.LimitHP)
				{
					// With no pending events this returns early, which also skips
					// AutomaticInjection below.
					if (aiController.HPStepEvents.Count == 0)
					{
						return;
					}
					// Pending events hold HP at 1, so a hit that crosses the threshold leaves the
					// role alive while its events run.
					if (CurHP < 1)
					{
						CurHP = 1;
					}
					EventManager.ExcuteAllEvent<EGateGameEvent>(aiController.HPStepEvents);
					// Clearing makes the events fire at most once; later drops below the threshold
					// then take the early return above.
					aiController.HPStepEvents.Clear();
				}
			}
			// Reached whenever the early return is not taken; roleObject is null here if no scene
			// object has this Name.
			Status.AutomaticInjection(roleObject);
		}

		/// <summary>
		/// Object initializer runs the constructor first, so the copy gets a new ID, Gold 300 and
		/// empty lists for every list not named here. SkillCastList, EquipmentList and
		/// FightAttribute are shared references with the source.
		/// </summary>
		public IMRole Copy()
		{
			return new IMRole
			{
				CanExcutorQE = CanExcutorQE,
				CanTwiceJump = CanTwiceJump,
				CanTripleJump = CanTripleJump,
				CurHP = CurHP,
				CurMP = CurMP,
				DramaCamp = DramaCamp,
				RoleID = RoleID,
				SideNum = SideNum,
				SkillCastList = SkillCastList,
				Species = Species,
				Tag = Tag,
				Name = Name,
				FightAttribute = FightAttribute,
				Level = Level,
				PositionX = PositionX,
				PositionY = PositionY,
				PositionZ = PositionZ,
				NickName = NickName,
				IsDead = IsDead,
				IsForword = IsForword,
				EquipmentList = EquipmentList
			};
		}

		/// <summary>
		/// Applies the same clamp and floor-at-1 rule as ChangeCurHP without writing CurHP or
		/// firing events. With CurHP 40, changHP -100, LifeLimit 200, LimitHP 0.5 and events
		/// pending, the result is 1.
		/// </summary>
		public int GetWillHP(int changHP)
		{
			int predictedHP = CurHP + changHP;
			if (predictedHP < 0)
			{
				predictedHP = 0;
			}
			if (predictedHP > FightAttribute.LifeLimit)
			{
				predictedHP = FightAttribute.LifeLimit;
			}
			GameObject roleObject = GameObject.Find(Name);
			if (roleObject != null)
			{
				AIContorller aiController = roleObject.GetComponent<AIContorller>();
				if (aiController != null && (float)predictedHP < (float)FightAttribute.LifeLimit * aiController.LimitHP && aiController.HPStepEvents.Count != 0)
				{
					if (predictedHP < 1)
					{
						predictedHP = 1;
					}
				}
			}
			return predictedHP;
		}

		public List<IMRoleEquipment> ListMChips()
		{
			return EquipmentList.Where((IMRoleEquipment c) => c.Type == EquipmentType.MChip).ToList();
		}

		/// <summary>
		/// Picks the license whose entity Type sorts highest; null when LicenseList is empty.
		/// </summary>
		public IMRoleLicense GetLastLicense()
		{
			return LicenseList.OrderByDescending((IMRoleLicense c) => c.Entity().Type).FirstOrDefault();
		}

		public IMRoleLicense ObtainALicense(LicenseType licenseType)
		{
			// Copper is the result when neither time test below passes.
			LicenseCupType licenseCupType = LicenseCupType.Copper;
			ELicense license = LBase.ListAll<ELicense>().FirstOrDefault((ELicense c) => c.Type == licenseType);
			// Missing config logs an error and returns null without touching LicenseList.
			if (license == null)
			{
				global::UnityEngine.Debug.LogError("缺少执照配置数据:执照类型 " + licenseType);
				return null;
			}
			float bossBattleTime = SingletonBase<StatusManager>.Instance.GStatus.BossBattleTime;
			// Gold needs the current player's MagicCore props for this gate, summed by Num, to
			// reach the gate's NeedMagicCore, and the battle time within GoldSlayTime times 60.
			// With GoldSlayTime 5 and SilverSlayTime 5, a time of 280 is Gold with enough cores
			// and Silver without. The cores are read from the current player's status, not from
			// this role.
			if (LPlayerStatus.GetCurrentPlayerStatus().PropsList.Where((IMRoleProps c) => c.Type == PropsType.MagicCore && c.GateID == LMapStatus.GetCurrentGate().ID).Sum((IMRoleProps c) => c.Num) >= LMapStatus.GetCurrentGate().NeedMagicCore && bossBattleTime <= (float)(license.GoldSlayTime * 60))
			{
				licenseCupType = LicenseCupType.Gold;
			}
			else if (bossBattleTime <= (float)(license.SilverSlayTime * 60))
			{
				licenseCupType = LicenseCupType.Silver;
			}
			IMRoleLicense earnedLicense = new IMRoleLicense
			{
				LicenseID = license.ID,
				CupType = licenseCupType
			};
			// An existing entry is only raised when the new cup's enum value is higher, never
			// lowered. The returned object is then the new one, not the stored entry.
			IMRoleLicense existingLicense = LicenseList.FirstOrDefault((IMRoleLicense c) => c.LicenseID == license.ID);
			if (existingLicense != null)
			{
				if (existingLicense.CupType < earnedLicense.CupType)
				{
					existingLicense.CupType = earnedLicense.CupType;
				}
			}
			else
			{
				LicenseList.Add(earnedLicense);
			}
			return earnedLicense;
		}

		private bool IsGetAllMagicCore()
		{
			IMRole currentPlayerStatus = LPlayerStatus.GetCurrentPlayerStatus();
			EGate currentGate = LMapStatus.GetCurrentGate();
			// Adds NeedMagicCore over every gate up to the current one's Order; gates needing 2, 3
			// and 4 with the current gate third give 9.
			int needCount = LBase.ListAll<EGate>().Where((EGate c) => c.Order <= currentGate.Order).OrderBy((EGate c) => c.Order).ToList().Sum((EGate c) => c.NeedMagicCore);
			// Counts magic cores from all gates, not only the current one.
			int nowCount = currentPlayerStatus.PropsList.Where((IMRoleProps c) => c.Type == PropsType.MagicCore).Sum((IMRoleProps c) => c.Num);
			return needCount <= nowCount;
		}

		/// <summary>
		/// Calls GetSpaceRange on each cast before grouping it by ComboType, then sorts each group
		/// by Index ascending.
		/// </summary>
		public void BulidGroupCastSkill()
		{
			commandGroup.Clear();
			for (int i = 0; i < SkillCastList.Count; i++)
			{
				IMRoleSkillCast skillCast = SkillCastList[i];
				skillCast.GetSpaceRange();
				if (commandGroup.ContainsKey(skillCast.ComboType))
				{
					commandGroup[skillCast.ComboType].Add(skillCast);
				}
				else
				{
					commandGroup.Add(skillCast.ComboType, new List<IMRoleSkillCast> { skillCast });
				}
			}
			// Iterates a copy of the keys because the loop body reassigns dictionary entries.
			foreach (string comboType in new List<string>(commandGroup.Keys))
			{
				commandGroup[comboType] = commandGroup[comboType].OrderBy((IMRoleSkillCast c) => c.Index).ToList();
			}
		}

		/// <summary>
		/// Returns the live cache, so caller edits change it; it is empty before
		/// BulidGroupCastSkill.
		/// </summary>
		public Dictionary<string, List<IMRoleSkillCast>> GetGroupCastSkill()
		{
			return commandGroup;
		}
	}
	/// <summary>
	/// Combat stats stored mostly as doubles; ConvertToEntity narrows them to float.
	/// </summary>
	[Serializable]
	public class IMRoleAttribute
	{
		public int LifeLimit;

		public double LifeRevertSpeed;

		public int EnergyLimit;

		public double EnergyRevertSpeed;

		public int Attack;

		public int Defend;

		public int Tolerance;

		public int Sunder;

		public double CriticalStrikeOdds;

		public double Critical;

		public int Penetrate;

		public double PenetrateScale;

		public double MoveSpeed;

		public int Jump1Height;

		public bool CanJump2;

		public int Jump2Height;

		public double SwordDamageAdd;

		public double BlowDamageAdd;

		public double EnergyDamageAdd;

		public double SwordDamageDerate;

		public double BlowDamageDerate;

		public double EnergyDamageDerate;

		public double ChaosDamageAdd;

		public double ChaosDamageDerate;

		public double AttackScale;

		public double DefendScale;

		public double LifeLimitScale;

		public ArmorType ArmorType;

		public int SATK;

		public List<string> attrList;

		/// <summary>
		/// attPer scales only Attack, truncated toward zero: Attack 200 with attPer 0.25 gives 250,
		/// and 101 with 0.15 gives 116. attrList is passed by reference, not copied.
		/// </summary>
		public EFightRoleAttribute ConvertToEntity(float attPer = 0f)
		{
			return new EFightRoleAttribute
			{
				Attack = (int)((float)Attack * (1f + attPer)),
				BlowDamageAdd = (float)BlowDamageAdd,
				BlowDamageDerate = (float)BlowDamageDerate,
				CanJump2 = CanJump2,
				CriticalStrikeOdds = (float)CriticalStrikeOdds,
				Critical = (float)Critical,
				Defend = Defend,
				EnergyDamageAdd = (float)EnergyDamageAdd,
				EnergyDamageDerate = (float)EnergyDamageDerate,
				EnergyLimit = EnergyLimit,
				EnergyRevertSpeed = (float)EnergyRevertSpeed,
				Jump1Height = Jump1Height,
				Jump2Height = Jump2Height,
				LifeLimit = LifeLimit,
				LifeRevertSpeed = (float)LifeRevertSpeed,
				MoveSpeed = (float)MoveSpeed,
				Penetrate = Penetrate,
				Sunder = Sunder,
				SwordDamageAdd = (float)SwordDamageAdd,
				SwordDamageDerate = (float)SwordDamageDerate,
				Tolerance = Tolerance,
				ArmorType = ArmorType,
				SATK = SATK,
				PenetrateScale = (float)PenetrateScale,
				LifeLimitScale = (float)LifeLimitScale,
				AttackScale = (float)AttackScale,
				DefendScale = (float)DefendScale,
				ChaosDamageAdd = (float)ChaosDamageAdd,
				ChaosDamageDerate = (float)ChaosDamageDerate,
				attrList = attrList
			};
		}

		public string GetAttributeDefind(string type)
		{
			string result = null;
			// Matches by the AttrType enum's name; returns null when no definition has that name.
			EAttributeDefind attributeDefind = LBase.ListAll<EAttributeDefind>().FirstOrDefault((EAttributeDefind a) => a.AttrType.ToString() == type);
			if (attributeDefind != null)
			{
				result = attributeDefind.AttrDefind;
			}
			return result;
		}

		/// <summary>
		/// Returns the named field as a string, or null for names not listed, such as Jump1Height,
		/// EnergyLimit or SATK. Doubles format with the current culture.
		/// </summary>
		public string GetAttrValue(string type)
		{
			string result = null;
			switch (type)
			{
			case "SwordDamageDerate":
				result = SwordDamageDerate.ToString();
				break;
			case "LifeLimitScale":
				result = LifeLimitScale.ToString();
				break;
			case "AttackScale":
				result = AttackScale.ToString();
				break;
			case "DefendScale":
				result = DefendScale.ToString();
				break;
			case "Tolerance":
				result = Tolerance.ToString();
				break;
			case "Sunder":
				result = Sunder.ToString();
				break;
			case "Critical":
				result = Critical.ToString();
				break;
			case "CriticalStrikeOdds":
				result = CriticalStrikeOdds.ToString();
				break;
			// The "Penetrate" key returns PenetrateScale rather than the integer Penetrate field.
			case "Penetrate":
				result = PenetrateScale.ToString();
				break;
			case "Attack":
				result = Attack.ToString();
				break;
			case "Defend":
				result = Defend.ToString();
				break;
			case "SwordDamageAdd":
				result = SwordDamageAdd.ToString();
				break;
			case "BlowDamageAdd":
				result = BlowDamageAdd.ToString();
				break;
			case "EnergyDamageAdd":
				result = EnergyDamageAdd.ToString();
				break;
			case "EnergyDamageDerate":
				result = EnergyDamageDerate.ToString();
				break;
			case "EnergyRevertSpeed":
				result = EnergyRevertSpeed.ToString();
				break;
			case "MoveSpeed":
				result = MoveSpeed.ToString();
				break;
			case "ArmorType":
				result = ArmorType.ToString();
				break;
			case "LifeLimit":
				result = LifeLimit.ToString();
				break;
			case "ChaosDamageAdd":
				result = ChaosDamageAdd.ToString();
				break;
			case "ChaosDamageDerate":
				result = ChaosDamageDerate.ToString();
				break;
			case "LifeRevertSpeed":
				result = LifeRevertSpeed.ToString();
				break;
			case "BlowDamageDerate":
				result = BlowDamageDerate.ToString();
				break;
			}
			return result;
		}
	}
}
