namespace Assets.Scripts.Model.InstanceModel { 

using System;
/// <summary>
/// 保存击杀的门
/// </summary>
[Serializable]
public class IMKilledCharGate 
{
		/// <summary>
		///门的ID
		/// </summary>
		public   int GateID { get; set; }

		/// <summary>
		/// Kills recorded so far at this gate; starts at 0 and is raised one per kill.
		/// </summary>
		public   int CurKilledNum { get; set; }

		/// <summary>
		/// 总数目	
		/// </summary>
		public   int TotalNum { get; set; }
}
}
