/*
 * Holds one role (character) row and derives runtime data from it. FightAttribute and
 * LevelModelList are looked up lazily through LObjectIndex: the first by ModelType.Role and ID,
 * the second by the LevelMode string. Each is cached in a private field for the object's lifetime.
 * GetActionConfigList parses the ActionMode string into ActionConfig entries. The constructor
 * seeds defaults for distances, timings, death effects and empty model strings. CopyTo copies the
 * configured values onto another ERole without touching its ID or caches.
 */
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    public class ERole : EBase//角色表
    {
        /// <summary>
        /// Lazy caches behind FightAttribute and LevelModelList. Unlike the prop lists, they are
        /// not refreshed in the editor.
        /// </summary>
        private EFightRoleAttribute _FightAttribute = null;
        private List<ERoleLevel> _LevelModelList = null;
        /// <summary>
        /// 角色实例名称【运行时显示】
        /// </summary>
        public string RoleName { get; set; }
        /// <summary>
        /// 角色作为陷阱组时的昵称
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// 标签【备用】
        /// </summary>
        public string Tag { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public CharSex Sex { get; set; }
        /// <summary>
        /// 阵营
        /// </summary>
        public CampType SideNum { get; set; }
        /// <summary>
        /// 作为敌人时的阵营
        /// </summary>
        public CampType DramaCamp { get; set; }
        /// <summary>
        /// 忽略角色碰撞
        /// </summary>
        public bool IgnoreCharCollider { get; set; }
        /// <summary>
        /// 忽略物体碰撞【实体名称】
        /// </summary>
        public string IgnoreObjectsCollider { get; set; }
        /// <summary>
        /// 肖像
        /// </summary>
        public string Avatar { get; set; }
        /// <summary>
        /// 死后奖励经验
        /// </summary>
        public int DeadExperience { get; set; }
        /// <summary>
        /// 头发模型
        /// </summary>
        public string HairModel { get; set; }
        /// <summary>
        /// 头部模型
        /// </summary>
        public string HeadModel { get; set; }
        /// <summary>
        /// 身体上身模型
        /// </summary>
        public string UpperBodyModel { get; set; }
        /// <summary>
        /// 身体下身模型
        /// </summary>
        public string LowerBodyModel { get; set; }
        /// <summary>
        /// 武器模型
        /// </summary>
        public string WeaponModel { get; set; }
        /// <summary>
        /// 等级模型
        /// </summary>
        public string LevelMode { get; set; }
        /// <summary>
        /// 动作模型
        /// </summary>
        public string ActionMode { get; set; }
        /// <summary>
        /// 类别
        /// </summary>
        public CharType Type { get; set; }
        /// <summary>
        /// 物种
        /// </summary>
        public SpeciesType Species { get; set; }
        /// <summary>
        /// 物种类型
        /// </summary>
        public SpeciesCategory SpeciesCategory { get; set; }
        /// <summary>
        /// 是否需要转动
        /// </summary>
        public bool NeedTurn { get; set; }
        /// <summary>
        /// 活动范围
        /// </summary>
        public SpaceRange ActivityRange { get; set; }
        /// <summary>
        /// 装备道具列表
        /// </summary>
        public string InitEquipment { get; set; }
        /// <summary>
        /// 角色Buff列表
        /// </summary>
        public string InitBuffs { get; set; }
        /// <summary>
        /// 轮询距离
        /// </summary>
        public float DisableDistance { get; set; }
        /// <summary>
        /// 轮询纵向高度
        /// </summary>
        public float DisableDistanceY { get; set; }
        /// <summary>
        /// 主体是否可碰撞
        /// </summary>
        public bool MainBodyCanBeHit { get; set; }
        /// <summary>
        /// 待机动作类型
        /// </summary>
        public StandByType StandByType { get; set; }
        /// <summary>
        /// 可视体积，用于子弹射击攻击判定
        /// </summary>
        public float VisableBodySize { get; set; }
        /// <summary>
        /// 图鉴编号
        /// </summary>
        public int IllustratedID { get; set; }
        /// <summary>
        /// 是否计算阻挡
        /// </summary>
        public bool FindIgnoreBlock { get; set; }
        /// <summary>
        /// 遭遇背景音
        /// </summary>
        public string MeetBackgroundMusic { get; set; }
        /// <summary>
        /// 遭遇boss距离
        /// </summary>
        public float MeetBossDistance { get; set; }
        /// <summary>
        /// 模型名字
        /// </summary>
        public string FBXName { get; set; }
        /// <summary>
        /// 张贴材质的模型部件名称
        /// </summary>
        public string PartMeshList { get; set; }

        /// <summary>
        /// 死亡停留时间
        /// </summary>
        public float DeadKeeTime { get; set; }

        /// <summary>
        /// 死亡特效
        /// </summary>
        public string NormalDeadEffect { get; set; }

        /// <summary>
        /// 死亡特效
        /// </summary>
        public string FrozenDeadEffect { get; set; }

        /// <summary>
        /// 死亡特效
        /// </summary>
        public string BurnDeadEffect { get; set; }
        /// <summary>
        /// 初始化赠送金币
        /// </summary>
        public int InitGold { get; set; }

        /// <summary>
        /// false不显示受击特效
        /// </summary>
        public bool BeHitEffect { get; set; } = true;

        /// <summary>
        /// 角色已近战斗属性
        /// </summary>
        [NotDataField]
        public EFightRoleAttribute FightAttribute
        {
            get
            {
                // Fetched once per instance by ModelType.Role and ID. A null result is looked up
                // again on the next read.
                if (_FightAttribute == null)
                {
                    _FightAttribute = LObjectIndex.GetFightRoleAttributeByTypeAndOwnerID(ModelType.Role, ID);
                }
                return _FightAttribute;
            }
        }

        /// <summary>
        /// 等级集合
        /// </summary>
        [NotDataField]
        public List<ERoleLevel> LevelModelList
        {
            get
            {
                // Cached against the LevelMode value at the first read. Changing LevelMode
                // afterwards does not refresh the list.
                if (_LevelModelList == null)
                {
                    _LevelModelList = LObjectIndex.ListRoleLevelByModelName(LevelMode);
                }
                return _LevelModelList;
            }
        }
        /// <summary>
        /// 获得动作配置
        /// </summary>
        /// <returns></returns>
        public List<ActionConfig> GetActionConfigList()
        {
            var result = new List<ActionConfig>();
            // A null or empty ActionMode gives an empty list rather than an error.
            if (!string.IsNullOrEmpty(this.ActionMode))
            {
                // Format: groups separated by '|', each group "dayNight*parts*model", with parts
                // separated by '#'. Example: "0*A#B*M" yields one config with DayAndNight value 0,
                // parts [A, B] and ModelName M.
                var modelSetting = this.ActionMode.Split(new char[] { '|' });//根据'|'将动作配置分成若干组成静态动作，根据*分割成数组

                foreach (var item in modelSetting)
                {
                    // Each group needs at least three '*'-separated fields; fewer throws
                    // IndexOutOfRangeException. A trailing '|' produces an empty group, which
                    // fails the enum parse. Fields beyond the third are ignored.
                    var subitem = item.Split(new char[] { '*' });
                    var config = new ActionConfig
                    {
                        DayAndNight = (DayAndNight)System.Enum.Parse(typeof(DayAndNight), subitem[0]),//根据dayandnight得到白天和黑夜两种不同动作配置
                        ModelName = subitem[2]
                    };
                    // An empty middle field, as in "0**M", gives an empty parts list instead of a
                    // list holding one empty string.
                    if (string.IsNullOrEmpty(subitem[1]))
                    {
                        config.LifeCharParts = new List<string>();
                    }
                    else
                    {
                        config.LifeCharParts = subitem[1].Split(new char[] { '#' }).ToList();
                    }
                    result.Add(config);
                }
            }
            return result;
        }
        /// <summary>
        /// Defaults for a new role. The level and action mode strings start as "" rather than null,
        /// so GetActionConfigList returns an empty list and the level lookup receives an empty
        /// name.
        /// </summary>
        public ERole()
        {
            MainBodyCanBeHit = true;
            DisableDistance = 30f;
            DisableDistanceY = 8f;
            NeedTurn = true;
            DramaCamp = CampType.Player;
            LevelMode = "";
            ActionMode = "";
            HairModel = "";
            HeadModel = "";
            LowerBodyModel = "";
            UpperBodyModel = "";
            WeaponModel = "";
            DeadKeeTime = 2f;
            NormalDeadEffect = "BloodFX";
            FrozenDeadEffect = "IceShatterFX";
            BurnDeadEffect = "FireFX";


        }
        /// <summary>
        /// 复制到另一个对象
        /// </summary>
        /// <param name="targetObj"></param>
        public void CopyTo(ERole targetObj)
        {
            // Copies every configured property but not ID, FightAttribute or LevelModelList. The
            // target keeps its own ID and caches, so a target that already read LevelModelList
            // keeps the list for its old LevelMode.
            targetObj.RoleName = this.RoleName;
            targetObj.NickName = this.NickName;
            targetObj.Tag = this.Tag;
            targetObj.Sex = this.Sex;
            targetObj.SideNum = this.SideNum;
            targetObj.DramaCamp = this.DramaCamp;
            targetObj.IgnoreCharCollider = this.IgnoreCharCollider;
            targetObj.IgnoreObjectsCollider = this.IgnoreObjectsCollider;
            targetObj.Avatar = this.Avatar;
            targetObj.DeadExperience = this.DeadExperience;
            targetObj.HairModel = this.HairModel;
            targetObj.HeadModel = this.HeadModel;
            targetObj.UpperBodyModel = this.UpperBodyModel;
            targetObj.LowerBodyModel = this.LowerBodyModel;
            targetObj.WeaponModel = this.WeaponModel;
            targetObj.LevelMode = this.LevelMode;
            targetObj.ActionMode = this.ActionMode;
            targetObj.Type = this.Type;
            targetObj.Species = this.Species;
            targetObj.SpeciesCategory = this.SpeciesCategory;
            targetObj.NeedTurn = this.NeedTurn;
            targetObj.ActivityRange = this.ActivityRange;
            targetObj.InitEquipment = this.InitEquipment;
            targetObj.InitBuffs = this.InitBuffs;
            targetObj.DisableDistance = this.DisableDistance;
            targetObj.DisableDistanceY = this.DisableDistanceY;
            targetObj.MainBodyCanBeHit = this.MainBodyCanBeHit;
            targetObj.StandByType = this.StandByType;
            targetObj.VisableBodySize = this.VisableBodySize;
            targetObj.IllustratedID = this.IllustratedID;
            targetObj.FindIgnoreBlock = this.FindIgnoreBlock;
            targetObj.MeetBackgroundMusic = this.MeetBackgroundMusic;
            targetObj.MeetBossDistance = this.MeetBossDistance;
            targetObj.FBXName = this.FBXName;
            targetObj.PartMeshList = this.PartMeshList;
            targetObj.DeadKeeTime = this.DeadKeeTime;
            targetObj.NormalDeadEffect = this.NormalDeadEffect;
            targetObj.FrozenDeadEffect = this.FrozenDeadEffect;
            targetObj.BurnDeadEffect = this.BurnDeadEffect;
            targetObj.InitGold = this.InitGold;
            targetObj.BeHitEffect = this.BeHitEffect;
        }
    }
}
