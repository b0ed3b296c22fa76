namespace Assets.Scripts.Model.InstanceModel { 

using System;
/// <summary>
/// 保存游戏数据模型
/// </summary>
[Serializable]
public class IMGameTable
{
       
        /// <summary>
        /// 游戏存档的Id
        /// </summary>
	    public string ID { get; set; } 
      
        /// <summary>
        /// 游戏地图名称
        /// </summary>
	    public string MapName { get; set; } 
                
       /// <summary>
       /// 存窗备注
       /// </summary>
	    public string Tag { get; set; } 
     
        /// <summary>
        /// 存储时间
        /// </summary>
	    public DateTime SaveTime { get; set; } 
            
        /// <summary>
        /// 游戏时长
        /// </summary>
	    public int PlayTime { get; set; } 
        
        /// <summary>
        /// PlayerLevel
        /// </summary>
	    public int PlayerLevel { get; set; } 
        
        /// <summary>
        /// PlayerHp
        /// </summary>
	    public int PlayerHp { get; set; } 
      
        /// <summary>
        /// Upgrade
        /// </summary>
	    public double Upgrade { get; set; } 
       
        /// <summary>
        /// 职位
        /// </summary>
	    public string Jobtitle { get; set; } 
       
        /// <summary>
        ///杯的类型
        /// </summary>
	    public LicenseCupType CupType { get; set; } 
      
        /// <summary>
        /// 金币
        /// </summary>
	    public int Gold { get; set; }

        /// <summary>
        /// 游戏模式，0：Roguelike
        /// </summary>
        public GameModelType GameModel { get; set; } = GameModelType.Roguelike;

        /// <summary>
        /// 每周数量
        /// </summary>
        public int WeeklyNum { get; set; }  

        /// <summary>
        /// 游戏截图
        /// </summary>
	    public string Screenshot { get; set; }

        /// <summary>
        /// Jobtitle starts as an empty string rather than null; the other string fields stay null
        /// until set.
        /// </summary>
        public IMGameTable()
        {
            Jobtitle = "";
        }
}
}
