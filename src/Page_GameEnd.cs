/*
 * After a game is cleared, waits two seconds and then resets the current save for a new cycle. It
 * increments WeeklyNum, sets ReStart, refills HP and potions, and clears tasks, map, role, lock,
 * camp and guide state while keeping only the player as a role, then saves. Time scale, colour
 * correction, music, all object pools and the weather object are then reset. The Page_Archive page
 * opens one second later for that save.
 */
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using System.Linq;
using UnityEngine;

/// <summary>
/// 页面
/// </summary>
public class Page_GameEnd : ContentPage
{
    protected override void Init()
    {
        base.Init();  
        // Invoke looks up the method by name, so the string must match StartApp exactly.
        this.Invoke("StartApp", 2f); 
    }

    private void StartApp()
    {
        //通关状态
        var g = StatusManager.Instance.GStatus;
        g.WeeklyNum += 1;
        g.ReStart = true;
        var player = LPlayerStatus.GetCurrentPlayerStatus();
        player.CurHP = player.FightAttribute.LifeLimit;
        //玩家状态
        player.ShortcutKeyList.FirstOrDefault().Num = player.MaxTreatmentPotionNum;
        player.TaskList.Clear();
        foreach (var item in player.PropsList)
            item.GateID = 0;

        g.BackGroundMusic = "";
        g.MapStatusList.Clear();
        g.RoleStatusList.Clear();
        // The role list is cleared and then given only the current player.
        g.RoleStatusList.Add(player);
        g.RandomLockList.Clear();
        g.IMCampFavorabilityDictionary.Clear();
        g.GuideAlreadyList.Clear();
        LMapStatus.SaveGameTask(g.ID, null);

        var sharedBattleCtr = SharedBattleCtr.GetSharedBattleCtr();
        if (sharedBattleCtr)
        {
            sharedBattleCtr.TimeScaleChange(1f, 3.5f); // 恢复场景时间速度
        }

        var effectMgr = SharedBattleCtr.GetSharedEffectMgr();
        if (effectMgr)
        {
            effectMgr.StopColorCorrectEff();
        }

        var soundSettings = GlobalSoundSettings.GetSoundSettings();
        if (soundSettings)
        {
            soundSettings.CurrentBackGroundMusicClip = null; // 清理背景音乐数据
        }

        LGame.Resume(); // 通关时候，继续游戏

        EffectPoolManager.DestroyAllEffect();
        CharPoolManager.DestroyAll();
        AudioPoolManager.DestroyAll();
        SkillAreaPoolManager.DestroyAll();
        MissilesPoolManager.DestroyAll();
        MissilesAreaPoolManager.DestroyAll();
        LWeather.UnLoadGateWeatherObj();
        // The player reference is cleared after the pools are emptied, so it is rebuilt on the
        // next entry.
        LPlayerStatus.player = null;
        LMapStatus.IsGameFirstOpened = true;
        Resources.UnloadUnusedAssets();
        //打开游戏状态界面
        var seq = DOTween.Sequence();
        // The archive page opens one second after the cleanup above.
        seq.AppendInterval(1f);
        seq.AppendCallback(() => AppUI.GetWindow<PagesWindow>().ShowPage("Page_Archive", true, StatusManager.Instance.GStatus.ID));
    }
}
