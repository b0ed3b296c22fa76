namespace Assets.Scripts.Model.InstanceModel { 

using System;
/// <summary>
/// 地点
/// </summary>
[Serializable]
public class IMMapGrid
{
	/// <summary>
	/// 地点名称
	/// </summary>
	public string Name { get; set; }

	/// <summary>
	/// 地点坐标X
	/// </summary>
	public double StartX { get; set; }
	/// <summary>
	/// 地点坐标Y
	/// </summary>
	public  double StartY { get; set; }

	/// <summary>
	/// 地点范围宽度
	/// </summary>
	public  double Width { get; set; }

	/// <summary>
	/// 地点范围高度
	/// </summary>
	public  double Height { get; set; }

	/// <summary>
	/// 是否到过
	/// </summary>
	/// <value><c>true</c> if have been to; otherwise, <c>false</c>.</value>
	public  bool HaveBeenTo { get; set; }

}
}
