/*
 * Boot page. On a 32-bit OS it shows an error dialog whose button quits the application. Otherwise
 * it loads the audio and missile pools, object indices, weather, platform SDK, data cache and game
 * settings. One second later it shows Page_Main.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using Lemon;
using DG.Tweening;
using UnityEngine;

public class Page_Logo : ContentPage
{
    protected override void Init()
    {
        base.Init();

        DOTween.defaultTimeScaleIndependent = true;                                     // 补间动画不受时间缩放影响
        //是否支持32位操作系统
        if (!Environment.Is64BitOperatingSystem)
        {
            // The language component is removed from the submit button's label before the fixed
            // English message is shown.
            UnityEngine.Object.Destroy(AppUI.GetWindow<DialogBoxWindow>().BtnSubmit.transform.Find("Text").gameObject.GetComponent<Control_TextLanguage>());
            AppUI.GetWindow<DialogBoxWindow>().Show("Error message", "", "The game does not support 32-bit systems", 800f, 250f, (g) =>
            {
                Application.Quit();
            }, null);
            // Returning here skips all loading, so only the dialog remains usable.
            return;
        }
        MultiObjectManager.Load(GameObject.Find("MultiObjectManager").gameObject);

        AudioPoolManager.LoadAudioToPool(); // 加载Audio 声音对象池
        MissilesPoolManager.LoadToPool();
        MissilesAreaPoolManager.LoadAreaToPool();
        LObjectIndex.InitAllIndex();
        LWeather.LoadWeather(App.Instance.WeatherObj);

        var achievement = AchievementManager.Instance;
        //成就系统
        PlatformSdk.Init();

        DBase.LoadAllDataToCache();

        //游戏设置数据,读取音量、背景音乐、语言等
        LGameSetting.ReadSetting();
        // Invoke finds StartApp by name, so renaming the method stops the main page from opening.
        this.Invoke("StartApp", 1f);
    }

    private void StartApp()
    {
        AppUI.GetWindow<PagesWindow>().ShowPage("Page_Main");
    }
}
