namespace Assets.Scripts.Model.InstanceModel
{
    using Assets.Scripts.Model.Logic;
    using System;
    using System.Collections.Generic;

    /// <summary>
    ///玩家成就信息记录
    /// </summary>
    [Serializable]
    public class IMAchievementData
    {
        /// <summary>
        /// 记录玩家累计杀敌数目（成就用到）
        /// </summary>
        /// <value>杀敌总数</value>
        public int KilledTotalNum { get; set; }
        /// <summary>
        /// 记录玩家累计死亡数目（成就用到）
        /// </summary>
        /// <value>死亡总数</value>
        public int DeadTotalNum { get; set; }
        /// <summary>
        /// 记录玩家最远抵达到门（成就用到）
        /// </summary>
        /// <value>最远抵达到门</value>
        public int FarthestArrivalGate { get; set; }
        /// <summary>
        /// 记录玩家最远抵达到门SceneID
        /// </summary>
        public string FarthestArrivalBlock { get; set; }

        /// <summary>
        /// 获取或设置杯
        /// </summary>
        /// <value>杯</value>
        public IMRoleLicense MaxLicense { get; set; }
        /// <summary>
        /// 成就
        /// </summary>
        public List<IMAchievement> AchievementList { get; set; }
        /// <summary>
        /// 使用特定的计数
        /// </summary>
        public Dictionary<string, int> GameUsedProps = new Dictionary<string, int>();
        /// <summary>
        /// 死亡次数统计
        /// </summary>
        public Dictionary<string, int> GameDeadTimes = new Dictionary<string, int>();
        /// <summary>
        /// 每个精通技能的个数
        /// </summary>
        public Dictionary<string, int> GameMasteryNum = new Dictionary<string, int>();
        /// <summary>
        /// 获得过的道具
        /// </summary>
        public List<int> PickPropsList { get; set; }
        /// <summary>
        /// 图鉴列表
        /// </summary>
        public List<int> IllustratedList { get; set; }

        /// <summary>
        /// 游戏时长
        /// </summary>
        /// <value>The totalGameTime.</value>
        public float TotalGameTime { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Assets.Scripts.Model.InstanceModel.IMAchievementData"/> class.
        /// </summary>	
        public IMAchievementData()
        {
            // Lists start empty rather than null so callers can add and query without null checks
            // on a fresh record.
            PickPropsList=new List<int>();
            AchievementList=new List<IMAchievement>();
            IllustratedList=new List<int>();
            // GameDeadTimes is already initialized at its declaration, so this reassignment just
            // replaces one empty dictionary with another; GameUsedProps and GameMasteryNum rely on
            // their field initializers alone.
            GameDeadTimes=new Dictionary<string, int>();
        }

    }
}
