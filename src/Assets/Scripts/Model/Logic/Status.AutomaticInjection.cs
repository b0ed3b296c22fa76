/*
 * Heals a character that has the AutomaticInjection status once its HP drops to 20% of its life
 * limit or lower. It uses up one unit of the first shortcut-key item, heals by that item's
 * HPRecover share of the life limit, and shows the heal number and effect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;

namespace Assets.Scripts.Model.Logic {
	public partial class Status {
		/// <summary>
		/// 角色血量降低去检测一下是否已经低于20%
		/// </summary>
		/// <param name="recevier">挂载Status组件的角色GameObject</param>
		public static void AutomaticInjection(GameObject recevier)
		{
			if (recevier == null) return;
			CharInstanceModel model = recevier.GetComponent<CharInstanceModel>();
			if(model == null)return;		
			if (!model.IsHaveCurrentStatus(StatusFuncType.AutomaticInjection)) return;
			
			IMRole role = model.RoleStatus;
			// For example, with LifeLimit 1000 the injection fires only when CurHP is 200 or
			// below.
			if (role.CurHP > role.FightAttribute.LifeLimit * 0.2F) return;
			IMRoleShortcutKey key = role.ShortcutKeyList.FirstOrDefault();
			if (key == null) return;
			if (key.Num <= 0) return;
			EProps pEProps = LBase.Get<EProps>(key.PropsID);

			key.Num--;
			// The heal is LifeLimit times HPRecover, truncated to an int. For example, 1000 × 0.3
			// gives 300. It is applied through the current player's status.
			int cureHP = (int)(role.FightAttribute.LifeLimit * pEProps.HPRecover);
			LPlayerStatus.GetCurrentPlayerStatus().AddCurHP(cureHP);
			SkillEventsAct.HpFace(3, model.transform.position,cureHP,false,model.gameObject);
			Effect.PlayEffectByBindObj("Hprestore_now", model.gameObject, true);
		}


		static Dictionary<EffectPlayPositionType, List<CharStatusRes>> resGroup = new Dictionary<EffectPlayPositionType, List<CharStatusRes>>();
	}
}
