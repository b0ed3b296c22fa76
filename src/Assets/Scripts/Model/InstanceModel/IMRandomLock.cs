/*
 * Holds an entity ID and four integer values as a plain settable data record, with no behaviour.
 */
namespace Assets.Scripts.Model.InstanceModel
{
	public class IMRandomLock
	{
		public int EntityID
		{
			get;
			set;
		}

		public int Num1
		{
			get;
			set;
		}

		public int Num2
		{
			get;
			set;
		}

		public int Num3
		{
			get;
			set;
		}

		public int Num4
		{
			get;
			set;
		}
	}
}
