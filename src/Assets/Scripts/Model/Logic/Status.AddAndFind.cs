/*
 * Adds, finds and clears the status entries (CharStatusRes) kept in a character's
 * CharInstanceModel.m_CharStatusResList. Most lookups accept either a character object or a part
 * object with a CharPartCtr, and follow CharObj to the owning character's model. The public
 * AddStatusToChar filters the receiver, then fills a fresh ECharStatusModel through model.Copy. It
 * hands that to the private overload, which either refreshes a matching live entry or rolls to
 * build a new one, fires the on-add effects, and ends with GetStatusAddTime. Clearing sets
 * m_CurLastTime to zero and leaves the entry in the list.
 */
using Assets.Scripts.Model.InstanceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Model.Entity;
namespace Assets.Scripts.Model.Logic
{
	public partial class Status{
		
		public static void ClearCharStatusAboutPassiveSkill(GameObject Receiver, List<int> ClearPassiveSkillList){
			// Checks the object itself first; when that finds nothing, falls back to the CharObj
			// of a CharPartCtr, so hits on a body part reach the owning character.
			CharInstanceModel charModel = Receiver.GetComponent<CharInstanceModel>();
			if(charModel == null){
				if (Receiver.GetComponent<CharPartCtr> () != null) {
					charModel = Receiver.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
				}
				if(charModel == null){
					Debug.Log("Find CharInstanceModel faild in gameobject: "+ Receiver.name);
					return;
				}
			}

			// Entries with PassiveSkillID 0 are never cleared here, even if ClearPassiveSkillList
			// contains 0. Matching entries only get their time zeroed and stay in the list.
			for (int i = 0; i < charModel.m_CharStatusResList.Count; i++) {
				CharStatusRes curRes = charModel.m_CharStatusResList[i];
				if (curRes.PassiveSkillID > 0) {
					if (ClearPassiveSkillList.Contains(curRes.PassiveSkillID)) {
						curRes.m_CurLastTime = 0;
					}
				}
			}
		}

		/// <summary>
		/// 清除指定ID的状态。
		/// </summary>
		public static void ClearCurrentStatus(int modelID, GameObject Receiver)
		{
			CharInstanceModel charModel = Receiver.GetComponent<CharInstanceModel>();
			// Unlike its siblings, this resolution gives up silently, with no log.
			if(charModel == null){
				if (Receiver.GetComponent<CharPartCtr> () != null) {
					charModel = Receiver.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
				}
				if(charModel == null){
					return;
				}
			}

			// Only the first entry with this model ID is cleared. A second entry with the same ID,
			// for example one from a different passive skill, keeps running.
			CharStatusRes sRes = charModel.m_CharStatusResList.FirstOrDefault(s => s.MoldeID == modelID);
			if(sRes != null){
				if(sRes.PassiveSkillID > 0){
					LPlayerStatus.RemovePassiveSkills(sRes.PassiveSkillID);
				}
				sRes.m_CurLastTime = 0;
			}

		}
		/// <summary>
		/// 获取某个状态的状态集实例
		/// </summary>
		/// <param name="Recevier">被获取状态的对象实例</param>
		/// <param name="statusID">状态集ID</param>
		public static CharStatusRes GetStatus(GameObject Recevier, int statusID)
		{
			// Stays null when no character model is found or no entry matches.
			CharStatusRes res = null;
			CharInstanceModel charModel = Recevier.GetComponent<CharInstanceModel>();
			if(charModel == null){
				if (Recevier.GetComponent<CharPartCtr> () != null) {
					charModel = Recevier.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
				}
				if(charModel == null){
					Debug.Log("Find CharInstanceModel faild in gameobject: "+ Recevier.name);
					return res;
				}
			}
			// The first match wins, so with several entries sharing a model ID the earliest one
			// added is returned, expired or not.
			for(int i = 0; i < charModel.m_CharStatusResList.Count; i++){
				CharStatusRes curRes = charModel.m_CharStatusResList[i];
				if(curRes.MoldeID == statusID){
					res = curRes;
					break;
				}
			}

			return res;
		}

		/// <summary>
		/// 获取某个状态集模型，仅根据Buff或Debuff类型进行获取
		/// </summary>
		/// <param name="Recevier">接收者</param>
		/// <param name="isDebuff">是否为Debuff</param>
		/// <returns></returns>
		public static List<CharStatusRes> GetStatusForType(GameObject Recevier, bool isDebuff)
		{
			List<CharStatusRes> resList = new List<CharStatusRes> ();

			CharInstanceModel charModel = Recevier.GetComponent<CharInstanceModel>();
			if(charModel == null){
				if (Recevier.GetComponent<CharPartCtr> () != null) {
					charModel = Recevier.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
				}
				if(charModel == null){
					return resList;
				}
			}
			// Entries whose GetModel() is null count as buffs: they are returned only when
			// isDebuff is false.
			for(int i = 0; i < charModel.m_CharStatusResList.Count; i++){
				CharStatusRes res = charModel.m_CharStatusResList[i];
				if(res.GetModel() != null){
					if(isDebuff){
						if(!res.GetModel().isBuff){
							resList.Add (res);
						}
					}else{
						if(res.GetModel().isBuff){
							resList.Add (res);
						}
					}
				}else{
					if(!isDebuff){
						resList.Add (res);
					}
				}
			}

			return resList;
		}

		/// <summary>
		/// 根据类型获得当前目标上状态的事件集
		/// </summary>
		public static List<EStatusFuncEvent> GetCurrentStatusFuncEventListForStatusID(StatusFuncType type,GameObject Receiver, int statusID)
		{
			List<EStatusFuncEvent> eventList = new List<EStatusFuncEvent>();
			CharInstanceModel charModel = Receiver.GetComponent<CharInstanceModel>();
			if(charModel == null){
				if (Receiver.GetComponent<CharPartCtr> () != null) {
					charModel = Receiver.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
				}
				if(charModel == null){
					Debug.Log("Find CharInstanceModel faild in gameobject: "+ Receiver.name);
					return eventList;
				}
			}
            // Gathers events from every entry with this model ID, expired ones included, because
            // m_CurLastTime is not checked. Example: two entries with ID 5, each holding two
            // Frozen events, yield four events.
            List<CharStatusRes> matchingResList = charModel.m_CharStatusResList.Where(l => l.MoldeID == statusID).ToList();
            for (int j = 0; j < matchingResList.Count; j++)
			{
				CharStatusRes curRes = matchingResList[j];
				List<EStatusFuncEvent> typeEvents = null;
				if(curRes.statusFuncEventList.ContainsKey(type)){
					typeEvents = curRes.statusFuncEventList[type];
					eventList.AddRange(typeEvents);
				}
			}
			return eventList;
		}

		/// <summary>
		/// 根据类型获得当前目标上含有该事件的状态集
		/// </summary>
		public static List<CharStatusRes> GetCharStatusInfo(StatusFuncType type,GameObject Receiver)
		{
			//获取获得当前目标身上装载的所有状态
			CharInstanceModel charMode = Receiver.GetComponent<CharInstanceModel>();
			// Reads Receiver's own CharInstanceModel with no CharPartCtr fallback, and keeps
			// entries whatever their remaining time.
			List<CharStatusRes> matchingResList = new List<CharStatusRes>();
			CharStatusRes res = null;
			for (int j = 0; j < charMode.m_CharStatusResList.Count; j++)
			{
				res = charMode.m_CharStatusResList[j];
				if(IsHaveCurStatusFunc(type, res)){
					matchingResList.Add(res);
				}
			}
			return matchingResList;
		}

		public static CharStatusRes GetCurrentCharStatusInfo(EStatusFuncEvent statusEvent, GameObject Receiver)
		{
			// The only lookup here that skips expired entries (m_CurLastTime must be above 0). It
			// returns null when none match.
			return Receiver.GetComponent<CharInstanceModel>().m_CharStatusResList.FirstOrDefault(c=>c.MoldeID == statusEvent.OwnerID && c.m_CurLastTime > 0);
		}

		public static void AddStatusForPassiveSkill(GameObject Recevier, int passiveSkillID, int propsId = 0){
			EPassiveSkills passiveSkill = LBase.Get<EPassiveSkills> (passiveSkillID);
			string statusIDs = passiveSkill.CharStatusIDs;
			// CharStatusIDs is split on '|' and empty pieces are skipped. Example: "12||15|" adds
			// statuses 12 and 15, each with the receiver as its own launcher and skillID 0.
			string[] ids = statusIDs.Split ('|');
			foreach (var curID in ids) {
				if (!curID.Equals ("")) {
					AddStatusToChar (Recevier, Recevier, Utility.ToInt (curID), 0, passiveSkillID, null, propsId);	
				}
			}
		}
		/// <summary>
		/// 施加状态到角色，通过状态ID
		/// </summary>
		/// <param name="Launcher">施放者</param>
		/// <param name="Receiver">接收者</param>
		/// <param name="ID">状态集ID</param>
		/// <param name="lastTime">状态结束时间</param>
		public static void AddStatusToChar(GameObject Launcher, GameObject Receiver,int ID,int skillID=0,int PassiveSkillID=0,float? lastTime = null, int propsId = 0)
		{
			if(Receiver == null)
				return;
			// Only receivers on layer 8 or 12 take statuses. A layer-12 object is swapped for its
			// CharPartCtr.CharObj before anything else reads it.
			if(Receiver.layer != 8 && Receiver.layer != 12)
				return;

			if (Receiver.layer == 12) {
				Receiver = Receiver.GetComponent<CharPartCtr> ().CharObj;
			}
			if(ID == 163 && Receiver != LPlayerStatus.GetCurrentPlayer()){
				return;
			}
			CharCtr charCtr = Receiver.GetComponent<CharCtr>();
			List<EStatusFuncEvent> funcEvents = LObjectIndex.ListStatusFuncByModelID((int)ID);
			// Boss-type characters reject any status whose function events include Frozen or
			// Sleep.
			if(charCtr)
			{
                if (funcEvents.Any(c => c.EventName == StatusFuncType.Frozen || c.EventName == StatusFuncType.Sleep))
                {
                    if (charCtr.roleEntity.Type == CharType.Boss)
                    {
                        return;
                    }
                }
            }

			ECharStatusModel model = LBase.Get<ECharStatusModel>((int)ID);
			if (model == null) {
				Debug.Log ("Invalid CharState ID: " + (int)ID);
				return;
			}
			ECharStatusModel cloneModel = new ECharStatusModel ();
			model.Copy (cloneModel);
			cloneModel.ID = model.ID;
			// A null or zero lastTime keeps the model's own LastTime. Any other value overrides it
			// on the new model object only.
			if (lastTime != null && lastTime != 0) {
				cloneModel.LastTime = (float)lastTime;
			}

			// The private overload takes PassiveSkillID before skillID, so the argument order is
			// swapped on purpose here.
			AddStatusToChar (Launcher, Receiver, cloneModel, PassiveSkillID,skillID,propsId);

			// Runs whether or not the private overload actually added or refreshed the status.
			if(Launcher.name == LPlayerStatus.CurrentPlayer && Launcher != Receiver){
				TriggerCastStatusChangeTime((int)ID, Receiver);
			}
		}

		private static void AddStatusToChar(GameObject Launcher, GameObject Receiver, ECharStatusModel Model, int PassiveSkillID,int skillID,int propsId){
			CharInstanceModel charModel = Receiver.GetComponent<CharInstanceModel>();
			if(charModel == null){
				Debug.Log("Find CharInstanceModel faild in gameobject: " + Receiver.name);
				return;
			}
			CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel> ();
			// An Invincible receiver rejects non-buff statuses unless the launcher holds
			// InvalidInvincible.
			if (!launcherModel.IsHaveCurrentStatus (StatusFuncType.InvalidInvincible) && charModel.IsHaveCurrentStatus (StatusFuncType.Invincible)) {
				if (!Model.isBuff) {
					return;
				}

			}

			// A non-empty m_DeadSkill on the receiver likewise lets only buffs through.
			if(!string.IsNullOrEmpty(Receiver.GetComponent<CharCtr>().GetCharStateParams().m_DeadSkill)){
				if(!Model.isBuff){
					return;
				}
			}
			//判定转向进行状态叠加
			if(!JudgeFoward(Launcher, Receiver, Model.isJudgeFoward)){
				return;
			}
			bool foundExisting = false;
			for (int i = 0; i < charModel.m_CharStatusResList.Count; i++) {
				CharStatusRes curRes = charModel.m_CharStatusResList[i];
				// An existing entry matches only when both the model ID and the passive skill ID
				// are equal. Passive-skill entries and expired entries leave the loop without
				// setting foundExisting, so a fresh entry is created below. The expired entry stays in
				// the list.
				if (curRes.MoldeID == Model.ID && PassiveSkillID == curRes.PassiveSkillID) {
					//被动技能上的buff，或者已经没有时间的buff，就要重新加入
					if (PassiveSkillID != 0 || curRes.m_CurLastTime <= 0) {
						break;
					}

					// A refresh happens only when the re-add cooldown has run out. foundExisting is still
					// set while cooling, so a repeat during the cooldown neither refreshes nor
					// adds a second copy.
					if (curRes.m_CurrentAddStatusCoolingTime <= 0) {
						curRes.m_CurrentAddStatusCoolingTime = Model.AddStatusCoolingTime;
						//处理重叠
						if (!Model.IsOverlying) {
							// Non-overlying statuses only reset their count and count cooldown;
							// the layer count is left untouched.
							curRes.m_CurLastCount = Model.LastCount;
							curRes.m_CountCoolingTime = 0;
						} else {
							curRes.m_CurLastCount = Model.LastCount;
							//重置次数
							if (PassiveSkillID == 0) {
								
								//相关状态层数同步
								if (Model.RelatedStatusID > 0) {
									CharStatusRes rel = Status.GetStatus(Receiver, Model.RelatedStatusID);
									if (rel != null) {
										curRes.m_AddBufferCount = rel.m_AddBufferCount;
									}
								} else {
									curRes.m_AddBufferCount = curRes.m_AddBufferCount + 1;
								}

								// Caps layers at MaxTriggerLayer, which is at least 1 from
								// creation. Example: 3 layers with a max of 3 become 4 after the
								// increment, then 3 again here.
								curRes.m_AddBufferCount = Mathf.Min (curRes.m_AddBufferCount, curRes.MaxTriggerLayer);
								//属性重算
								charModel.RoleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(charModel.RoleStatus,charModel);
								// Fires only after attributes are recalculated, so layer events
								// see the new layer count.
								TriggerLayerEvent(Receiver, curRes);
							}
						}

						// Takes the remaining time of the last live Hide entry found. If there is
						// none, the refreshed entry gets 0 and so expires.
						if (Model.isRelatedHideStaus) {
							float lastTime = 0;
							List<CharStatusRes> resList = Status.GetCharStatusInfo (StatusFuncType.Hide, Receiver);
							for (int j = 0; j < resList.Count; j++) {
								if (resList [j].m_CurLastTime > 0) {
									lastTime = resList [j].m_CurLastTime;
								}
							}
							curRes.m_CurLastTime = lastTime;
						} else {
							curRes.m_CurLastTime = Model.LastTime;
						}

						// Refreshes the stored caster damage snapshot on every successful refresh.
						TriggerStatusCasterDamege(Launcher,Receiver,curRes);

						if(curRes.effPositionType == EffectPlayPositionType.BoneNode){
							UpdateBoneEffect(Receiver, curRes);
						}else{
							UpdateStatusEffect(Receiver, curRes);
						}
					}
					foundExisting = true;
					break;
				}
			}

			// Integer Random.Range excludes the upper bound, so rolls run 1 to 99. An
			// AddSuccessScale of 30 passes on rolls 1–30; 99 or more always passes; 0 or less
			// never does. The roll is drawn even when an existing entry was found.
			int successRoll = UnityEngine.Random.Range (1, 100);
			bool isAdd = true;
			// Boss-type receivers never get a new entry for model ID 210.
			if (Receiver.GetComponent<CharInstanceModel> ().GetComponent<CharCtr> () && Receiver.GetComponent<CharInstanceModel> ().GetComponent<CharCtr> ().roleEntity!= null && Receiver.GetComponent<CharInstanceModel> ().GetComponent<CharCtr> ().roleEntity.Type == CharType.Boss && Model.ID == 210) {
				isAdd = false;
			}
			if (isAdd && !foundExisting && successRoll <= Model.AddSuccessScale ) {
				CharStatusRes NewRes = new CharStatusRes ();
				NewRes.MoldeID = Model.ID;
				NewRes.PropID = propsId;
				NewRes.m_CurLastTime = Model.LastTime;
				NewRes.FightAttribute = Model.FightAttribute;
				NewRes.PassiveSkillID = PassiveSkillID;
				NewRes.m_CurLastCount = Model.LastCount;
				NewRes.m_CountCoolingTime = 0;
				NewRes.m_AddBufferCount = 1;
				NewRes.SuccessScale = Model.SuccessScale;
				NewRes.m_isTrigger = false;
				NewRes.TriggerDelayTime = 0;
				// Clamped to at least 1, so the layer cap in the refresh path never falls below
				// the starting count of 1.
				NewRes.MaxTriggerLayer = Mathf.Max (Model.MaxTriggerLayer, 1);
				NewRes.m_IsDerateStatus = Model.IsDerateStatus;
				NewRes.m_effectPriority = Model.EffectPriority;
				NewRes.effPositionType = Model.EffectPlayPosition;
				NewRes.resModel = Model;
				NewRes.StatusCaster = Launcher;
				NewRes.CasterSkillID = skillID;
				NewRes.m_CurrentAddStatusCoolingTime = Model.AddStatusCoolingTime;
				List<EStatusFuncEvent> funcEvents = LObjectIndex.ListStatusFuncByModelID((int)Model.ID);
				// Groups the model's function events by EventName so later lookups by
				// StatusFuncType are dictionary hits.
				NewRes.statusFuncEventList = new Dictionary<StatusFuncType, List<EStatusFuncEvent>> ();
				for (int i = 0; i < funcEvents.Count; i++) {
					if (NewRes.statusFuncEventList.ContainsKey (funcEvents [i].EventName)) {
						NewRes.statusFuncEventList [funcEvents [i].EventName].Add (funcEvents [i]);
					} else {
						List<EStatusFuncEvent> typeEvents = new List<EStatusFuncEvent> ();
						typeEvents.Add (funcEvents [i]);
						NewRes.statusFuncEventList.Add (funcEvents [i].EventName, typeEvents);
					}
				}
				// May be null when no EStatusAttributeScale has this model as owner; the skill
				// reset below checks for that.
				NewRes.StatusScale = LBase.ListAll<EStatusAttributeScale>().FirstOrDefault(s=>s.OwnerID == Model.ID);

				// A new entry is dropped only when the receiver already has TimeStop and the new
				// status also carries TimeStop. In that case nothing is added, but
				// GetStatusAddTime still runs.
				if ((!charModel.IsHaveCurrentStatus (StatusFuncType.TimeStop)) || !IsHaveCurStatusFunc (StatusFuncType.TimeStop, NewRes)) {
					//判定相关状态获取相关状态的层数
					if (Model.RelatedStatusID > 0) {
						// Copies the related status's layers, capped at max(MaxTriggerLayer, 1);
						// for example 5 related layers with a cap of 3 give 3. Without the related
						// status the method returns before adding, and GetStatusAddTime is skipped
						// too.
						CharStatusRes rel = Status.GetStatus (Receiver, Model.RelatedStatusID);
						if (rel != null) {
							if (rel.m_AddBufferCount > Mathf.Max (Model.MaxTriggerLayer, 1)) {
								NewRes.m_AddBufferCount = Mathf.Max (Model.MaxTriggerLayer, 1);
							} else {
								NewRes.m_AddBufferCount = rel.m_AddBufferCount;
							}

						} else {
							return;
						}
					}
					// A hide-linked status needs a live Hide entry to borrow time from; otherwise
					// the add is abandoned.
					if (Model.isRelatedHideStaus) {
						float lastTime = 0;
						List<CharStatusRes> resList = Status.GetCharStatusInfo (StatusFuncType.Hide, Receiver);
						for (int j = 0; j < resList.Count; j++) {
							if (resList [j].m_CurLastTime > 0) {
								lastTime = resList [j].m_CurLastTime;
							}
						}
						if (lastTime > 0) {
							NewRes.m_CurLastTime = lastTime;
						} else {
							return;
						}
					}
					//相关时间状态
					if (Model.RelatedTimeStatusID > 0) {
						// Copies the related entry's remaining time as is, even when that is zero
						// or below.
						CharStatusRes rel = Status.GetStatus (Receiver, Model.RelatedTimeStatusID);
						if (rel != null) {
							NewRes.m_CurLastTime = rel.m_CurLastTime;
						} else {
							return;
						}
					}
					// Runs before the entry is in the list, so it sees the receiver's statuses
					// without the new one.
					TriggerEnergyTransformTime (Receiver, NewRes, skillID);
					//不可叠加的伤害计时器事件
					if (!charModel.IsHaveCurrentStatus (StatusFuncType.InjuredCount) && IsHaveCurStatusFunc (StatusFuncType.InjuredCount, NewRes)) {
						// The counters are reset only when the receiver had no InjuredCount status
						// before. An empty Paramet4 resets all four counters; an unrecognised
						// value resets none.
						List<EStatusFuncEvent> injuredCountEvents = NewRes.statusFuncEventList [StatusFuncType.InjuredCount];
						for(int i = 0; i < injuredCountEvents.Count; i++)
						{
							if(string.IsNullOrEmpty(injuredCountEvents [i].Paramet4)){
								Receiver.GetComponent<CharCtr>().GetCharStateParams().m_NormalDisInjuredCount = 0;
								Receiver.GetComponent<CharCtr>().GetCharStateParams().m_FarDisInjuredCount = 0;
								Receiver.GetComponent<CharCtr>().GetCharStateParams().m_NearDisInjuredCount = 0;
								Receiver.GetComponent<CharCtr>().GetCharStateParams().m_SpecialDisInjuredCount = 0;
							}else{
								switch (injuredCountEvents [i].Paramet4) {
								case "Normal":
									Receiver.GetComponent<CharCtr>().GetCharStateParams().m_NormalDisInjuredCount = 0;
									break;
								case "Far":
									Receiver.GetComponent<CharCtr>().GetCharStateParams().m_FarDisInjuredCount = 0;
									break;
								case "Near":
									Receiver.GetComponent<CharCtr>().GetCharStateParams().m_NearDisInjuredCount = 0;
									break;
								case "Special":
									Receiver.GetComponent<CharCtr>().GetCharStateParams().m_SpecialDisInjuredCount = 0;
									break;
								}
							}

						}
					}
					//获得能量条减少
					if (!charModel.IsHaveCurrentStatus (StatusFuncType.AddHotBarNum) && IsHaveCurStatusFunc (StatusFuncType.AddHotBarNum, NewRes)) {
						// Fires only when the receiver gains AddHotBarNum for the first time.
						TriggerAddHotBarNum (Receiver);
					}
					// Silence is sampled before the Add so the skill interruption below fires only
					// on the transition into silence, not on a second silence.
					bool hadSilence = charModel.IsHaveCurrentStatus (StatusFuncType.Silence);
					charModel.m_CharStatusResList.Add (NewRes);
					if (!hadSilence && IsHaveCurStatusFunc (StatusFuncType.Silence, NewRes)) {
						//沉默中断技能
						var skillId = Receiver.GetComponent<CharSkillCtr> ().GetCurrentSkillID();
						// Ends the current skill and forces the StandBy animation only when
						// IsSilenceSkill accepts that skill.
						if (IsSilenceSkill (Receiver, skillId, true)) {
							Receiver.GetComponent<CharSkillCtr> ().OnSkillEnds (null, false, false, true);
							Receiver.GetComponent<Animator> ().Play ("StandBy", 0);
						}
					}
					//技能强调的状态事件
					List<EStatusFuncEvent> emphasisEvents = GetCurrentStatusFuncEventListForStatusID (StatusFuncType.SelfSkillEmphasis , Receiver, Model.ID);
					for(int i = 0; i < emphasisEvents.Count; i++){
						SelfSkillEmphasis (emphasisEvents [i], Receiver);
					}

					TriggerStatusCasterDamege(Launcher,Receiver, NewRes);

					TriggerLayerEvent (Receiver, NewRes);
					// A status whose attribute scale names a skill resets that skill's CastCount
					// to 0.
					if (NewRes.StatusScale != null && NewRes.StatusScale.SkillID > 0) {
						IMRoleSkillCast skill = charModel.RoleStatus.SkillCastList.FirstOrDefault (s => s.SkillID == NewRes.StatusScale.SkillID);
						if (skill != null) {
							skill.CastCount = 0;
						}
					}

					//属性刷新
                    charModel.RoleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(charModel.RoleStatus, charModel);
					// The effect is skipped only when it is "eff_status_blind2" and the receiver
					// has EyeOfGod.
					if (Model.Effects != "eff_status_blind2" || !IsHaveCurrentStatusFunc (StatusFuncType.EyeOfGod, charModel)) {
						PlayStatusEffect (Receiver, Model.Effects, Model.ID, Model.EffectPlayPosition);
					}

					//顺序不能乱，要保证先添加buff再更新特效
					if (NewRes.effPositionType == EffectPlayPositionType.BoneNode) {
						UpdateBoneEffect (Receiver, NewRes);
					} else {
						UpdateStatusEffect (Receiver, NewRes);
					}
					// Priorities are compared only after the new entry's effect is placed, so it
					// takes part in the comparison.
					ComparePositionEffectPriority(Receiver);
					//获取得能量形态变换状态
					if (IsHaveCurStatusFunc (StatusFuncType.EnergyTransform, NewRes)) {
						TriggerEnergyTransform (Receiver);
					}
					//获取得技能替换间隔
					if (IsHaveCurStatusFunc (StatusFuncType.ReplaceSkill, NewRes)) {
						TriggerReplaceSkillWaitingTime(Receiver, Receiver.GetComponent<CharCtr>().GetCurrentPlayingAnimationClip());
					}
					TriggerEnableSkill (Receiver, NewRes);
					RoleStatusAdd (Receiver, StatusFuncType.LevelUpTrigger, NewRes);
					RoleStatusAdd (Receiver, StatusFuncType.AchievementTrigger, NewRes);
					RoleStatusAdd (Receiver, StatusFuncType.CharIllustrationTrigger, NewRes);
					RoleStatusAdd (Receiver, StatusFuncType.MaterialTrigger, NewRes);
					IsHaveCurStatusFunc (StatusFuncType.AddUseQECount, NewRes);
				}
			}
			// Reached after a refresh, a cooldown hit, a failed roll or a TimeStop rejection, but
			// not after the early returns above.
			GetStatusAddTime (Receiver, skillID);
		}

		/// <summary>
		/// 获得状态集分配ID
		/// </summary>
		/// <param name="Launcher">发起者</param>
		public static int GetNewStatusID(GameObject Launcher)
		{
			// Starts one above the largest model ID, then steps past IDs already used by the
			// launcher's entries. Example: max 120 with entries 121 and 122 gives 123. Max throws
			// if ECharStatusModel has no records.
			int id = LBase.ListAll<ECharStatusModel> ().Max (c => c.ID) + 1;
			int newID = id;
			CharStatusRes res = Launcher.GetComponent<CharInstanceModel>().m_CharStatusResList.FirstOrDefault(s=>s.MoldeID == newID);
			while (res != null) {
				newID++;
				res = Launcher.GetComponent<CharInstanceModel>().m_CharStatusResList.FirstOrDefault(s=>s.MoldeID == newID);
			}
			return newID;
		}

		/// <summary>
		/// 触发状态对施放者的伤害
		/// </summary>
		/// <param name="Launcher">施放者</param>
		/// <param name="Receiver">接受者</param>
		/// <param name="cRes">当前状态集实例</param>
		public static void TriggerStatusCasterDamege(GameObject Launcher, GameObject Receiver, CharStatusRes cRes)
		{
			// Self-applied statuses keep their previous InitDamage.
			if (Launcher == Receiver) {
				return;
			}
			bool isCrit = false;
			// Stores a Special-type damage value with arguments 0 and 1.0; the crit flag is
			// discarded.
			cRes.InitDamage = LFight.Damage(
				Launcher, Receiver, Launcher.GetComponent<CharInstanceModel>().RoleStatus,
				Receiver.GetComponent<CharInstanceModel>().RoleStatus, 0, 1.0f,
				AttackType.Special, out isCrit);
		}

		/// <summary>
		/// 执行状态绑定事件
		/// </summary>
		/// <param name="type">事件类型</param>
		/// <param name="statusID">状态所有者ID</param>
		/// <param name="Receiver">接收者 也就是执行对象</param>
		private static bool ExcuteStatusEvent(ModelType type, int statusID, GameObject Receiver, int layerCount=0)
		{
			List<EStatusEvent> statusEvents= null;
			string eventTypeName = type.ToString ();
			// Only trigger and loop events are also filtered by layer count; other types match on
			// type name and owner alone.
			if (type == ModelType.StatusTrigger || type == ModelType.StatusLoopEvent) {
				statusEvents = LObjectIndex.ListStatusEventByEventTypeAndOwnerIdAndLayer(eventTypeName, statusID, layerCount);
			} else {
				statusEvents = LObjectIndex.ListStatusEventByEventTypeAndOwnerId(eventTypeName, statusID);
			}
			// True means at least one event was run.
			if (statusEvents.Count > 0) {
				EventManager.ExcuteAllEvent<EStatusEvent> (statusEvents, Receiver);
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// 判定前后向传入参数，检查Sender是否满足攻击条件，符合IsAnd执行
		/// </summary>
		/// <param name="type">类型</param>
		/// <param name="Launcher">控制器</param>
		/// <param name="Recevier">接收者</param>
		/// <returns>是否复合条件</returns>
		public static bool IsJudgeForward(StatusFuncType type, GameObject Launcher, GameObject Recevier)
		{
			// Only the first matching entry's direction counts. With no matching entry the result
			// is false even when no direction would be required.
			List<CharStatusRes> statusResList = GetCharStatusInfo (type, Launcher);
			DirectionType needForward = DirectionType.None;
			// An entry with a null model leaves the direction at None, which JudgeFoward always
			// accepts.
			if (statusResList.Count > 0 && statusResList [0].GetModel () != null) {
				needForward = statusResList [0].GetModel ().isJudgeFoward;
			}
			//判定转向进行状态叠加
			if (statusResList.Count > 0 && JudgeFoward (Launcher, Recevier, needForward)) {
				return true;
			}

			return false;
		}

		public static bool JudgeFoward(GameObject Launcher, GameObject Recevier, DirectionType needForward){
			// Self-targeting and DirectionType.None always pass.
			if (Launcher == Recevier || needForward == DirectionType.None)
				return true;
			
			//判定转向进行状态叠加
			CharCtr launcherCtr = Launcher.GetComponent<CharCtr> ();
			CharCtr recevierCtr = Recevier.GetComponent<CharCtr> ();
			// Positive when the receiver stands at a greater x than the launcher.
			float distance = Recevier.transform.position.x - Launcher.transform.position.x;

			bool launForward = launcherCtr.GetCharStateParams ().IsCharForword;
			bool recForward = recevierCtr.GetCharStateParams ().IsCharForword;
			// While a turn animation plays, the stored facing is flipped, so the check uses the
			// direction the character is turning toward.
			if (launcherCtr.isPlayRurnTurn ()) {
				launForward = !launForward;
			}
			if (recevierCtr.isPlayRurnTurn ()) {
				recForward = !recForward;
			}

			// Example: receiver at greater x, launcher facing forward, receiver not. Forward
			// passes; Backward fails only in exactly this case. When both share the same x,
			// neither Forward nor Backward passes.
			if (distance > 0) {
				if (needForward == DirectionType.Forward && launForward && !recForward) {
					return true;
				} else if (needForward == DirectionType.Backward) {
					if (launForward && !recForward)
						return false;
					else
						return true;
				}
			} else if (distance < 0) {
				if (needForward == DirectionType.Forward && !launForward && recForward) {
					return true;
				} else if (needForward == DirectionType.Backward) {
					if (!launForward && recForward)
						return false;
					else
						return true;
				}
			}

			// Forward with facings that don't match the case, and any non-None value other than
			// Forward or Backward, fail here.
			return false;
		}
	}
}
