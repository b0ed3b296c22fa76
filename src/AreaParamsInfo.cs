
/// <summary>
/// Settings for one skill area. Comments are translated from the source.
/// </summary>
public class AreaParamsInfo
{
	//区域路径
	public string m_AreaName = string.Empty;
	//区域存在时间
	public float m_LifeTime;
	//生命周期内被触发的次数
	public int m_LimitEffCount;
	//触发次数上限
	public int m_TriggerCountLimit = int.MaxValue;
	//同一个单位触发的间隔时间
	public float m_EffInterval;
	//是否需要射线检测
	public bool m_IsNeedRayJudge = true;
	//需要暂停对象的层级
	public int m_SceneBreakParam;
	//是否要销毁当前挂载对象
	public bool m_IsDestroyParent;
	//是否友方事件
	public bool m_IsFriendlyEvent;
	//是否是击倒方式
	public bool m_IsKnockDownEvent;
	//挂载区域的父节点
	public string m_ParentNode;
	//若友方事件触发，是否在列表中包含发射者
	public bool m_IsContainsSelfByFriendly = true;
	//判断是否是每个单位触发一次的
	public bool m_IsOneObjTriggerOnce;
	//是否是UnscaledTime，只有暂停的时候，然后特意需要这个aoe到生命周期时要固定时间销毁，就写true。
	public bool m_UnscaledTime;
}
