/*
 * Tracks whether a gate is open through a lazily created shared instance. CloseGate tears the
 * running gate down in order: it restores time scale and effects, resumes the game, replaces the
 * status, empties every pool and clears the player before freeing assets.
 */
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
	public class LGateShare
	{
		private static LGateShare _Instance;

		public bool IsOpened;

		public static LGateShare Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new LGateShare();
				}
				return _Instance;
			}
		}

		public void OpenGate()
		{
			IsOpened = true;
		}

		public void CloseGate()
		{
			IsOpened = false;
			SharedBattleCtr sharedBattleCtr = SharedBattleCtr.GetSharedBattleCtr();
			if (sharedBattleCtr != null)
			{
				sharedBattleCtr.TimeScaleChange(1f, 3.5f, false, false);
			}
			EffectMgr sharedEffectMgr = SharedBattleCtr.GetSharedEffectMgr();
			if (sharedEffectMgr != null)
			{
				sharedEffectMgr.StopColorCorrectEff();
			}
			GlobalSoundSettings soundSettings = GlobalSoundSettings.GetSoundSettings();
			if (soundSettings != null)
			{
				soundSettings.CurrentBackGroundMusicClip = null;
			}
			LGame.Resume(null, true, true);
			Lemon.SingletonBase<StatusManager>.Instance.CreateNewStatus();
			EffectPoolManager.DestroyAllEffect();
			CharPoolManager.DestroyAll();
			AudioPoolManager.DestroyAll();
			SkillAreaPoolManager.DestroyAll();
			MissilesPoolManager.DestroyAll();
			MissilesAreaPoolManager.DestroyAll();
			LWeather.UnLoadGateWeatherObj();
			LPlayerStatus.player = null;
			LMapStatus.IsGameFirstOpened = true;
			// This runs last because Unity unloads only assets that nothing references, which
			// holds once the pools are destroyed and the player is cleared.
			Resources.UnloadUnusedAssets();
		}
	}
}
