/*
 * Manages role status records: it finds saved records in StatusManager's RoleStatusList, builds
 * new ones from role and level config, and restores them onto scene objects. LoadStatus and
 * InitRoleData attach a status to a CharInstanceModel and then call RecalculateRoleAttribute,
 * which folds level, difficulty, equipment, boosts and buffs into the final fight attributes and
 * clamps HP and MP. Equipping, unmounting and levelling change the record first and then call that
 * recalculation again. The class also rolls and spawns drops, toggles equipment models and skill
 * casts, and reports upgrade progress. State is shared through static caches of the player object
 * and controller, and through the global status lists.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.DAL;
using System.Collections.Generic;
using System;
using Lemon;
using System.Linq;

namespace Assets.Scripts.Model.Logic
{
    public class LPlayerStatus
    {
        #region 静态字段        
        /// <summary>
        /// Name of the scene object that GetCurrentPlayer searches for. It is also the role-status
        /// name that FindPlayerStatus(CurrentPlayer) uses to reach the player's saved record.
        /// </summary>
        public static string CurrentPlayer = "Lachesis_Player";

        /// <summary>
        /// Cached player object, filled lazily by GetCurrentPlayer. The one-argument
        /// DemountEquipment overload reads this field directly, so it must have been filled before
        /// that call.
        /// </summary>
        public static GameObject player;

        /// <summary>
        /// Cached CharCtr of the player, filled lazily by GetCurrentPlayerCharCtr. It stays null
        /// while no player object exists.
        /// </summary>
        public static CharCtr playerCtr;

        public static GameObject GetCurrentPlayer()
        {
            // Unity's overloaded null check also treats a destroyed object as null, so after the
            // player object is destroyed the next call searches the scene again.
            if (player == null)
            {
                player = GameObject.Find(CurrentPlayer);
            }
            return player;
        }
        public static CharCtr GetCurrentPlayerCharCtr()
        {
            if (playerCtr == null)
            {
                GameObject curPlayerObj = GetCurrentPlayer();
                // Unity's implicit bool conversion is false for a missing or destroyed object, so
                // the component is fetched only when a live player was found. Otherwise null is
                // returned and the next call tries again.
                if (curPlayerObj)
                {
                    playerCtr = curPlayerObj.GetComponent<CharCtr>();
                }
            }
            return playerCtr;
        }
        /// <summary>
        /// Recent damage samples for S5HurtCheck. Each entry holds the time it was taken and the
        /// absolute HP change.
        /// </summary>
        private static List<PlayerTimeHurt> TimeHurtPool = new List<PlayerTimeHurt>();
        #endregion

        #region 外置基本方法

        /// <summary>
        /// 获取当前角色状态
        /// </summary>
        /// <returns></returns>
        public static IMRole GetCurrentPlayerStatus()
        {
            // Returns the first role status whose RoleID equals this fixed ID, or null when the
            // save has none. Most player-facing helpers below reach the player's record through
            // here.
            return FindPlayerStatusByID(540);
        }

        /// <summary>
        /// 检查游戏状态内是否有目标角色的状态
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsHavePlayerStatus(string name)
        {


            // With the status manager disabled, no role is reported present, which sends
            // LoadStatus down its create-new branch.
            if (!StatusManager.Instance.Enable)
            {
                return false;
            }
            // This match ignores case, while FindPlayerStatus compares case-sensitively. A name
            // that differs only in case therefore counts as present here but is not returned
            // there.
            return StatusManager.Instance.GStatus.RoleStatusList.Any(c => string.Compare(c.Name, name, true) == 0);
        }

        /// <summary>
        /// 根据角色名查找目标游戏状态
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IMRole FindPlayerStatus(string name)
        {
            // Linear scan in list order. The first record with an exactly equal name wins, and
            // null is returned when none matches.
            for (int i = 0; i < StatusManager.Instance.GStatus.RoleStatusList.Count; i++)
            {
                if (StatusManager.Instance.GStatus.RoleStatusList[i].Name.CompareTo(name) == 0)
                {
                    return StatusManager.Instance.GStatus.RoleStatusList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 根据角色ID查找目标游戏状态
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static IMRole FindPlayerStatusByID(int id)
        {
            var status = StatusManager.Instance.GStatus.RoleStatusList;
            // Linear scan that returns the first record with a matching RoleID, or null for an
            // empty list or an unknown ID.
            for (int i = 0; i < status.Count; i++)
            {
                IMRole role = status[i];
                if (role.RoleID == id)
                {
                    return role;
                }
            }
            return null;
        }

        /// <summary>
        /// 改变角色的坐标
        /// </summary>
        /// <param name="name"></param>
        /// <param name="position"></param>
        public static void ChangePlayerPosition(string name, Vector3 position, bool isForword)
        {
            // Writes only to the saved record; the scene object is not moved. Nothing happens when
            // the manager is disabled or the name is unknown.
            if (!StatusManager.Instance.Enable)
            {
                return;
            }
            IMRole roleStatus = FindPlayerStatus(name);
            if (roleStatus == null)
            {
                return;
            }
            roleStatus.PositionX = position.x;
            roleStatus.PositionY = position.y;
            roleStatus.PositionZ = position.z;
            roleStatus.IsForword = isForword;
        }

        /// <summary>
        /// 给角色装备武器
        /// </summary>
        /// <param name="playerStatus"></param>
        /// <param name="roleConfig"></param>
        public static void InitEquipment(IMRole playerStatus, ERole roleConfig)
        {
            // The other-weapon list is rebuilt as exactly two empty slots, bound to Skill1 and
            // Skill2, before any starting item is handled. EquipmentOtherWeapon below therefore
            // always finds a slot to fill.
            playerStatus.OtherWeaponList.Clear();
            playerStatus.OtherWeaponList.Add(new IMRoleOtherWeapon() { KeyCode = InputCode.Skill1 });
            playerStatus.OtherWeaponList.Add(new IMRoleOtherWeapon() { KeyCode = InputCode.Skill2 });

            if (!string.IsNullOrEmpty(roleConfig.InitEquipment))//装备初始武器
            {
                // InitEquipment holds props IDs separated by '|'. An input such as "12||30" splits
                // into three parts, and the empty middle part is skipped.
                string[] equipments = roleConfig.InitEquipment.Split('|');
                for (int i = 0; i < equipments.Length; i++)
                {
                    string propsIDStr = equipments[i];
                    if (!string.IsNullOrEmpty(propsIDStr))
                    {
                        EProps props = LBase.Get<EProps>(Utility.ToInt(propsIDStr));

                        // Every listed item is first granted into the bag, whatever its type.
                        // Equipment is then mounted from that bag entry, while MChip pieces stay
                        // in the bag.
                        LPlayerPropsStatus.GetProps(Utility.ToInt(propsIDStr));

                        // Equipment other than MChip maps its part to the slot of the same name. A
                        // part not listed in the switch leaves the slot as None.
                        if (props.Type == PropsType.Equipment && props.EquippedPart != EquipmentType.MChip)
                        {
                            EquipmentSlot slot = EquipmentSlot.None;
                            switch (props.EquippedPart)
                            {
                                case EquipmentType.Body:
                                    slot = EquipmentSlot.Body;
                                    break;
                                case EquipmentType.Boots:
                                    slot = EquipmentSlot.Boots;
                                    break;
                                case EquipmentType.Weapon:
                                    slot = EquipmentSlot.Weapon;
                                    break;
                                case EquipmentType.Fashion:
                                    slot = EquipmentSlot.Fashion;
                                    break;
                                case EquipmentType.Hair:
                                    slot = EquipmentSlot.Hair;
                                    break;
                            }
                            // An item is mounted only while its slot is still empty, so when two
                            // starting items share a slot the first in the list is worn and the
                            // other stays in the bag. UseProps receives the bag entry's unique ID,
                            // which is looked up by props ID after the grant above.
                            if (!playerStatus.EquipmentList.Any(c => c.Slot == slot))
                            {
                                LPlayerPropsStatus.UseProps(playerStatus.PropsList.FirstOrDefault(c => c.PropID == Utility.ToInt(propsIDStr)).ID, slot);//装备道具
                            }
                        }
                        else if (props.Type == PropsType.OtherWeapon)//其他武器
                        {
                            // Other weapons are slotted with the default location, which takes the
                            // first empty slot of the two created above.
                            EquipmentOtherWeapon(playerStatus, props.ID);
                        }
                    }
                }
            }

        }


        /// <summary>
        /// 给角色初始Buffers
        /// </summary>
        /// <param name="roleConfig"></param>
        public static void InitBuffs(GameObject receiver, ERole roleConfig)
        {
            // InitBuffs is also '|'-separated. Each non-empty part must parse as an integer,
            // because Convert.ToInt32 throws on anything else. The receiver is passed as both
            // source and target of each status.
            if (!string.IsNullOrEmpty(roleConfig.InitBuffs))
            {
                string[] charStatus = roleConfig.InitBuffs.Split('|');
                foreach (string statusIDStr in charStatus)
                {
                    if (!string.IsNullOrEmpty(statusIDStr))
                    {
                        Status.AddStatusToChar(receiver, receiver, Convert.ToInt32(statusIDStr));
                    }
                }
            }
        }



        /// <summary>
        /// Gives the status one upgrade record for each upgradable equipment or other-weapon sign
        /// name. Several props can share a SignName, but each new record is added to
        /// EquipmentUpgradeList inside the loop, so the Any check below limits each sign name to
        /// one record. That record comes from the first qualifying props in ListAll order. Existing
        /// records are left untouched, so calling this on a loaded save only adds records for newly
        /// configured props.
        /// </summary>
        private static void ResetEquipmentUpgrade(IMRole playerStatus)
        {
            IEnumerable<EProps> propsList = LBase.ListAll<EProps>();
            IEnumerable<EWeaponUpgrade> weaponUpgradeList = LBase.ListAll<EWeaponUpgrade>();
            foreach (EProps props in LBase.ListAll<EProps>().Where(c => c.Type == PropsType.Equipment || c.Type == PropsType.OtherWeapon))
            {
                if (props.IsDisable)
                {
                    continue;
                }
                if (playerStatus.EquipmentUpgradeList.Any(c => c.PropsSignal == props.SignName))
                {
                    continue;
                }
                // An MChip counts as upgradable only when at least two props share its SignName,
                // the other entries being its further levels. A chip with a single props entry
                // gets no record.
                if (props.Type == PropsType.Equipment && props.EquippedPart == EquipmentType.MChip && propsList.Count(c => c.SignName == props.SignName) <= 1)
                {
                    continue;
                }

                // Weapons and other weapons need an EWeaponUpgrade row with the same sign name
                // before they get a record.
                if (((props.Type == PropsType.Equipment && props.EquippedPart == EquipmentType.Weapon) || props.Type == PropsType.OtherWeapon) && !weaponUpgradeList.Any(c => c.PropsSignal == props.SignName))
                {
                    continue;
                }


                IMRoleEquipmentUpgrade equipmentUpgrade = new IMRoleEquipmentUpgrade()
                {
                    Type = props.EquippedPart,
                    PropsID = props.ID,
                    PropsSignal = props.SignName,
                    AttackAddition = 0.0f,
                    Level = 1,
                    CurrentUse = 0.0f
                };
                // Both weapon kinds are stored with Type Weapon and told apart by SubType: 1 for
                // an equipped weapon, 2 for an other weapon. Other equipment keeps its
                // EquippedPart as Type.
                if ((props.Type == PropsType.Equipment && props.EquippedPart == EquipmentType.Weapon) || props.Type == PropsType.OtherWeapon)
                {
                    equipmentUpgrade.Type = EquipmentType.Weapon;
                    if (props.Type == PropsType.OtherWeapon)
                    {
                        equipmentUpgrade.SubType = 2;
                    }
                    else
                    {
                        equipmentUpgrade.SubType = 1;
                    }
                }
                playerStatus.EquipmentUpgradeList.Add(equipmentUpgrade);

            }
        }

        #endregion

        #region 构建状态
        /// <summary>
        /// 加载游戏存档
        /// </summary>
        /// <param name="player">玩家</param>
        public static void LoadStatus(GameObject player)
        {
            // The role status is keyed by the name of the CharCtr's object, while the config is
            // looked up by m_RoleName.
            CharCtr command = player.GetComponent<CharCtr>();
            string name = command.name;
            IMRole playerStatus = null;
            ERole roleConfig = GetBaseInfo(command.m_RoleName);
            // For a new save, the record is built from config, joins RoleStatusList and receives
            // its starting items; CurHP is set only after equipment is on. For a loaded save,
            // skills and upgrade records are refreshed from config, and the stored position and
            // passive statuses are reapplied.
            if (!IsHavePlayerStatus(name))//如果没有记录过角色状态,则新建一个记录
            {
                playerStatus = CreateRoleStatus(player, name, command.m_RoleName);
                StatusManager.Instance.GStatus.RoleStatusList.Add(playerStatus);
                InitEquipment(playerStatus, roleConfig);
                LUpgradeFunctional.Init();
                // LifeLimit here is whatever FightAttribute holds after CreateRoleStatus and the
                // equipping above. The full recalculation at the end of the method then clamps
                // CurHP to the final limit.
                playerStatus.CurHP = playerStatus.FightAttribute.LifeLimit;//设置起始血量

                ResetEquipmentUpgrade(playerStatus);
                playerStatus.Gold = roleConfig.InitGold;
            }
            else                                    //取已存在角色状态
            {
                playerStatus = FindPlayerStatus(name);

                LUpgradeFunctional.AttachNotInit();
                ReSetInitSkillCast(playerStatus, command.m_RoleName);
                ResetEquipmentUpgrade(playerStatus);
                // A dead player is destroyed and the method returns at once, so none of the setup
                // below runs for it, including the CharInstanceModel link.
                if (playerStatus.IsDead) //玩家角色死亡，销毁
                {
                    Utility.Destroy(player);
                    return;
                }
                // In a DLC level the object keeps its scene placement instead of the saved
                // coordinates.
                if (!LMapStatus.IsInDlcLevel)
                {
                    player.transform.position = new Vector3((float)playerStatus.PositionX, (float)playerStatus.PositionY, (float)playerStatus.PositionZ);
                }
                command.InitCharForword();

                // Passive-skill statuses are cleared and rebuilt from PassiveSkillsList. Each ID
                // is paired with the first props whose SkillIDs string equals that single ID.
                // Props listing several IDs joined by '|' cannot equal it, so such skills are
                // applied with props ID 0.
                Status.ClearCharAllStatusAboutPassiveSkill(player);

                var passiveSkillList = LBase.ListAll<EProps>();
                foreach (var pid in playerStatus.PassiveSkillsList)
                {
                    EProps props = passiveSkillList.FirstOrDefault(c => c.SkillIDs == pid.ToString());
                    Status.AddStatusForPassiveSkill(player, pid, props == null ? 0 : props.ID);
                }
                //刷新被动技能状态
            }
            // Extra jumps beyond the first: triple jump gives 2, double jump 1, neither 0. Triple
            // jump wins when both flags are set.
            command.m_ExtraJumpingLimit = playerStatus.CanTripleJump ? 2 : (playerStatus.CanTwiceJump ? 1 : 0);
            CharInstanceModel charInstanceModel = player.GetComponent<CharInstanceModel>();
            // The model component is added on demand and given the status before the recalculation
            // below, because that recalculation reads and clamps CharInstanceModel.RoleStatus.
            if (charInstanceModel == null)
            {
                charInstanceModel = player.AddComponent<CharInstanceModel>();
            }

            charInstanceModel.RoleStatus = playerStatus;
            // Entering a DLC level strips every bag item whose config is not Equipment; items with
            // no config are kept. Removal goes through a separate list because a List cannot be
            // modified while it is being enumerated.
            if (LMapStatus.IsInDlcLevel)
            {
                List<IMRoleProps> prosRemoveList = new List<IMRoleProps>();
                foreach (IMRoleProps imProps in charInstanceModel.RoleStatus.PropsList)
                {
                    EProps props = LBase.Get<EProps>(imProps.PropID);
                    if (props != null && props.Type != PropsType.Equipment)
                    {
                        prosRemoveList.Add(imProps);
                    }
                }
                foreach (IMRoleProps removePros in prosRemoveList)
                {
                    charInstanceModel.RoleStatus.PropsList.Remove(removePros);
                }

            }

            charInstanceModel.RoleStatus.FightAttribute = RecalculateRoleAttribute(charInstanceModel.RoleStatus, charInstanceModel);
            // The skill controller receives the same list object as the status, so enabling or
            // adding casts through either one is visible to both.
            player.GetComponent<CharSkillCtr>().SkillCastList = playerStatus.SkillCastList;
            LPlayerPropsStatus.InitFashion();//穿上时装


        }

        /// <summary>
        /// 初始化角色状态
        /// </summary>
        /// <param name="charObj">目标GameObject</param>
        public static void InitRoleData(GameObject charObj, int level = 1)
        {
            // Builds a fresh status for a character that has no saved record; nothing is added to
            // RoleStatusList. The method returns without change when the role name has no config.
            CharCtr command = charObj.GetComponent<CharCtr>();
            string roleName = command.m_RoleName;
            if (GetBaseInfo(roleName) == null)
            {
                return;
            }
            CharInstanceModel charInstanceModel = charObj.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                charInstanceModel = charObj.AddComponent<CharInstanceModel>();
            }
            // The status is stored on the model before RecalculateRoleAttribute runs, because that
            // method reads and clamps CurHP and CurMP through charInstanceModel.RoleStatus.
            charInstanceModel.RoleStatus = CreateRoleStatus(charObj, ((UnityEngine.Object)charObj).name, roleName, level);
            charInstanceModel.RoleStatus.FightAttribute = RecalculateRoleAttribute(charInstanceModel.RoleStatus, charInstanceModel);
            charInstanceModel.RoleStatus.PositionX = charObj.transform.position.x;
            charInstanceModel.RoleStatus.PositionY = charObj.transform.position.y;
            charInstanceModel.RoleStatus.PositionZ = charObj.transform.position.z;
            // CurHP starts at the recalculated limit, so difficulty and equipment scaling are
            // already included.
            charInstanceModel.RoleStatus.CurHP = charInstanceModel.RoleStatus.FightAttribute.LifeLimit;
            if (command != null)
            {
                CharSkillCtr skillCtr = charObj.GetComponent<CharSkillCtr>();
                if (skillCtr == null)
                {
                    skillCtr = charObj.AddComponent<CharSkillCtr>();
                }
                // GetInitSkillCast builds a new list on each call, so the skill controller's list
                // is a separate object from the one CreateRoleStatus stored on the status.
                skillCtr.SkillCastList = LPlayerStatus.GetInitSkillCast(roleName);
            }
        }
        #endregion

        #region 角色经验相关
        /// <summary>
        /// 改变经验值
        /// </summary>
        /// <param name="name">角色名</param>
        /// <param name="exp">经验值</param>
        public static bool ChangeExp(string name, int exp, CharInstanceModel charInstanceModel)
        {
            // The model's status is preferred; the name lookup is used only when no model or no
            // status is given.
            IMRole roleStatus = charInstanceModel != null && charInstanceModel.RoleStatus != null ? charInstanceModel.RoleStatus : FindPlayerStatus(name);
            // Zero or negative gains are rejected without touching Experience.
            if (roleStatus == null || exp <= 0)
            {
                return false;
            }
            // Experience is a running total; each level's Exp is the total needed to reach it.
            roleStatus.Experience += exp;
            bool upgraded = false;
            // PlayerUpgrade raises at most one level per call, so the loop repeats until the next
            // threshold is not met. Example: a role at level 1 whose total reaches 250 rises to
            // level 3 and returns true when levels 2 to 4 need 100, 200 and 300.
            while (PlayerUpgrade(roleStatus, charInstanceModel))
            {
                upgraded = true;
            }
            return upgraded;
        }

        /// <summary>
        /// 角色升级
        /// </summary>
        /// <param name="roleStatus"></param>
        public static bool PlayerUpgrade(IMRole roleStatus, CharInstanceModel charInstanceModel)
        {
            // Returns false when the status is null, the role has no config, or there is no row
            // for the next level. The missing row is what ends the ChangeExp loop at the top
            // level.
            if (roleStatus == null)
            {
                return false;
            }
            ERole role = GetBaseInfo(roleStatus.RoleID);
            if (role == null)
            {
                Debug.Log("can not find data of role id:" + roleStatus.RoleID);
                return false;
            }
            ERoleLevel levelModel = role.LevelModelList.FirstOrDefault(c => c.Level == (roleStatus.Level + 1));    //保证读取到的checkExp为下一级所需要的经验
            if (levelModel == null)
            {
                return false;
            }
            // Experience is not reduced on level-up, so the next call compares the same total
            // against the following level's threshold.
            if (roleStatus.Experience < levelModel.Exp)
            {
                return false;
            }
            roleStatus.Level = levelModel.Level;//设置当前角色的等级为下一级
            // charInstanceModel must be non-null on this path, since both the recalculation and
            // the level-up trigger read its game object.
            roleStatus.FightAttribute = RecalculateRoleAttribute(roleStatus, charInstanceModel);
            roleStatus.ChangeCurHP(roleStatus.FightAttribute.LifeLimit);
            // Each level gained also adds one mastery point.
            ChangeMastery(1);
            LGuide.Guide("FirstGetSkill", LLanguageInfo.GetValue("FirstUpgrade"));
            Status.RoleStatusTrigger(charInstanceModel.gameObject, StatusFuncType.LevelUpTrigger);

            return true;
        }




        #endregion

        #region 角色装备相关
        /// <summary>
        /// 替换装备
        /// </summary>
        /// <param name="rolePropsID">角色背包中道具的唯一ID</param>
        /// <param name="slot">装备槽位</param>
        /// <returns></returns>
        public static IMRoleEquipment ChangeEquipment(string rolePropsID, EquipmentSlot slot)
        {
            // Works on the scene object and status found through CurrentPlayer, not the cached
            // field. rolePropsID is the bag entry's unique ID, not the props config ID.
            GameObject player = GameObject.Find(CurrentPlayer);
            CharInstanceModel charInstanceModel = player.GetComponent<CharInstanceModel>();
            IMRole playerStatus = FindPlayerStatus(CurrentPlayer);
            IMRoleProps roleProps = playerStatus.PropsList.FirstOrDefault(c => c.ID == rolePropsID);
            IMRoleEquipment unloadEquipment = null;
            EProps props = null;
            props = LBase.Get<EProps>(roleProps.PropID);
            // Only Equipment props can be mounted; anything else returns null with nothing
            // changed.
            if (props.Type != PropsType.Equipment)
            {
                return null;
            }
            // A specific slot must match the item's part. For example, a Boots item may go to None
            // or Boots but not to Weapon. A None slot is accepted for any part.
            if (slot != EquipmentSlot.None && props.EquippedPart == EquipmentType.MChip && slot != EquipmentSlot.MChip
                || slot != EquipmentSlot.None && props.EquippedPart == EquipmentType.Body && slot != EquipmentSlot.Body
                || slot != EquipmentSlot.None && props.EquippedPart == EquipmentType.Boots && slot != EquipmentSlot.Boots
                || slot != EquipmentSlot.None && props.EquippedPart == EquipmentType.Weapon && slot != EquipmentSlot.Weapon
                || slot != EquipmentSlot.None && props.EquippedPart == EquipmentType.Fashion && slot != EquipmentSlot.Fashion
                || slot != EquipmentSlot.None && props.EquippedPart == EquipmentType.Hair && slot != EquipmentSlot.Hair)
            {
                return null;
            }

            unloadEquipment = playerStatus.EquipmentList.FirstOrDefault(c => c.Slot == slot);
            // Except in the MChip slot, the item already in the slot goes back to the bag first.
            // In the MChip slot the existing chip stays mounted and the new one is added alongside
            // it.
            if (slot != EquipmentSlot.MChip)
            {
                DemountEquipment(playerStatus, unloadEquipment, true);
            }
            // CurHP is saved before any change so it can be put back after unmounting and
            // remounting. It is only restored when it was above zero.
            int hp = playerStatus.CurHP;
            // One unit is taken from the bag stack, and the entry is removed when the count
            // reaches zero. roleProps and the entry found here are the same bag item.
            playerStatus.PropsList.FirstOrDefault(c => c.ID == rolePropsID).Num--;
            if (roleProps.Num == 0)
            {
                playerStatus.PropsList.Remove(roleProps);
            }
            Status.UpdateStatusTime(player, charInstanceModel, false);
            // The mounted record copies the bag entry's attributes, quality, level and intensify
            // log, so DemountEquipment can rebuild an identical bag item later.
            IMRoleEquipment RoleEquipment = new IMRoleEquipment()
            {
                PropsID = roleProps.PropID,
                PropsPassiveSkillIDs = props.SkillIDs,
                Attribute = roleProps.Attribute,
                Slot = slot,
                Type = props.EquippedPart,
                Quality = roleProps.quality,
                Level = roleProps.Level,
                IntensifyMaterialLog = roleProps.IntensifyMaterialLog,
                Pow = props.Pow,
            };
            playerStatus.EquipmentList.Add(RoleEquipment);
            #region 装备技能
            // Each '|'-separated passive skill of the item is added as equipment-sourced.
            // DemountEquipment later removes them through the copy kept in PropsPassiveSkillIDs.
            if (!string.IsNullOrEmpty(props.SkillIDs))
            {
                foreach (string skillIDStr in props.SkillIDs.Split('|'))
                {
                    AddPassiveSkills(skillIDStr.ToInt(), roleProps.PropID, true);
                }
            }
            #endregion

            #region 装备外观替换
            MountEquipmentPosition(player, player.GetComponent<CharCtr>().m_RoleName.ToLower(), props.EquippedPart, props.EquipmentName);
            #endregion

            #region 武器技能替换原始技能
            // Equipping a weapon enables the skill casts tied to its EquipmentName and disables
            // those tied to any other weapon. Casts with no WeaponName are left as they are.
            if (props.EquippedPart == EquipmentType.Weapon)
            {
                foreach (var skillCast in playerStatus.SkillCastList)
                {
                    if (string.IsNullOrEmpty(skillCast.WeaponName))
                    {
                        continue;
                    }
                    if (skillCast.WeaponName == props.EquipmentName)
                    {
                        skillCast.IsEnable = true;
                    }
                    else
                    {
                        skillCast.IsEnable = false;
                    }
                }
            }
            #endregion
            // The saved HP is restored before the final recalculation, which clamps it to the new
            // LifeLimit if the limit dropped.
            if (hp > 0)
            {
                playerStatus.CurHP = hp;
            }
            playerStatus.FightAttribute = RecalculateRoleAttribute(playerStatus, charInstanceModel);
            Status.UpdateStatusTime(player, charInstanceModel, false);
            return RoleEquipment;
        }

        /// <summary>
        /// 刷新角色外观
        /// </summary>
        /// <param name="player"></param>
        public static void RefreshPlayerFigure(GameObject player)
        {
            // Reads the equipment list and role name of the current player but applies the visuals
            // to the object passed in. Each mounted item re-runs MountEquipmentPosition, so the
            // last item of a given part decides which model shows.
            IMRole playerStatus = GetCurrentPlayerStatus();
            string roleName = GetCurrentPlayer().GetComponent<CharCtr>().m_RoleName.ToLower();
            List<IMRoleEquipment> equipmentList = GetCurrentPlayerStatus().EquipmentList;
            for (int i = 0; i < equipmentList.Count; i++)
            {
                EProps props = LBase.Get<EProps>(equipmentList[i].PropsID);
                MountEquipmentPosition(player, roleName, props.EquippedPart, props.EquipmentName);
            }
        }

        public static void ReadBook(int propsID)
        {
        }

        /// <summary>
        /// 关闭所有时装
        /// </summary>
        /// <param name="obj"></param>
        public static void CloseAllFashionOrHairOrWeapon(GameObject obj)
        {
            // The true argument includes inactive children. Every node whose name starts with one
            // of the three prefixes is hidden, and the prefix check is case-sensitive.
            var children = obj.GetComponentsInChildren<Transform>(true);
            foreach (Transform childTransform in children)
            {
                if (childTransform.name.StartsWith("Lachesis_Fashion") || childTransform.name.StartsWith("Lachesis_Hair") || childTransform.name.StartsWith("Lachesis_weapon"))
                {
                    childTransform.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 装备位样式更新
        /// </summary>
        /// <param name="obj">目标GameObject</param>
        /// <param name="equipmentPosition">装备位置枚举</param>
        /// <param name="propID">装备ID</param>
        private static void MountEquipmentPosition(GameObject obj, string charname, EquipmentType equipmentPosition, string name)
        {

            // Body and MChip parts have no model toggling, so they return early, as does a null
            // object.
            if (obj == null)
            {

                return;
            }
            if (equipmentPosition == EquipmentType.Body)
            {
                return;
            }
            if (equipmentPosition == EquipmentType.MChip)
            {
                return;
            }
            if (equipmentPosition == EquipmentType.Weapon && string.IsNullOrEmpty(name))
            {
                name = "GP01";
            }
            // Matching ignores case because both sides are lower-cased. Example: charname
            // "lachesis", part Weapon and name "GP01" give the part prefix "lachesis_weapon_" and
            // the model prefix "lachesis_weapon_gp01". Children starting with the part prefix are
            // shown only if they also start with the model prefix, so the other weapon models are
            // hidden. Children outside the part prefix are untouched.
            var partPrefix = charname + "_" + equipmentPosition.ToString().ToLower() + "_";
            var modelPrefix = partPrefix + name;
            modelPrefix = modelPrefix.ToLower();
            var children = obj.GetComponentsInChildren<Transform>(true);
            foreach (Transform childTransform in children)
            {
                if (childTransform.name.ToLower().StartsWith(partPrefix))
                {
                    if (childTransform.name.ToLower().StartsWith(modelPrefix))
                    {
                        childTransform.gameObject.SetActive(true);
                    }
                    else
                    {
                        childTransform.gameObject.SetActive(false);
                    }
                }
            }


        }

        /// <summary>
        /// 卸载装备
        /// </summary>
        /// <param name="roleEquipment">角色已装备的装备</param>
        /// <param name="backToBag">是否回到背包中</param>
        /// <returns>卸载出来的装备</returns>
        public static IMRoleProps DemountEquipment(IMRole playerStatus, IMRoleEquipment roleEquipment, bool backToBag)
        {
            // A null record returns null with nothing changed, which is how ChangeEquipment
            // handles an empty slot.
            if (roleEquipment == null)
            {
                return null;
            }
            playerStatus.EquipmentList.Remove(roleEquipment);
            #region 取消装备技能
            if (!string.IsNullOrEmpty(roleEquipment.PropsPassiveSkillIDs))
            {
                foreach (string skillIDStr in roleEquipment.PropsPassiveSkillIDs.Split('|'))
                {
                    // Each linked passive skill is removed once, matching the single add made for
                    // it in ChangeEquipment.
                    RemovePassiveSkills(skillIDStr.ToInt(), true);
                }
            }
            #endregion


            IMRoleProps roleProps = null;
            // Without backToBag the item is simply dropped from the record, as UninstallAllChip
            // relies on. When it is returned, the new bag entry goes to the front of the status
            // found through CurrentPlayer, carries the stored values, and records the current gate
            // ID, or 0 when no gate is active.
            if (backToBag)
            {
                EProps props = LBase.Get<EProps>(roleEquipment.PropsID);
                IMRole roleStatus = FindPlayerStatus(CurrentPlayer);
                EGate egate = LMapStatus.GetCurrentGate();
                roleProps = new IMRoleProps()
                {
                    PropID = roleEquipment.PropsID,
                    Type = props.Type,
                    EquippedPart = props.EquippedPart,
                    IsNew = false,
                    Num = 1,
                    GetTime = DateTime.Now,
                    quality = roleEquipment.Quality,
                    Level = roleEquipment.Level,
                    Attribute = roleEquipment.Attribute,
                    IntensifyMaterialLog = roleEquipment.IntensifyMaterialLog,
                    GateID = egate != null ? egate.ID : 0


                };
                roleStatus.PropsList.Insert(0, roleProps);
            }
            return roleProps;
        }

        /// <summary>
        /// 卸载装备
        /// </summary>
        /// <param name="roleEquipment">角色已装备的装备</param>
        /// <param name="backToBag">是否回到背包中</param>
        /// <returns>卸载出来的装备</returns>
        public static IMRoleProps DemountEquipment(IMRoleEquipment roleEquipment, bool backToBag = true)
        {
            // Wraps the core overload for the current player and then recalculates attributes and
            // refreshes status timing. It reads the cached player field, so GetCurrentPlayer must
            // have filled it first.
            IMRole playerStatus = GetCurrentPlayerStatus();
            CharInstanceModel charInstanceModel = player.GetComponent<CharInstanceModel>();
            IMRoleProps roleProps = DemountEquipment(playerStatus, roleEquipment, backToBag);
            playerStatus.FightAttribute = RecalculateRoleAttribute(playerStatus, charInstanceModel);
            Status.UpdateStatusTime(player, charInstanceModel, false);
            return roleProps;
        }

        #endregion

        #region 角色基本信息

        /// <summary>
        /// 创建角色游戏状态
        /// </summary>
        /// <param name="name"></param>
        /// <param name="roleName"></param>
        /// <returns></returns>
        public static IMRole CreateRoleStatus(GameObject charObj, string name, string roleName, int level = 1)
        {
            // Builds a status from config alone. Skill casts come from GetInitSkillCast and the
            // base FightAttribute from the role config; the level row then overwrites attack,
            // defence, HP limit, tolerance, sunder and regeneration.
            IMRole playerStatus = new IMRole()
            {
                Name = name,
            };

            #region 读取基本配置

            ERole roleObj = GetBaseInfo(roleName);//读取角色配置
            playerStatus.RoleID = roleObj.ID;
            playerStatus.Species = roleObj.Species;

            playerStatus.SideNum = roleObj.SideNum;
            playerStatus.DramaCamp = roleObj.DramaCamp;
            playerStatus.SkillCastList = GetInitSkillCast(roleName);
            playerStatus.BulidGroupCastSkill();
            if (roleObj.FightAttribute == null)
            {
                Debug.Log(roleName + " not find FightAttribute!");
            }
            playerStatus.FightAttribute = roleObj.FightAttribute.ConvertToStatus();
            // CurMP starts at the config's EnergyLimit, before any level row or recalculation.
            playerStatus.CurMP = roleObj.FightAttribute.EnergyLimit;
            // The row for the requested level is used, falling back to the first row in the list
            // when that level is missing. The status then takes that row's own level.
            ERoleLevel roleLevel = roleObj.LevelModelList.FirstOrDefault(c => c.Level == level); //读取第一级的数值，设置初始属性

            if (roleLevel == null)
            {
                roleLevel = roleObj.LevelModelList.FirstOrDefault();
            }
            if (roleLevel == null)
            {
                Debug.Log(roleName + " not find roleLevel!");
            }

            playerStatus.Level = roleLevel.Level;
            playerStatus.FightAttribute.Attack = roleLevel.BaseAttack;
            playerStatus.FightAttribute.Defend = roleLevel.BaseDefend;
            playerStatus.FightAttribute.LifeLimit = roleLevel.HPMax;
            playerStatus.FightAttribute.Tolerance = roleLevel.Tolerance;
            playerStatus.FightAttribute.Sunder = roleLevel.Sunder;
            playerStatus.FightAttribute.LifeRevertSpeed = roleLevel.HPRevertSpeed;
            playerStatus.FightAttribute.EnergyRevertSpeed = roleLevel.MPRevertSpeed;
            playerStatus.ChangeCurHP(roleLevel.HPMax);
            #endregion
            return playerStatus;
        }

        public static void ReloadCharLevel(GameObject charObj)
        {
            // Reapplies the level row to a spawned character's status and rescales non-player
            // stats for difficulty. A GrowthModel on the AI controller overrides the role config's
            // level list.
            IMRole playerStatus = charObj.GetComponent<CharInstanceModel>().RoleStatus;
            ERole roleObj = LBase.Get<ERole>(playerStatus.RoleID);
            AIContorller receiver = charObj.GetComponent<AIContorller>();
            List<ERoleLevel> levelModelList = null;            


            if (receiver != null && !string.IsNullOrWhiteSpace(receiver.GrowthModel))
            {
                levelModelList = LObjectIndex.ListRoleLevelByModelName(receiver.GrowthModel);
            }
            else
            {
                levelModelList = roleObj.LevelModelList;
            }
            ERoleLevel roleLevel = levelModelList.FirstOrDefault(c => c.Level == playerStatus.Level); //读取第一级的数值，设置初始属性
            // In a DLC level the level-1 row is used whatever level is stored, and the status
            // level is reset to 1.
            if(LMapStatus.IsInDlcLevel)
            {
                roleLevel = levelModelList.FirstOrDefault(c => c.Level == 1) ; 
            }
            playerStatus.Level = roleLevel.Level;
            playerStatus.FightAttribute.Attack = roleLevel.BaseAttack;
            playerStatus.FightAttribute.Defend = roleLevel.BaseDefend;
            playerStatus.FightAttribute.LifeLimit = roleLevel.HPMax;
            playerStatus.FightAttribute.Tolerance = roleLevel.Tolerance;
            playerStatus.FightAttribute.Sunder = roleLevel.Sunder;
            playerStatus.FightAttribute.LifeRevertSpeed = roleLevel.HPRevertSpeed;
            playerStatus.FightAttribute.EnergyRevertSpeed = roleLevel.MPRevertSpeed;
            playerStatus.ChangeCurHP(roleLevel.HPMax);
            IMRoleAttribute attribute = playerStatus.FightAttribute;
            // Player roles keep the raw level values. Other roles are scaled: in DLC by the
            // level-number formula, elsewhere by the current gate's difficulty. Bosses outside DLC
            // keep a factor of 1.
            if (roleObj.Type != CharType.Player)
            {
                float lifedifficulty = 1f;
                float defenddifficulty = 1f;
                float attackdifficulty = 1f;
                if (LMapStatus.IsInDlcLevel)
                {
                    // At DLC level 1 the (DlcLevelNum - 1) / 10 term is zero, so life is 0.4,
                    // defence 0.8 and attack 0.5 of the row values. Each factor then grows with
                    // that term.
                    lifedifficulty = (LMapStatus.DlcLevelNum - 1) / 10 * 0.6f + 0.4f;
                    defenddifficulty = (LMapStatus.DlcLevelNum - 1) / 10 * 0.5f + 0.8f;
                    attackdifficulty = (LMapStatus.DlcLevelNum - 1) / 10 * 1.0f + 0.5f;
                }
                else if (roleObj.Type != CharType.Boss)
                {
                    lifedifficulty = LMapStatus.GetCurrentGateController().MyGate.LifeDifficulty;
                    defenddifficulty = LMapStatus.GetCurrentGateController().MyGate.DefendDifficulty;
                    attackdifficulty = LMapStatus.GetCurrentGateController().MyGate.AttackDifficulty;
                }

                // Scaled values are truncated to integers; for example, 1000 HP at factor 0.4
                // becomes 400. CurHP is set to the scaled limit.
                attribute.LifeLimit = (int)(attribute.LifeLimit * lifedifficulty);
                attribute.Attack = (int)(attribute.Attack * attackdifficulty);
                attribute.Defend = (int)(attribute.Defend * defenddifficulty);
                playerStatus.CurHP = attribute.LifeLimit;
            }
        }

        /// <summary>
        /// 获取角色基础数据
        /// </summary>
        /// <param name="roleName"></param>
        /// <returns></returns>
        public static ERole GetBaseInfo(string roleName)
        {
            // Looks up role config by name through LObjectIndex; the int overload below does the
            // same by ID through LBase.
            return LObjectIndex.GetRoleByRoleName(roleName);
        }

        public static string GetSkillRelatedRoleName(string roleName)
        {
            // Returns the name of the role whose skill table this role borrows, or null when no
            // mapping exists.
            ESkillRelatedRole necSkillRoleName = LObjectIndex.GetSkillRelatedRoleByRoleName(roleName);
            if (necSkillRoleName != null)
            {
                return necSkillRoleName.RelatedName;
            }
            return null;
        }
        /// <summary>
        /// 获取角色基础数据
        /// </summary>
        /// <param name="roleName"></param>
        /// <returns></returns>
        public static ERole GetBaseInfo(int roleID)
        {
            return LBase.Get<ERole>(roleID);
        }

        #region 回复状态
        /// <summary>
        /// 回满角色血量
        /// </summary>
        /// <param name="roleID"></param>
        public static void RestoreHP(int roleID)
        {
            // Takes the level row from the given role ID but at the level stored on the
            // CurrentPlayer status, and passes that row's HPMax to ChangeCurHP. Bonuses from
            // equipment or buffs are not part of that value.
            IMRole roleStatus = FindPlayerStatus(CurrentPlayer);
            ERoleLevel roleLevel = GetBaseInfo(roleID).LevelModelList.FirstOrDefault(c => c.Level == roleStatus.Level);//读取当前级别的数值
            roleStatus.ChangeCurHP(roleLevel.HPMax);

        }
        #endregion
        #region 战斗相关
        public static List<IMRoleSkillCast> GetInitSkillCast(string roleName)
        {
            // Each init config row becomes a new cast. Skill codes are resolved under the related
            // role's name when one exists, so a role can share another role's skill table. An
            // unresolved code leaves SkillID, DisplayGroup, order and EmphasisID at 0.
            List<ERoleSkillCastInit> cfgs = LObjectIndex.ListRoleSkillCastInitByCharName(roleName);
            string charName = roleName;
            string relatedName = GetSkillRelatedRoleName(roleName);
            if (!string.IsNullOrEmpty(relatedName))
            {
                charName = relatedName;
            }





            List<IMRoleSkillCast> skillCastList = new List<IMRoleSkillCast>();
            cfgs.ForEach(delegate (ERoleSkillCastInit castInit)
            {
                ESkills skill = LObjectIndex.GetSkillByCharNameCode(charName, castInit.SkillID);
                skillCastList.Add(new IMRoleSkillCast()
                {
                    CastRange = castInit.CastRange,
                    ComboType = castInit.ComboType,
                    CommandID = castInit.CommandID,
                    Index = castInit.IndexID,
                    SkillID = skill == null ? 0 : skill.ID,
                    SkillCode = castInit.SkillID,
                    CurrentCoolingTime = 0,
                    CastType = castInit.CastType,
                    WeaponName = castInit.WeaponName,
                    IsEnable = castInit.IsEnable,
                    IsLianZhao = castInit.IsLianZhao,
                    IsInherentSkills = castInit.IsInherentSkills,
                    IsCheckJumpState = castInit.JumpType,
                    DisplayGroup = skill == null ? 0 : skill.ID,
                    InherentSkillsOrder = skill == null ? 0 : skill.InherentSkillOrder,
                    EmphasisID = skill == null ? 0 : skill.InherentSkillInitLevel,
                });
            });
            return skillCastList;
        }

        public static void ReSetInitSkillCast(IMRole playerStatus, string roleName)
        {
            // Merges config into a loaded cast list. A saved cast matches when SkillID, CommandID
            // and ComboType all agree; matched casts get their config fields refreshed, while
            // IsEnable, cooling time and EmphasisID keep their saved values. Config rows whose
            // skill cannot be resolved are logged and skipped, and saved casts with no config row
            // stay in the list.
            List<ERoleSkillCastInit> cfgs = LObjectIndex.ListRoleSkillCastInitByCharName(roleName);
            string charName = roleName;
            string relatedName = GetSkillRelatedRoleName(roleName);
            if (!string.IsNullOrEmpty(relatedName))
            {
                charName = relatedName;
            }
            cfgs.ForEach(delegate (ERoleSkillCastInit castInit)
            {
                ESkills skill = LObjectIndex.GetSkillByCharNameCode(charName, castInit.SkillID);
                if (skill != null)
                {
                    IMRoleSkillCast existingSkill = playerStatus.SkillCastList.FirstOrDefault(c => c.SkillID == skill.ID && c.CommandID == castInit.CommandID && c.ComboType == castInit.ComboType);
                    if (existingSkill == null)
                    {
                        playerStatus.SkillCastList.Add(new IMRoleSkillCast()
                        {
                            CastRange = castInit.CastRange,
                            ComboType = castInit.ComboType,
                            CommandID = castInit.CommandID,
                            Index = castInit.IndexID,
                            SkillID = skill == null ? 0 : skill.ID,
                            SkillCode = castInit.SkillID,
                            CurrentCoolingTime = 0,
                            CastType = castInit.CastType,
                            WeaponName = castInit.WeaponName,
                            IsEnable = castInit.IsEnable,
                            IsLianZhao = castInit.IsLianZhao,
                            IsInherentSkills = castInit.IsInherentSkills,
                            IsCheckJumpState = castInit.JumpType,
                            DisplayGroup = skill == null ? 0 : skill.ID,
                            InherentSkillsOrder = skill == null ? 0 : skill.InherentSkillOrder,
                            EmphasisID = skill == null ? 0 : skill.InherentSkillInitLevel,
                        });
                    }
                    else
                    {
                        existingSkill.CastRange = castInit.CastRange;
                        existingSkill.ComboType = castInit.ComboType;
                        existingSkill.CommandID = castInit.CommandID;
                        existingSkill.Index = castInit.IndexID;
                        existingSkill.SkillID = skill == null ? 0 : skill.ID;
                        existingSkill.SkillCode = castInit.SkillID;
                        existingSkill.CastType = castInit.CastType;
                        existingSkill.WeaponName = castInit.WeaponName;
                        existingSkill.IsLianZhao = castInit.IsLianZhao;
                        existingSkill.IsInherentSkills = castInit.IsInherentSkills;
                        existingSkill.IsCheckJumpState = castInit.JumpType;
                        existingSkill.DisplayGroup = skill == null ? 0 : skill.ID;
                        existingSkill.InherentSkillsOrder = skill == null ? 0 : skill.InherentSkillOrder;

                    }
                }
                else
                {
                    Debug.Log("GetSkillByCharNameCode charName:" + charName + " SkillID:" + castInit.SkillID);
                }
            });
            // Groups are rebuilt after the merge, as CreateRoleStatus does after building a fresh
            // list.
            playerStatus.BulidGroupCastSkill();
        }

        public static IMRoleAttribute RecalculateRoleAttribute(IMRole imRole, CharInstanceModel charInstanceModel, int skillID = 0)
        {
            // Objects whose name contains "_Caster" keep their current attribute unchanged, and
            // none of the clamping below runs for them.
            if (charInstanceModel.gameObject.name.Contains("_Caster"))
            {
                return charInstanceModel.RoleStatus.FightAttribute;
            }
            // The previous HP limit is kept so the end of the method can tell whether the limit
            // rose.
            int imrolelifelimit = imRole.FightAttribute.LifeLimit;
            IMRoleAttribute resultAttribute = new IMRoleAttribute();
            EFightRoleAttribute role = null;
            //基础属性无限制读取
            EFightRoleAttribute baseRole = LObjectIndex.GetFightRoleAttributeByTypeAndOwnerID(ModelType.Role, imRole.RoleID);
            // The role's base config attribute is the starting point; the level-driven fields are
            // overwritten from the level row below.
            role = baseRole;
            ERole roleSrc = GetBaseInfo(imRole.RoleID);
            //角色等级属性系数            
            List<ERoleLevel> levelModelList = null;
            var baseAI = charInstanceModel.gameObject.GetComponent<AIContorller>();
            // A GrowthModel on the AI controller selects a different level table than the role
            // config's own list.
            if (baseAI != null && !string.IsNullOrWhiteSpace(baseAI.GrowthModel))
            {
                levelModelList = LObjectIndex.ListRoleLevelByModelName(baseAI.GrowthModel);
            }
            else
            {
                levelModelList = roleSrc.LevelModelList;
            }
            ERoleLevel roleLevel = levelModelList.FirstOrDefault(c => c.Level == imRole.Level); //读取第一级的数值，设置初始属性
            if (roleLevel == null)
            {
                Debug.Log("角色" + roleSrc.RoleName + "缺少级别" + imRole.Level + "的配置");
            }
            // OtherAddHPLimit is added straight onto the level's HPMax before difficulty scaling.
            role.LifeLimit = roleLevel.HPMax + imRole.OtherAddHPLimit;
            role.Attack = roleLevel.BaseAttack;
            role.Defend = roleLevel.BaseDefend;
            role.Tolerance = roleLevel.Tolerance;
            role.Sunder = roleLevel.Sunder;
            // Difficulty scaling mirrors ReloadCharLevel, but it only runs when a gate controller
            // with a gate exists.
            if (roleSrc.Type != CharType.Player && LMapStatus.GetCurrentGateController() != null && LMapStatus.GetCurrentGateController().MyGate != null)
            {
                float lifedifficulty = 1f;
                float defenddifficulty = 1f;
                float attackdifficulty = 1f;
                if (LMapStatus.IsInDlcLevel)
                {
                    lifedifficulty = (LMapStatus.DlcLevelNum - 1) / 10 * 0.6f + 0.4f;
                    defenddifficulty = (LMapStatus.DlcLevelNum - 1) / 10 * 0.5f + 0.8f;
                    attackdifficulty = (LMapStatus.DlcLevelNum - 1) / 10 * 1.0f + 0.5f;
                }
                else if (roleSrc.Type != CharType.Boss)
                {
                    lifedifficulty = LMapStatus.GetCurrentGateController().MyGate.LifeDifficulty;
                    defenddifficulty = LMapStatus.GetCurrentGateController().MyGate.DefendDifficulty;
                    attackdifficulty = LMapStatus.GetCurrentGateController().MyGate.AttackDifficulty;
                }

                role.LifeLimit = (int)(role.LifeLimit * lifedifficulty);
                role.Attack = (int)(role.Attack * attackdifficulty);
                role.Defend = (int)(role.Defend * defenddifficulty);
            }
            #region 计算装备加成           
            EFightRoleAttribute equipmentTotal = new EFightRoleAttribute();
            foreach (IMRoleEquipment roleEquipment in imRole.EquipmentList)
            {
                // A weapon's attributes first take the weapon attack scale for the given skill,
                // which is 0 when skillID is 0, and then its upgrade record's AttackAddition. For
                // example, attack 100 with AttackAddition 0.2 becomes 120.
                if (roleEquipment.Slot == EquipmentSlot.Weapon)
                {
                    float AttackerAddition = 0.0f;
                    if (skillID > 0)
                    {
                        AttackerAddition = Status.GetWeaponAttackScale(charInstanceModel.gameObject, skillID);
                    }
                    EFightRoleAttribute weaponAttribute = roleEquipment.Attribute.ConvertToEntity(AttackerAddition);// 伤害加成
                    EProps props = LBase.Get<EProps>(roleEquipment.PropsID);

                    var weaponUpgrade = imRole.EquipmentUpgradeList.FirstOrDefault(c => c.PropsSignal == props.SignName);
                    if (weaponUpgrade != null)
                    {
                        weaponAttribute.Attack += (int)(weaponAttribute.Attack * weaponUpgrade.AttackAddition);//新武器强化
                    }
                    equipmentTotal += weaponAttribute;

                }
                else
                {
                    equipmentTotal += roleEquipment.Attribute.ConvertToEntity(0);
                }
            }
            // Each MagicCore in the bag adds its base attribute once per unit held, so a stack of
            // 3 adds it three times.
            foreach (IMRoleProps prop in imRole.PropsList)
            {
                EProps props = LBase.Get<EProps>(prop.PropID);
                if (props == null)
                {
                    continue;
                }
                if (props.Type == PropsType.MagicCore)
                {
                    for (int i = 0; i < prop.Num; i++)
                    {
                        EFightRoleAttribute coreAttribute = prop.GetPropBaseAttribute();
                        equipmentTotal += coreAttribute;
                    }
                }
            }

            // Statuses may adjust the equipment total before it is added to the role.
            equipmentTotal = Status.TriggerEquipmentAdd(charInstanceModel.gameObject, equipmentTotal);
            role += equipmentTotal;
            #endregion
            #region 提升角色属性
            // Each ID in FightAttributeList adds a stored boost record; IDs with no record are
            // skipped.
            foreach (int id in imRole.FightAttributeList)
            {
                EFightRoleAttribute boostAttribute = LBase.Get<EFightRoleAttribute>(id);
                if (boostAttribute != null)
                {
                    role += boostAttribute;
                }
            }

            // A replisome's own base attribute replaces everything accumulated so far, including
            // level, equipment and boosts. If it has none, the accumulated values stay.
            if (charInstanceModel.gameObject.GetComponent<ReplisomeObj>() != null)
            {
                var replisomeAttribute = charInstanceModel.gameObject.GetComponent<ReplisomeObj>().GetBaseFightAttribute();
                if (replisomeAttribute != null)
                {
                    role = replisomeAttribute.ConvertToEntity(0);
                }
                else
                {
                    Debug.Log("no value");
                }
            }
            #endregion
            #region Buffer得到属性
            //把属性转换为临时实例
            EFightRoleAttribute bufferAdd = Status.GetBufferAdd(imRole, charInstanceModel, skillID);
            // Attack and defence scales sum the role and buff scales. They are applied last, after
            // the flat additions and the buff percentages.
            float attackScale = role.AttackScale + bufferAdd.AttackScale;
            float defendScale = role.DefendScale + bufferAdd.DefendScale;

            #endregion
            #region 整合属性
            // Percentage HP is taken from the level row's HPMax, not from the equipped total. A
            // limit of 1000 plus a 0.1 scale on an HPMax of 800 gives 1080, before any flat buff
            // HP.
            resultAttribute.LifeLimit = role.LifeLimit + bufferAdd.LifeLimit + (int)((role.LifeLimitScale + bufferAdd.LifeLimitScale) * roleLevel.HPMax);
            // Regeneration adds the level row, role and buff flat values, plus a share of the
            // config's base regeneration scaled by the summed scale and truncated to int.
            resultAttribute.LifeRevertSpeed = roleLevel.HPRevertSpeed + role.LifeRevertSpeed + (int)((role.LifeRevertSpeedScale + bufferAdd.LifeRevertSpeedScale) * roleSrc.FightAttribute.LifeRevertSpeed) + bufferAdd.LifeRevertSpeed;
            resultAttribute.EnergyLimit = (role.EnergyLimit) + bufferAdd.EnergyLimit;
            resultAttribute.EnergyRevertSpeed = roleLevel.MPRevertSpeed + role.EnergyRevertSpeed + (int)((role.EnergyRevertSpeedScale + bufferAdd.EnergyRevertSpeedScale) * roleSrc.FightAttribute.EnergyRevertSpeed) + bufferAdd.EnergyRevertSpeed;
            resultAttribute.Attack = role.Attack + bufferAdd.Attack;
            resultAttribute.Defend = role.Defend + bufferAdd.Defend;
            resultAttribute.Tolerance = role.Tolerance + bufferAdd.Tolerance;
            resultAttribute.Sunder = role.Sunder + bufferAdd.Sunder;
            // Critical odds are capped at LConfig.Damage_MaxCriticalScale here. The buff
            // percentage step below adds on top of the capped value.
            resultAttribute.CriticalStrikeOdds = Mathf.Min(role.CriticalStrikeOdds + roleSrc.FightAttribute.CriticalStrikeOdds + bufferAdd.CriticalStrikeOdds, LConfig.Damage_MaxCriticalScale);
            resultAttribute.Critical = role.Critical + bufferAdd.Critical;
            resultAttribute.PenetrateScale = role.PenetrateScale + roleSrc.FightAttribute.PenetrateScale + bufferAdd.PenetrateScale;
            // Penetration adds role.PenetrateScale times the config's base penetrate, truncated,
            // plus the buff's flat value.
            resultAttribute.Penetrate = role.Penetrate + (int)(role.PenetrateScale * roleSrc.FightAttribute.Penetrate) + bufferAdd.Penetrate;
            resultAttribute.MoveSpeed = role.MoveSpeed + bufferAdd.MoveSpeed;
            resultAttribute.Jump1Height = role.Jump1Height + bufferAdd.Jump1Height;
            resultAttribute.CanJump2 = role.CanJump2 || bufferAdd.CanJump2;
            resultAttribute.Jump2Height = role.Jump2Height + bufferAdd.Jump2Height;
            resultAttribute.SwordDamageAdd = role.SwordDamageAdd + bufferAdd.SwordDamageAdd;
            resultAttribute.BlowDamageAdd = role.BlowDamageAdd + bufferAdd.BlowDamageAdd;
            resultAttribute.EnergyDamageAdd = role.EnergyDamageAdd + bufferAdd.EnergyDamageAdd;
            resultAttribute.SwordDamageDerate = role.SwordDamageDerate + bufferAdd.SwordDamageDerate;
            resultAttribute.BlowDamageDerate = role.BlowDamageDerate + bufferAdd.BlowDamageDerate;
            resultAttribute.EnergyDamageDerate = role.EnergyDamageDerate + bufferAdd.EnergyDamageDerate;
            resultAttribute.ChaosDamageAdd = role.ChaosDamageAdd + bufferAdd.ChaosDamageAdd;
            resultAttribute.ChaosDamageDerate = role.ChaosDamageDerate + bufferAdd.ChaosDamageDerate;
            resultAttribute.SATK = role.SATK + bufferAdd.SATK;
            //Buff调整甲物
            resultAttribute.ArmorType = role.ArmorType;
            ArmorType armorType = bufferAdd.ArmorType;
            if (resultAttribute.ArmorType != armorType && armorType.GetHashCode() != 0)
            {
                resultAttribute.ArmorType = armorType;
            }
            if (resultAttribute.ArmorType.GetHashCode() == 0)
            {
                resultAttribute.ArmorType = baseRole.ArmorType;
            }
            // The armour type returned is decided here. It is the Body-slot item's armour type
            // when that item's props is unique armour, and otherwise the base config's type.
            resultAttribute.ArmorType = SetArmorType(imRole.EquipmentList, baseRole.ArmorType);

            // Buff percentages scale the pre-buff role value, not the running result. For example,
            // role attack 200, result 250 and AttackPerent 0.1 give 270.
            EStatusAttributeScale bufferScale = Status.GetBufferScale(imRole, charInstanceModel, skillID);
            //实现BUFF级别的属性缩放           
            resultAttribute.Attack = (int)(resultAttribute.Attack + (role.Attack) * bufferScale.AttackPerent);
            resultAttribute.Defend = (int)(resultAttribute.Defend + (role.Defend) * bufferScale.DefendPerent);
            resultAttribute.Critical = resultAttribute.Critical + role.Critical * bufferScale.CriticalPerent;
            resultAttribute.CriticalStrikeOdds = resultAttribute.CriticalStrikeOdds + (role.CriticalStrikeOdds) * bufferScale.CriticalStrikePerent;
            resultAttribute.EnergyDamageAdd = resultAttribute.EnergyDamageAdd + (role.EnergyDamageAdd) * bufferScale.EnergyDamageAddPerent;
            resultAttribute.EnergyDamageDerate = resultAttribute.EnergyDamageDerate + (role.EnergyDamageDerate) * bufferScale.EnergyDamageDeratePerent;
            resultAttribute.SwordDamageAdd = resultAttribute.SwordDamageAdd + (role.SwordDamageAdd) * bufferScale.SwordDamageAddPerent;
            resultAttribute.BlowDamageAdd = resultAttribute.BlowDamageAdd + (role.BlowDamageAdd) * bufferScale.BlowDamageAddPerent;
            resultAttribute.SwordDamageDerate = resultAttribute.SwordDamageDerate + (role.SwordDamageDerate) * bufferScale.SwordDamageDeratePerent;
            resultAttribute.BlowDamageDerate = resultAttribute.BlowDamageDerate + (role.BlowDamageDerate) * bufferScale.BlowDamageDeratePerent;
            resultAttribute.Penetrate = (int)(resultAttribute.Penetrate + (role.Penetrate) * bufferScale.PenetratePerent);
            resultAttribute.Sunder = (int)(resultAttribute.Sunder + (role.Sunder) * bufferScale.SunderPerent);
            resultAttribute.Tolerance = (int)(resultAttribute.Tolerance + (role.Tolerance) * bufferScale.TolerancePerent);
            // A replisome or nether character flagged as a player attack takes the player's
            // current attack instead of its own.
            if ((charInstanceModel.gameObject.GetComponent<ReplisomeObj>() != null && charInstanceModel.gameObject.GetComponent<ReplisomeObj>().isPlayerAttack) ||
                (charInstanceModel.gameObject.GetComponent<NetherCharStateCtr>() != null && charInstanceModel.gameObject.GetComponent<NetherCharStateCtr>().IsPlayerAttack))
            {
                resultAttribute.Attack = GetCurrentPlayerStatus().FightAttribute.Attack;
            }
            resultAttribute.Attack += Status.HunterIsGloryAttackAdd(charInstanceModel.gameObject);//视界内猎手获胜额外加成
            // Attack is floored at 1 and defence at 0 before the final scale step.
            resultAttribute.Attack = Mathf.Max(1, resultAttribute.Attack);

            resultAttribute.Defend = Mathf.Max(0, resultAttribute.Defend);

            // 伤害倍数最后计算(角色升级百分比+装备百分比+技能百分比+状态百分比+时装百分比)
            resultAttribute.Attack += (int)(resultAttribute.Attack * attackScale);
            // Defence gets the same final scale step as attack; for example, 100 with defendScale
            // 0.2 becomes 120, just as attack 270 with attackScale 0.5 becomes 405. Both scales
            // are stored on the result.
            resultAttribute.Defend += (int)(resultAttribute.Defend * defendScale);
            resultAttribute.AttackScale = attackScale;
            resultAttribute.DefendScale = defendScale;
            #endregion

            // EntityLimitAdd raises the energy limit, but any positive limit from statuses
            // replaces the value outright.
            resultAttribute.EnergyLimit += imRole.EntityLimitAdd;
            int statusEnergyLimit = Status.GetEnergyLimit(charInstanceModel.gameObject);
            if (statusEnergyLimit > 0)
            {
                resultAttribute.EnergyLimit = statusEnergyLimit;
            }

            // Current HP and MP on the model's status are clamped to the new limits.
            if (charInstanceModel.RoleStatus.CurHP > resultAttribute.LifeLimit)
            {
                charInstanceModel.RoleStatus.CurHP = resultAttribute.LifeLimit;
            }
            if (charInstanceModel.RoleStatus.CurMP > resultAttribute.EnergyLimit)
            {
                charInstanceModel.RoleStatus.CurMP = resultAttribute.EnergyLimit;
            }
            // If the HP limit rose and the character is below 1 HP, HP is lifted to 1.
            if (resultAttribute.LifeLimit - imrolelifelimit > 0 && charInstanceModel.RoleStatus.CurHP < 1)
            {
                charInstanceModel.RoleStatus.CurHP = 1;
            }
            resultAttribute.Defend = Status.HunterIsGloryDefenseAdd(charInstanceModel.gameObject, resultAttribute.Defend);//视界内猎手获胜减防，这个要放最后                                             
            return resultAttribute;
        }
        #endregion
        #region 其他方法
        public static void ChangeStatus(IMObjectBase objStatus, bool saveStatus)
        {
            // Removes any record with the same name and then appends the new one, so the
            // replacement ends up last in RoleStatusList.
            var existingStatus = FindPlayerStatus(objStatus.Name);
            if (existingStatus != null)
            {
                StatusManager.Instance.GStatus.RoleStatusList.Remove(existingStatus);
            }
            StatusManager.Instance.GStatus.RoleStatusList.Add((IMRole)objStatus);
        }

        /// <summary>
        /// 好感度
        /// </summary>
        /// <param name="id_1"></param>
        /// <param name="id_2"></param>
        /// <returns></returns>
        public static float Favorability(string id_1, string id_2)
        {
            // The result is the first role's personal value toward id_2 plus an entry from the
            // first role's camp table, chosen by the second role's camp. If that camp matches none
            // of the branches, the result stays 0.
            double returnValue = 0;
            IMRole roleStatus_1 = FindPlayerStatus(id_1);
            IMRole roleStatus_2 = FindPlayerStatus(id_2);
            double value1 = roleStatus_1.RoleFavorabilityList.FirstOrDefault(c => c.ID == id_2).FavorabilityNum;
            // The camp table is keyed by the first role's SideNum.
            IMCampFavorability campFavorability = StatusManager.Instance.GStatus.IMCampFavorabilityDictionary[roleStatus_1.SideNum];

            if (roleStatus_2.SideNum == CampType.None)
                returnValue = value1 + campFavorability.campType;
            else if (roleStatus_2.SideNum == CampType.Player)
                returnValue = value1 + campFavorability.campType1;
            else if (roleStatus_2.SideNum == CampType.ZYZX)
                returnValue = value1 + campFavorability.campType2;
            else if (roleStatus_2.SideNum == CampType.ZEJY)
                returnValue = value1 + campFavorability.campType3;
            else if (roleStatus_2.SideNum == CampType.QHZR)
                returnValue = value1 + campFavorability.campType4;
            else if (roleStatus_2.SideNum == CampType.LWTWSZWD)
                returnValue = value1 + campFavorability.campType5;
            else if (roleStatus_2.SideNum == CampType.HTXGS)
                returnValue = value1 + campFavorability.campType6;
            else if (roleStatus_2.SideNum == CampType.BBLZT)
                returnValue = value1 + campFavorability.campType7;
            else if (roleStatus_2.SideNum == CampType.LWTWS)
                returnValue = value1 + campFavorability.campType8;
            else if (roleStatus_2.SideNum == CampType.CCZ)
                returnValue = value1 + campFavorability.campType9;
            else if(roleStatus_2.SideNum == CampType.NonStandPoint)
                returnValue = value1 + campFavorability.campType10;
            return (float)returnValue;
        }
        /// <summary>
        /// 角色掉落物品
        /// </summary>
        public static void DropProps(GameObject obj, IMRole imRole)
        {

            // Builds a map from props ID to count out of a world roll and a self roll, then spawns
            // it at the object. The level row comes from the role's LevelMode, or from the AI's
            // GrowthModel when one is set.
            bool isOnlyUseSelfDrop = false;
            string dropModel = LBase.Get<ERole>(imRole.RoleID).LevelMode;
            AIContorller aiController = obj.GetComponent<AIContorller>();
            if (aiController != null)
            {
                isOnlyUseSelfDrop = aiController.IsOnlyUseSelfDrop;
                if (!string.IsNullOrWhiteSpace(aiController.GrowthModel))
                {
                    dropModel = aiController.GrowthModel;
                }
            }
            ERoleLevel levelModelList = LObjectIndex.ListRoleLevelByModelName(dropModel).FirstOrDefault(c => c.Level == imRole.Level);//读取通用掉落
            Dictionary<int, int> wordDropList = new Dictionary<int, int>(); //数字表示第几次掉落。

            bool isCreatPorps = false;
            if (!isOnlyUseSelfDrop)
            {
                // DropConfiguration holds two comma-separated percentages: world first, then self.
                string[] dropConfig = LConfig.DropConfiguration.Split(',');
                int worldDropPercent = dropConfig[0].ToInt();
                int selfDropPercent = dropConfig[1].ToInt();

                GameObject player = GameObject.Find(CurrentPlayer);
                if (player != null && player.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.DropPercent))
                {
                    // A DropPercent status scales both chances; for example, 30 with a bonus of
                    // 0.5 becomes 45, truncated to int.
                    float dropPercentBonus = (float)Status.TriggerStatusByReturnValue(StatusFuncType.DropPercent, player);
                    worldDropPercent += (int)(worldDropPercent * dropPercentBonus);
                    selfDropPercent += (int)(selfDropPercent * dropPercentBonus);
                }

                // Random.Range(0, 100) yields 0 to 99 and the check includes equality, so a chance
                // of 30 succeeds on 31 of the 100 possible rolls.
                int worldDropRoll = UnityEngine.Random.Range(0, 100);
                if (worldDropPercent >= worldDropRoll)
                {
                    wordDropList = OneModelDropProps("World");//随机次数到世界属性容器中       
                }

                int selfDropRoll = UnityEngine.Random.Range(0, 100);
                if (selfDropPercent >= selfDropRoll)
                {
                    isCreatPorps = true;
                }
            }
            else
            {
                // When only self drops are allowed, the world roll is skipped and the self table
                // always rolls.
                isCreatPorps = true;
            }

            string dropModelName = "";
            if (isCreatPorps)
            {
                // The self table comes from the level row's DropModel unless the AI names its own
                // SelfDropName.
                dropModelName = levelModelList.DropModel;
                if(obj.GetComponent<AIContorller>() != null && !string.IsNullOrEmpty(obj.GetComponent<AIContorller>().SelfDropName))
                {
                    dropModelName = obj.GetComponent<AIContorller>().SelfDropName;
                }
                // Self results merge into the world map, summing counts for any props ID present
                // in both.
                foreach (var kv in OneModelDropProps(dropModelName))
                {
                    if (wordDropList.ContainsKey(kv.Key))
                    {
                        wordDropList[kv.Key] += kv.Value;
                    }
                    else
                    {
                        wordDropList.Add(kv.Key, kv.Value);
                    }
                }

            }
            // The model name is passed on so the spawned props use that table's force settings. It
            // is empty when the self table did not roll.
            CreatDropProps(obj, wordDropList, true, dropModelName);
        }



        public static void CreatDropProps(GameObject obj, Dictionary<int, int> wordDropList, bool isCreateAsset = true, string dropModelName = "")
        {
            foreach (var kv in wordDropList)
            {
                // IDs with no props config are skipped.
                EProps oldP = LBase.Get<EProps>(kv.Key);
                if (oldP == null)
                {
                    continue;
                }
                EProps dropProps = oldP;
                // An MChip drop is swapped for the props with the same SignName at the player's
                // upgrade level, so chips drop at the level already reached. Without an upgrade
                // record, the original props is kept.
                if (oldP.EquippedPart == EquipmentType.MChip)
                {
                    IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
                    IMRoleEquipmentUpgrade equUpgrade = roleStatus.EquipmentUpgradeList.FirstOrDefault(c => c.PropsSignal == oldP.SignName);
                    if (equUpgrade != null)
                    {
                        dropProps = LBase.ListAll<EProps>().FirstOrDefault(c => c.SignName == oldP.SignName && c.Level == equUpgrade.Level);
                    }
                }
                QualityType quality = QualityType.Ordinary;
                // Only equipment not flagged IsIngoreQuailty gets a quality. MChip, Fashion and
                // Hair take their configured quality, while other equipment rolls.
                if (dropProps.Type == PropsType.Equipment && !dropProps.IsIngoreQuailty)
                {
                    if (dropProps.EquippedPart != EquipmentType.MChip
                        && dropProps.EquippedPart != EquipmentType.Fashion
                        && dropProps.EquippedPart != EquipmentType.Hair)
                    {
                        EDropModel dropModelOld = LObjectIndex.GetDropModeByPropsID(dropProps.ID);
                        // A roll under 50 gives Legend, otherwise Rare. The result is then clamped
                        // to the drop model's MaxQuality, compared by enum value.
                        int qualityRoll = UnityEngine.Random.Range(0, 100);
                        if (qualityRoll < 50)     //色阶_神品
                        {
                            quality = QualityType.Legend;
                        }
                        else if (qualityRoll >= 50 && qualityRoll < 100) //色阶_珍品
                        {
                            quality = QualityType.Rare;
                        }
                        else if (qualityRoll >= 100) //色阶_凡品
                        {
                            quality = QualityType.Ordinary;
                        }
                        // A MaxQuality of 0 is written back as 1 on the drop model config before
                        // the clamp.
                        if (dropModelOld.MaxQuality == 0)
                        {
                            dropModelOld.MaxQuality = 1;
                        }
                        if ((int)quality > dropModelOld.MaxQuality)
                        {
                            quality = (QualityType)dropModelOld.MaxQuality;
                        }
                    }
                    else
                    {
                        quality = dropProps.Quality;
                    }
                }
                // Spawned pickups always get Ordinary quality from CreateDropPropsModel. The
                // quality chosen above only matters when items go straight to the bag: equipment
                // through PickEquipment, everything else through GetProps.
                if (isCreateAsset)
                {
                    CreateDropPropsModel(obj, dropProps.ID, kv.Value, dropModelName);
                }
                else
                {
                    if (dropProps.Type == PropsType.Equipment)
                    {
                        LPlayerPropsStatus.PickEquipment(dropProps.ID, quality.ToString(), kv.Value);
                    }
                    else
                    {
                        LPlayerPropsStatus.GetProps(dropProps.ID, kv.Value, true);
                    }
                }
            }
        }


        /// <summary>
        /// Rolls one drop table. Entries with conditions drop independently when all their
        /// conditions hold. Entries without conditions share a single weighted roll, from which at
        /// most one entry drops.
        /// </summary>
        public static Dictionary<int, int> OneModelDropProps(string modelName)
        {
            Dictionary<int, int> wordDropList = new Dictionary<int, int>(); //数字表示第几次掉落。

            List<EDropModel> dropModelList = LObjectIndex.ListDropModelByModelName(modelName);//获取世界掉落模型
            List<EDropModel> noDependDropModelList = new List<EDropModel>();

            foreach (EDropModel item in dropModelList)
            {
                List<EGameCondition> gameConditionList = LObjectIndex.ListGameConditionByTypeAndOwnerID(ModelType.DropModel, item.ID);//获取世界掉落模型依赖条件
                if (gameConditionList.Count > 0)
                {
                    if (ConditionsManager.AllConditionsAgreedEx(gameConditionList))
                    {
                        // Random.Range with int bounds excludes the maximum, hence MaxNum + 1, so
                        // the count spans MinNum to MaxNum inclusive.
                        int num = UnityEngine.Random.Range(item.MinNum, item.MaxNum + 1);
                        wordDropList.Add(item.PropsID, num);
                    }
                }
                else
                {
                    noDependDropModelList.Add(item);
                }
            }

            int denominator = noDependDropModelList.MySum(item => item.Weight);
            int before = 0;
            // The roll spans 0 to the total weight inclusive.
            int weightRoll = UnityEngine.Random.Range(0, denominator + 1);

            foreach (EDropModel item in noDependDropModelList)
            {                
                bool drop = false;
                // Entries are walked in order. A must-drop entry drops as soon as it is reached
                // and ends the walk like any other drop, so entries after it are not considered.
                if (item.IsMustDrop)
                {
                    drop = true;
                }
                else
                {
                    // Each entry owns the inclusive range from the running total to the running
                    // total plus its weight. With weights 30 and 70 and a roll of 45, the first
                    // entry covers 0 to 30 and misses, the running total becomes 30, and the
                    // second covers 30 to 100 and drops. A roll of exactly 30 goes to the first
                    // entry.
                    drop = weightRoll >= before && weightRoll <= before + item.Weight;
                }
                if (drop)
                {
                    int num = UnityEngine.Random.Range(item.MinNum, item.MaxNum + 1);
                    // A rolled count of zero or less ends the walk with nothing added.
                    if(num <= 0)
                    {
                        break;
                    }
                    if (wordDropList.ContainsKey(item.PropsID))
                    {
                        wordDropList[item.PropsID] += num;
                    }
                    else
                    {
                        wordDropList.Add(item.PropsID, num);
                    }
                    break;
                }
                else
                {
                    before += item.Weight;
                }

            }

            return wordDropList;
        }

        

        private static void ToggleComboSkill()
        {
        }
        /// <summary>
        /// Always acts on the current player's model status, not on a passed-in status. IDs with no
        /// passive config are ignored. Duplicates are allowed, so two items granting the same skill
        /// add it twice.
        /// </summary>
        public static void AddPassiveSkills(int passiveSkillID, int propsID, bool IsEquipment = false)
        {
            var roleStatus = GetCurrentPlayer().GetComponent<CharInstanceModel>().RoleStatus;
            EPassiveSkills passiveSkill = LBase.Get<EPassiveSkills>(passiveSkillID);
            if (passiveSkill == null)
            {
                return;
            }
            roleStatus.PassiveSkillsList.Add(passiveSkill.ID);

            if(IsEquipment)
            {
                roleStatus.EquipmentPassiveSkillsList.Add(passiveSkill.ID);
            }
            Status.AddStatusForPassiveSkill(GetCurrentPlayer(), passiveSkillID, propsID);
        }

        /// <summary>
        /// List.Remove drops only one occurrence, so a skill granted by two items remains after one
        /// of them is removed. Equipment-derived statuses are then refreshed.
        /// </summary>
        public static void RemovePassiveSkills(int passiveSkillID, bool IsEquipment = false)
        {
            GameObject player = GetCurrentPlayer();
            if (player == null)
            {
                return;
            }
            IMRole roleStatus = player.GetComponent<CharInstanceModel>().RoleStatus;
            if (roleStatus == null)
            {
                return;
            }
            EPassiveSkills passiveSkill = LBase.Get<EPassiveSkills>(passiveSkillID);
            if (passiveSkill == null)
            {
                return;
            }
            roleStatus.PassiveSkillsList.Remove(passiveSkill.ID);
            if (IsEquipment)
            {
                roleStatus.EquipmentPassiveSkillsList.Remove(passiveSkill.ID);
            }
            Status.UpdateCharStatusForEquipment(player, player.GetComponent<CharInstanceModel>());            
        }

        /// <summary>
        /// Gold may go negative. Any change that leaves it at or below zero triggers the SpendMoney
        /// task sweep.
        /// </summary>
        public static void ChangeGold(int changeValue)
        {
            IMRole roleStatus = GetCurrentPlayerStatus();
            if (roleStatus == null)
            {
                return;
            }
            roleStatus.Gold = roleStatus.Gold + changeValue;
            if(roleStatus.Gold <= 0)
            {
                LPlayerTaskStatus.TaskExcuteSweep(new TaskContext(), TaskExcuteType.SpendMoney);
            }
        }

        /// <summary>
        /// Positive changes also accumulate into the achievement total keyed by the save's ID,
        /// creating the entry on first use. Negative changes only affect MasteryNum.
        /// </summary>
        public static void ChangeMastery(int changeValue)
        {
            IMRole roleStatus = GetCurrentPlayerStatus();
            if (roleStatus == null)
            {
                return;
            }
            roleStatus.MasteryNum = roleStatus.MasteryNum + changeValue;
            
            if (changeValue > 0)
            {               
                if (!AchievementManager.Instance.AchievementData.GameMasteryNum.ContainsKey(StatusManager.Instance.GStatus.ID))
                {
                    AchievementManager.Instance.AchievementData.GameMasteryNum[StatusManager.Instance.GStatus.ID] = changeValue;
                }
                else
                {
                    AchievementManager.Instance.AchievementData.GameMasteryNum[StatusManager.Instance.GStatus.ID] += changeValue;
                }
            }
        }

        /// <summary>
        /// Linear search over all status models. Returns true as soon as one has the given ID, and
        /// false when the list is null or none match.
        /// </summary>
        public static bool isHaveStatus(int ID)
        {
            var statusModels = LBase.ListAll<ECharStatusModel>();
            if (statusModels == null) { return false; }
            ECharStatusModel matchedStatus = null;
            foreach (ECharStatusModel statusModel in statusModels)
            {
                if (statusModel.ID == ID)
                {
                    matchedStatus = statusModel;
                    break;
                }
            }
            if (matchedStatus == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 设置对话冷却时间
        /// </summary>
        /// <param name="name">角色名</param>
        /// <param name="interactionType">交互冷却类型</param>
        /// <param name="coolingTime">冷却时间</param>
        public static void SetInteractionCooling(string name, CharInteractionType interactionType, float coolingTime)
        {
            // Keeps one cooling entry per interaction type; a later call replaces the value rather
            // than adding to it. Unknown names are ignored.
            IMRole roleStatus = FindPlayerStatus(name);
            if (roleStatus == null)
            {
                return;
            }
            InteractionCooling existingCooling = roleStatus.InteractionCoolingList.FirstOrDefault(c => c.Type == interactionType);
            if (existingCooling == null)
            {
                roleStatus.InteractionCoolingList.Add(new InteractionCooling() { Type = interactionType, Cooling = coolingTime });
            }
            else
            {
                existingCooling.Cooling = coolingTime;
            }
        }

        /// <summary>
        /// 是否在对话冷却中
        /// </summary>
        /// <param name="name"></param>
        /// <param name="coolingTime"></param>
        public static bool IsInteractionCooling(string name, CharInteractionType interactionType)
        {
            // Reports cooling for an unknown role or for a type never set. Only an entry whose
            // Cooling has reached 0 or below returns false.
            IMRole roleStatus = FindPlayerStatus(name);
            if (roleStatus == null)
            {
                return true;
            }
            InteractionCooling coolingEntry = roleStatus.InteractionCoolingList.FirstOrDefault(c => c.Type == interactionType);
            if (coolingEntry == null)
            {
                return true;
            }
            if (coolingEntry.Cooling > 0)
            {
                return true;
            }
            return false;
        }      

        /// <summary>
        /// 显示错误提示框
        /// </summary>
        /// <param name="context"></param>
        public static void ShowErrorTip(string context)
        {
            // The subtitle root is created from the PlotRoot prefab on first use and given this
            // name so later calls find it again. The talk-name picture is hidden only at creation.
            GameObject subtitlesObject = GameObject.Find("SubtitlesObject");
            if (subtitlesObject == null)
            {
                subtitlesObject = UnityEngine.Object.Instantiate((GameResource.Load("Prefabs/UI/PlotRoot")) as GameObject);
                subtitlesObject.name = "SubtitlesObject";
                GameObject.Find("PRTalkNamePic").SetActive(false);
            }
            // The hints are found by fixed child indices, so the prefab hierarchy must keep this
            // layout.
            GameObject keyboardHint = subtitlesObject.gameObject.transform.GetChild(0).GetChild(2).GetChild(3).gameObject;
            GameObject gamepadHint = subtitlesObject.gameObject.transform.GetChild(0).GetChild(2).GetChild(5).gameObject;

            // HandlePlan 0 shows the keyboard hint and hides the gamepad hint; any other value
            // does the reverse.
            if (OtherStatusManager.Instance.OtherStatus.HandlePlan == 0)
            {
                keyboardHint.SetActive(true);
                gamepadHint.SetActive(false);
            }
            else
            {
                keyboardHint.SetActive(false);
                gamepadHint.SetActive(true);
            }
        }
        #endregion

        /// <summary>
        /// 设置主体甲物类型
        /// </summary>
        /// <param name="roleStatus">角色状态</param>
        public static ArmorType SetArmorType(List<IMRoleEquipment> EquipmentList, ArmorType initType)
        {
            // The initial type is kept unless a Body-slot item exists whose props is unique
            // armour; in that case GetEquipmentArmorType decides.
            ArmorType armorType = initType;
            if (EquipmentList.Count > 0)
            {
                IMRoleEquipment roleEquipment = EquipmentList.FirstOrDefault(e => e.Slot == EquipmentSlot.Body);
                EProps p = null;
                if (roleEquipment != null)
                {
                    p = LBase.Get<EProps>(roleEquipment.PropsID);
                }
                if (p != null && p.UniqueType == UniquenessType.Armor)
                {
                    armorType = GetEquipmentArmorType(roleEquipment);
                }
            }
            return armorType;
        }


        public static ArmorType GetEquipmentArmorType(IMRoleEquipment Equipment)
        {
            ArmorType armorType = ArmorType.Body;//默认是body的普攻
            // For an enum, GetHashCode gives its underlying value, so a value above 0 means the
            // item sets a non-default armour type. Otherwise the item's passive skills are
            // searched in order, and the first linked status model with such a type wins; both
            // loops break once it is found. With no match, the Body default stays.
            if (Equipment.Attribute.ArmorType.GetHashCode() > 0)
            {
                armorType = Equipment.Attribute.ArmorType;
            }
            else
            {
                bool armorTypeFound = false;
                if (!string.IsNullOrEmpty(Equipment.PropsPassiveSkillIDs))
                {
                    foreach (string skillIDStr in Equipment.PropsPassiveSkillIDs.Split('|'))
                    {
                        EPassiveSkills charStatus = LBase.Get<EPassiveSkills>(Utility.ToInt(skillIDStr));
                        if (charStatus != null)
                        {
                            if (!string.IsNullOrEmpty(charStatus.CharStatusIDs))
                            {
                                foreach (string charModelIDStr in charStatus.CharStatusIDs.Split('|'))
                                {
                                    ECharStatusModel charModel = LBase.Get<ECharStatusModel>(Utility.ToInt(charModelIDStr));
                                    if (charModel != null)
                                    {
                                        if (charModel.FightAttribute != null)
                                        {
                                            if (charModel.FightAttribute.ArmorType.GetHashCode() > 0)
                                            {
                                                armorTypeFound = true;
                                                armorType = charModel.FightAttribute.ArmorType;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (armorTypeFound)
                        {
                            break;
                        }
                    }
                }
            }
            return armorType;
        }



        public static void ClearReplisome()
        {
            GameObject player = GetCurrentPlayer();
            if (player == null)
            {
                return;
            }
            // Every GameObjectBase whose SkillCaster is not its own object is destroyed
            // immediately. The player's invincibility and debuffs are then cleared, and a further
            // clear is scheduled one unscaled frame later on the player's model.
            GameObjectBase[] replisomeList = UnityEngine.Object.FindObjectsOfType<GameObjectBase>();
            for (int i = 0; i < replisomeList.Length; i++)
            {
                GameObjectBase replisome = replisomeList[i];
                if (replisome.SkillCaster != replisome.gameObject)
                {
                    UnityEngine.Object.DestroyImmediate(replisome.gameObject);
                }
            }
            Status.ClearCurrentStatusFuncEventList(StatusFuncType.Invincible, player);
            Status.ClearAllDebuffer(player);
            player.GetComponent<CharInstanceModel>().StartCoroutine(player.GetComponent<CharInstanceModel>().DelayClearReplisome(Time.unscaledDeltaTime));
        }

        /// <summary>
        /// 五秒受击检测
        /// </summary>
        public static void S5HurtCheck(int hpchange)
        {
            // Records the damage as a positive amount and then drops samples older than five
            // seconds, which keeps a sliding window.
            TimeHurtPool.Add(new PlayerTimeHurt() { Time = Time.time, Hurt = Mathf.Abs(hpchange) });
            TimeHurtPool.RemoveAll(c => c.Time < Time.time - 5f);
            var recentHurtTotal = TimeHurtPool.Sum(c => c.Hurt);


        }


        /// <summary>
        /// 获取属性定义
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetAttributeDefind(string type)
        {
            string typeStr = null;

            // Matches the type name as produced by the enum's ToString, and returns null when no
            // definition exists.
            var attributeDefind = LBase.ListAll<EAttributeDefind>().FirstOrDefault(a => a.AttrType.ToString() == type);
            if (attributeDefind != null)
            {
                typeStr = attributeDefind.AttrDefind;
            }
            return typeStr;
        }
        /// <summary>
        /// 装备其他类武器
        /// </summary>
        public static GameObject EquipmentOtherWeapon(IMRole playerStatus, int propsID, int location = 0)
        {
            // Location 0 fills the first empty slot, or replaces the first slot when all are full;
            // location n replaces slot n - 1. The replaced weapon, if any, is spawned as a pickup
            // at the player. The method returns that pickup, or null when no weapon was replaced.
            LPlayerTaskStatus.TaskExcuteSweep(new TaskContext(), TaskExcuteType.PickedUpOtherWeapon);
            EProps props = LBase.Get<EProps>(propsID);
            int homePropsID = 0;
            IMRoleOtherWeapon oldWeapon = null;
            if (location == 0)
            {
                oldWeapon = playerStatus.OtherWeaponList.FirstOrDefault(c => c.PropsID == 0);
                if (oldWeapon == null)
                {
                    IMRoleOtherWeapon first = playerStatus.OtherWeaponList.FirstOrDefault();
                    homePropsID = first.PropsID;
                    oldWeapon = first;
                }
            }
            else
            {
                homePropsID = playerStatus.OtherWeaponList[location - 1].PropsID;
                oldWeapon = playerStatus.OtherWeaponList[location - 1];
            }

            // The slot object is reused in place, and its cast counters are reset for the new
            // weapon.
            oldWeapon.PropsID = props.ID;
            oldWeapon.SkillCode = props.SkillCode;
            oldWeapon.CastCount = 0;
            oldWeapon.CurrentCastTime = 0;
            GameObject dropObj = null;
            if (homePropsID != 0)
            {
                EProps oldProps = LBase.Get<EProps>(homePropsID);
                dropObj = CreateDropPropsModel(GetCurrentPlayer(), oldProps.ID, 1, "");
            }
            return dropObj;
        }

        public static int UninstallAllChip(IMRole playerStatus)
        {
            int count = 0;
            // Each mounted chip has a one-in-two chance of removal, because Random.Range(0, 2)
            // yields 0 or 1. Removed chips do not return to the bag. The chips are copied to a
            // list first because removal changes EquipmentList.
            foreach (IMRoleEquipment chip in playerStatus.EquipmentList.Where(c => c.Slot == EquipmentSlot.MChip).ToList())
            {
                if(UnityEngine.Random.Range(0,2) == 1)
                {
                    DemountEquipment(playerStatus, chip, false);
                    count++;
                }                
            }
            return count;
        }

        public static void UninstallAllOtherWeapon(IMRole playerStatus)
        {
            // A copy of the list is iterated, so the loop does not walk the live list while the
            // slots are cleared.
            List<IMRoleOtherWeapon> otherWeaponsCopy = new List<IMRoleOtherWeapon>(playerStatus.OtherWeaponList);
            foreach (IMRoleOtherWeapon otherWeapon in otherWeaponsCopy)
            {
                UninstallOtherWeapon(playerStatus, otherWeapon);
            }
        }

        public static void UninstallOtherWeapon(IMRole playerStatus, IMRoleOtherWeapon otherWeapon)
        {
            // Clearing PropsID empties the slot but keeps it, so EquipmentOtherWeapon at location
            // 0 treats it as free.
            otherWeapon.PropsID = 0;
        }

        public static void EnableCastSkill(IMRole playerStatus, InputCode inputCode, int skillCode)
        {
            // Among casts bound to this input, the one with the given skill code is enabled and
            // the rest are disabled. If none matches, a new enabled cast is built from the
            // "Lachesis" skill table, with ComboType made of the range, a colon and the skill ID.
            int commandid = (int)inputCode;
            List<IMRoleSkillCast> commandSkillCasts = playerStatus.SkillCastList.Where(c => c.CommandID == commandid).ToList();
            bool isGet = false;
            foreach (IMRoleSkillCast skillCast in commandSkillCasts)
            {
                if (skillCast.SkillCode == skillCode)
                {
                    isGet = true;
                    skillCast.IsEnable = true;
                }
                else
                {
                    skillCast.IsEnable = false;
                }
            }
            if (!isGet)
            {
                ESkills skill = LObjectIndex.GetSkillByCharNameCode("Lachesis", skillCode);
                playerStatus.SkillCastList.Add(new IMRoleSkillCast()
                {
                    EmphasisID = 0,
                    Index = 0,
                    ComboType = skill.CastingRange.ToString() + ":" + skill.ID,
                    CommandID = commandid,
                    SkillID = skill.ID,
                    SkillCode = skill.GetSkillCode(),
                    CastRange = skill.CastingRange,
                    CurrentCoolingTime = 0,
                    DisplayGroup = skill.ID,
                    IsEnable = true,
                    InherentSkillsOrder = skill.InherentSkillOrder
                });
            }
        }

        public static IMRoleSkillCast GetCastSkill(IMRole playerStatus, InputCode inputCode)
        {
            // Returns the first enabled cast bound to the input, in list order, or null.
            foreach (IMRoleSkillCast skilCast in playerStatus.SkillCastList)
            {
                if (skilCast.IsEnable && skilCast.CommandID == (int)inputCode)
                {
                    return skilCast;
                }
            }
            return null;
        }

        public static GameObject CreateDropPropsModel(GameObject obj, int propid, int num, string dropModelName = "")
        {

            GameObject propsObj = null;
            // One pickup object is spawned per unit, each with Num 1 and Ordinary quality. The
            // last one is returned, or null when num is 0 or less. A missing prefab returns null
            // at once and leaves earlier pickups in place.
            for (int i = 0; i < num; i++)
            {
                EProps propsCfg = LBase.Get<EProps>(propid);
                var loadedAsset = (RENNETIXResource.Load("Prefabs/Props/" + propsCfg.Model));
                GameObject propsRes = loadedAsset as GameObject;
                if (propsRes == null)
                {
                    Debug.Log("没找到道具模型" + propsCfg.Model);
                    return null;
                }
                propsObj = GameObject.Instantiate(propsRes);
                propsObj.name = Guid.NewGuid().ToString();//确保唯一性
                // Pickups are placed at the source's x and y, with z forced to 0.
                propsObj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, 0);

                PropsTrigger propsTrigger = propsObj.AddComponent<PropsTrigger>();
                propsTrigger.PropsID = propid;
                propsTrigger.Quality = QualityType.Ordinary; //色阶_凡品
                propsTrigger.Num = 1;
                propsTrigger.CheckRange = 0.5f;
                EDropModelCfg dropModelCfg = LBase.ListAll<EDropModelCfg>().FirstOrDefault(c => c.ModelName == dropModelName);
                Rigidbody rig = propsObj.GetComponent<Rigidbody>();
                // A force config matching the drop model name gives random x and y forces within
                // its ranges. Otherwise the pickup is pushed straight up with a fixed force.
                if (dropModelCfg != null)
                {
                    rig.AddForce(new Vector3(UnityEngine.Random.Range(dropModelCfg.MinXForce, dropModelCfg.MaxXForce), UnityEngine.Random.Range(dropModelCfg.MinYForce, dropModelCfg.MaxYForce), 0));
                }
                else
                {
                    rig.AddForce(new Vector3(0, 7000, 0));
                }

                ///修改掉落物图标
                Transform child = propsObj.transform.Find("PropIcon");
                if (child)
                {
                    child.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("PropsIcon/" + propsCfg.Icon);
                }
                // Pickups that are not picked up automatically get a map marker.
                if (!propsCfg.IsAutoPickup)
                {
                    GateMapMarkCtr.GetInstance().AddCanPickUpProps(propsObj, propsCfg.Icon);
                }
                // Each spawned pickup is recorded in the stage's drop list with its name and
                // position, so CreateDropPropsModelByStatus can rebuild it later.
                LMapStatus.GetCurrentStageStatus().DropPropsList.Add(new IMStageProps()
                {
                    Name = propsObj.name,
                    PropsID = propsTrigger.PropsID,
                    Quality = propsTrigger.Quality,
                    Num = propsTrigger.Num,
                    CheckRange = propsTrigger.CheckRange,
                    RandomPropsList = propsTrigger.RandomPropsList,
                    IsItForSale = propsTrigger.IsItForSale,
                    PositionX = propsObj.transform.position.x,
                    PositionY = propsObj.transform.position.y,
                });
            }

            return propsObj;
        }

        /// <summary>
        /// Rebuilds a pickup from a stage record, reusing the saved name, position, quality, count
        /// and sale data. Unlike CreateDropPropsModel, it adds no new stage record and applies no
        /// force.
        /// </summary>
        public static GameObject CreateDropPropsModelByStatus(IMStageProps iMStageProps)
        {
            EProps propsCfg = LBase.Get<EProps>(iMStageProps.PropsID);
            var loadedAsset = (RENNETIXResource.Load("Prefabs/Props/" + propsCfg.Model));
            GameObject propsRes = loadedAsset as GameObject;
            if (propsRes == null)
            {
                Debug.Log("没找到道具模型" + propsCfg.Model);
                return null;
            }
            GameObject propsObj = GameObject.Instantiate(propsRes);
            propsObj.name = iMStageProps.Name;//确保唯一性
            propsObj.transform.position = new Vector3(iMStageProps.PositionX, iMStageProps.PositionY, 0);

            PropsTrigger propsTrigger = propsObj.AddComponent<PropsTrigger>();
            propsTrigger.PropsID = iMStageProps.PropsID;
            propsTrigger.Quality = iMStageProps.Quality;
            propsTrigger.Num = iMStageProps.Num;
            propsTrigger.CheckRange = iMStageProps.CheckRange;
            propsTrigger.RandomPropsList = iMStageProps.RandomPropsList;
            propsTrigger.IsItForSale = iMStageProps.IsItForSale;
            propsTrigger.SaveStatus = false;
            propsTrigger.SaveGlobalStatus = false;
            ///修改掉落物图标
            Transform child = propsObj.transform.Find("PropIcon");
            if (child)
            {
                child.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("PropsIcon/" + propsCfg.Icon);
            }
            if (!propsCfg.IsAutoPickup)
            {
                GateMapMarkCtr.GetInstance().AddCanPickUpProps(propsObj, propsCfg.Icon);
            }
            return propsObj;
        }


        /// <summary>
        /// 获得升级总进度
        /// </summary>
        /// <returns></returns>
        public static float GetUpgradeTotalProcess()
        {
            int total = 0;
            IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
            // The denominator sums the functional max levels, five per inherent skill, five per
            // weapon upgrade, and for each chip the highest level among props sharing its
            // SignName. The numerator sums current levels of the same groups. Example: a
            // functional max of 20, two inherent skills (10), one weapon (5) and a chip topping
            // out at 3 give 38, and levels summing to 19 yield 0.5.
            int functalTotal = LBase.ListAll<EFunctionalEnhancement>().Sum(c => c.MaxLevel);
            total += functalTotal;
            List<IMRoleSkillCast> inherentSkillList = roleStatus.SkillCastList.Where(c => c.IsInherentSkills).ToList();
            total += inherentSkillList.Count * 5;
            List<IMRoleEquipmentUpgrade> weaponEquUpgradeList = roleStatus.EquipmentUpgradeList.Where(c => c.Type == EquipmentType.Weapon).ToList();
            total += weaponEquUpgradeList.Count * 5;
            List<IMRoleEquipmentUpgrade> mChipEquUpgradeList = roleStatus.EquipmentUpgradeList.Where(c => c.Type == EquipmentType.MChip).ToList();
            int mChipTotal = 0;
            foreach (IMRoleEquipmentUpgrade item in mChipEquUpgradeList)
            {
                EProps props = LBase.Get<EProps>(item.PropsID);
                mChipTotal += LBase.ListAll<EProps>().Where(c => c.SignName == props.SignName).Max(c => c.Level);

            }
            total += mChipTotal;
            int process = roleStatus.FunctionaList.Sum(c => c.Level) +
                    inherentSkillList.Sum(c => c.Level) +
                    weaponEquUpgradeList.Sum(c => c.Level) +
                    mChipEquUpgradeList.Sum(c => c.Level);
            // With a total of 0 the float division gives NaN or infinity rather than throwing; the
            // per-category methods below behave the same way.
            return process * 1.0f / total;
        }

        public static float GetFunctionalUpgradeProcess()
        {
            IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
            // Progress of functional enhancements alone: current levels over the summed MaxLevel
            // of every enhancement config.
            int total = LBase.ListAll<EFunctionalEnhancement>().Sum(c => c.MaxLevel);
            return roleStatus.FunctionaList.Sum(c => c.Level) * 1.0f / total;
        }

        public static float GetSkillUpgradeProcess()
        {
            IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
            int total = 0;
            List<IMRoleSkillCast> inherentSkillList = roleStatus.SkillCastList.Where(c => c.IsInherentSkills).ToList();
            // Each inherent skill counts for five levels, so two skills at levels 3 and 2 give 5 /
            // 10 = 0.5.
            total += inherentSkillList.Count * 5;
            return inherentSkillList.Sum(c => c.Level) * 1.0f / total;
        }

        public static float GetEquipmentUpgradeProcess()
        {
            IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
            int total = 0;
            List<IMRoleEquipmentUpgrade> weaponEquUpgradeList = roleStatus.EquipmentUpgradeList.Where(c => c.Type == EquipmentType.Weapon).ToList();
            // Each weapon upgrade record counts for five levels, as in the total progress.
            total += weaponEquUpgradeList.Count * 5;
            return weaponEquUpgradeList.Sum(c => c.Level) * 1.0f / total;
        }

        public static float GetMChipUpgradeProcess()
        {
            IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
            int total = 0;
            List<IMRoleEquipmentUpgrade> mChipEquUpgradeList = roleStatus.EquipmentUpgradeList.Where(c => c.Type == EquipmentType.MChip).ToList();
            int mChipTotal = 0;
            foreach (IMRoleEquipmentUpgrade item in mChipEquUpgradeList)
            {
                EProps props = LBase.Get<EProps>(item.PropsID);
                // A chip's maximum is the highest Level among all props sharing its SignName.
                mChipTotal += LBase.ListAll<EProps>().Where(c => c.SignName == props.SignName).Max(c => c.Level);

            }
            total += mChipTotal;
            return mChipEquUpgradeList.Sum(c => c.Level) * 1.0f / total;
        }

        #endregion
    }
}
