namespace Assets.Scripts.Model.InstanceModel { 
using System;
using System.Collections.Generic;
using Assets.Scripts.Model.Logic;
/// <summary>
/// 保存游戏状态管理类
/// </summary>
[Serializable]
public class IMGame
{
                
        /// <summary>
        /// 游戏存档的ID
        /// </summary>
	    public string ID;

        /// <summary>
        /// TeachGateIndex
        /// </summary>
	    public int TeachGateIndex;

        /// <summary>
        /// NotNeedGuide
        /// </summary>
	    public bool NotNeedGuide;

        /// <summary>
        /// 游戏时长
        /// </summary>
	    public float GameTimeLength;

        /// <summary>
        /// 记录boss战开启的初始时间
        /// </summary>
        public float BossBattleTime;

        /// <summary>
        /// 是否处于boss战
        /// </summary>
        public bool InBoosBattle;

        /// <summary>
        /// 记录死亡次数，用于boss战时权重
        /// </summary>
        public int DeadTimes;

        /// <summary>
        /// 地图难度等级（大地图推进）
        /// </summary>
        public int DifficultyLevel = 1;

        /// <summary>
        /// 游戏背景音乐
        /// </summary>
	    public string BackGroundMusic = "";

        /// <summary>
        /// 记录当天
        /// </summary>
        public int WeeklyNum;

        /// <summary>
        /// 游戏版本
        /// </summary>
	    public string GameVersion = "";

        /// <summary>
        ///游戏模式，0：Roguelike
        /// </summary>
        public GameModelType GameModel = GameModelType.Roguelike;

        /// <summary>
        /// 是否破图重启
        /// </summary>
        public bool ReStart;

        /// <summary>
        /// 全局天气状态
        /// </summary>
        public IMStageWeather WeatherStatus;

        /// <summary>
        /// 地图状态集
        /// </summary>
        public List<IMStage> MapStatusList;
       
        /// <summary>
        /// 玩家角色状态集
        /// </summary>
        public List<IMRole> RoleStatusList;

        /// <summary>
        /// 随机锁定的状态集
        /// </summary>
        public List<IMRandomLock> RandomLockList;

        /// <summary>
        /// 阵营亲密度
        /// </summary> 
        public Dictionary<CampType, IMCampFavorability> IMCampFavorabilityDictionary;

        /// <summary>
        /// 已触发的引导列表
        /// </summary>
        public List<string> GuideAlreadyList;

        /// <summary>
        /// DifficultyLevel starts at 1 and GameModel at Roguelike through their field initializers,
        /// which run before this constructor body.
        /// </summary>
        public IMGame()
        {
            // The save ID is built from the local clock to the second, e.g. "SaveGameStatus_" plus
            // "20240101120000" style digits; two games created within the same second get the same
            // ID.
            ID = "SaveGameStatus_"+ DateTime.Now.ToString("yyyyMMddHHmmss");
            // Weather starts unset; readers must handle a null WeatherStatus until a stage assigns
            // one.
            WeatherStatus = null;
            RandomLockList = new List<IMRandomLock>();
            RoleStatusList = new List<IMRole>();
            MapStatusList = new List<IMStage>();
            GuideAlreadyList = new List<string>();
            // Every collection is created empty so a new game can be filled and serialized without
            // null entries.
            IMCampFavorabilityDictionary = new Dictionary<CampType, IMCampFavorability>();
        }
}
}
