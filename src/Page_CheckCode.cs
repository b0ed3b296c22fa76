/*
 * Gates entry to the main page behind a code check: the entered code, a machine-and-user name and
 * a code from LSerialNumber are sent to the "App/Check" web API. A true reply opens Page_Main;
 * otherwise, or when the field is empty, a localized hint is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
/// <summary>
/// 验证码页面
/// </summary>
public class Page_CheckCode : ContentPage
{
    public InputField TextCode;
    public Button ButtonEnter;

    protected override void Init()
    {
        base.Init();

        EventListener.Get(ButtonEnter.gameObject).onClick = OnButtonEnterClicked;
    }

    protected override void Free()
    {
        base.Free();
    }

    private void OnButtonEnterClicked(GameObject sender)
    {
        // An empty field shows hint "ui_59" without calling the API.
        if (string.IsNullOrEmpty(TextCode.text))
        {
            UI.GetComponent<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_59"), true);
            return;
        }
        // Device name has the form "MachineName-UserName".
        string deviceName = Environment.MachineName + "-" + Environment.UserName;
        string deviceCode = LSerialNumber.GetMacByNetworkInterface();
        AppUI.Instance.CallWebApi<bool>("App/Check", OnCheckCallBack, TextCode.text, deviceName, deviceCode);
    }
    private void OnCheckCallBack(ServiceReturn ret)
    {
        // The reply data is cast straight to bool; true opens Page_Main, false shows hint "ui_60".
        bool number = (bool)ret.GetData(null);
        if (number)
        {
            AppUI.GetWindow<PagesWindow>("").ShowPage("Page_Main", true);
        }
        else
        {
            UI.GetComponent<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_60"), true);
        }
    }
}
