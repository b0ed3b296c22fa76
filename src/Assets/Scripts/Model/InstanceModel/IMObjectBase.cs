namespace Assets.Scripts.Model.InstanceModel { 

using System;
/// <summary>
/// 基础物件，保存基础信息模型
/// </summary>
[Serializable]
public class IMObjectBase
{
       
        /// <summary>
        /// 存储物体名称
        /// </summary>
	    public string Name;
    
        /// <summary>
        /// TriggerFlag
        /// </summary>
	    public bool IsTrigger = false; 
       
        /// <summary>
        /// IsDead
        /// </summary>
	    public bool IsDead; 
   
        /// <summary>
        /// Tag
        /// </summary>
	    public int Tag;

        /// <summary>
        /// 类型
        /// </summary>
        public string Type;

        /// <summary>
        /// 是否存储于全局信息
        /// </summary>
        public bool SaveGlobalStatus;

        /// <summary> 
        /// 存储值，各种存储状态值
        /// </summary>
        public string Value;
}
}
