/*
 * Records which guide signs have been met in the shared status list. Each sign is added at most
 * once; the guide methods differ only in which conditions block recording.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
	public class LGuide
	{
		/// <summary>
		/// Blocked when guides are turned off or a drama is playing; AddGuide ignores the off
		/// switch and OtherGuide ignores the drama.
		/// </summary>
		public static void Guide(string sign, string Name, float lazytime = 0f)
		{
			if (Lemon.SingletonBase<StatusManager>.Instance.GStatus.NotNeedGuide)
			{
				return;
			}
			if (LGame.InDrama)
			{
				return;
			}
			if (Lemon.SingletonBase<StatusManager>.Instance.GStatus.GuideAlreadyList.Contains(sign))
			{
				return;
			}
			Lemon.SingletonBase<StatusManager>.Instance.GStatus.GuideAlreadyList.Add(sign);
		}

		public static void AddGuide(string sign, string Name, float lazytime = 0f)
		{
			if (LGame.InDrama)
			{
				return;
			}
			if (Lemon.SingletonBase<StatusManager>.Instance.GStatus.GuideAlreadyList.Contains(sign))
			{
				return;
			}
			Lemon.SingletonBase<StatusManager>.Instance.GStatus.GuideAlreadyList.Add(sign);
		}

		public static void OtherGuide(string sign, string Name, float lazytime = 0f)
		{
			if (Lemon.SingletonBase<StatusManager>.Instance.GStatus.NotNeedGuide)
			{
				return;
			}
			if (Lemon.SingletonBase<StatusManager>.Instance.GStatus.GuideAlreadyList.Contains(sign))
			{
				return;
			}
			Lemon.SingletonBase<StatusManager>.Instance.GStatus.GuideAlreadyList.Add(sign);
		}

		public static bool IsGuide(string sign)
		{
			return Lemon.SingletonBase<StatusManager>.Instance.GStatus.GuideAlreadyList.Contains(sign);
		}

		/// <summary>
		/// Returns true only when the player is within 3 units horizontally and 2 vertically of
		/// obj, e.g. 2.5 and 1.5 away. With guides off, the sign is still recorded through
		/// AddGuide, but false is returned.
		/// </summary>
		public static bool MeetGuide(GameObject obj, string sign, string Name)
		{
			if (LGame.InDrama)
			{
				return false;
			}
			if (LPlayerStatus.GetCurrentPlayer() == null)
			{
				return false;
			}
			float num = Mathf.Abs(obj.transform.position.x - LPlayerStatus.GetCurrentPlayer().transform.position.x);
			float num2 = Mathf.Abs(obj.transform.position.y - LPlayerStatus.GetCurrentPlayer().transform.position.y);
			if ((double)num < 3.0 && (double)num2 < 2.0)
			{
				if (Lemon.SingletonBase<StatusManager>.Instance.GStatus.NotNeedGuide)
				{
					AddGuide(sign, "", 0f);
					return false;
				}
				Guide(sign, Name, 0f);
				return true;
			}
			return false;
		}
	}
}
