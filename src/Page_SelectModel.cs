/*
 * Game mode selection page. Init shows the UI background and opening effect, hides the gate
 * weather object if there is one, sets LGame.IsUIOpen, runs the game and wires up the menu.
 * Changing the selection moves the highlight and shows a localized description. A click creates a
 * new status, sets its mode and opens Page_StartOP. Free clears IsUIOpen and hides the opening
 * effect.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Model.DAL;

/// <summary>
/// 选择模式
/// </summary>
public class Page_SelectModel : ContentPage
{
    //菜单
    public Control_PressToMove MenuObj;
    //UI开场
    public GameObject UIStartEffectObj;
    //模式说明
    public Text ModelInfo;

    protected override void Init()
    {
        base.Init();

        //显示UI背景
        AppUI.Instance.UIBack.gameObject.SetActive(true);

        //打开UI动画
        UIStartEffectObj.gameObject.SetActive(true);

        var obj = LWeather.GetGateWeatherObj();
        // The weather object may be absent, so it is checked before it is hidden.
        if (obj) obj.SetActive(false);

        LGame.IsUIOpen = true;
        LGame.Run();

        MenuObj.SetFocus(true);

        MenuObj.OnItemClicked = OnItemClicked;
        MenuObj.OnSelectedChanged = OnSelectedChanged;
    }

    private void Update()
    {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down, true))
        {
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }
    }

    protected override void Free()
    {
        LGame.IsUIOpen = false;
        //背景收起
        UIStartEffectObj.gameObject.SetActive(false);

        base.Free();
    }

    private void OnItemClicked(GameObject sender)
    {
        var itemName = sender.name;

        // A new status is created for any clicked item. Names other than "story" and "roguelike"
        // leave whatever GameModel the new status starts with.
        StatusManager.Instance.CreateNewStatus();
        if (itemName == "story")
        {
            StatusManager.Instance.GStatus.GameModel = GameModelType.Story;
        }
        else if (itemName == "roguelike")
        {
            StatusManager.Instance.GStatus.GameModel = GameModelType.Roguelike;
        }

        //新建游戏
        AppUI.GetWindow<PagesWindow>().ShowPage("Page_StartOP", true);
    }

    private void OnSelectedChanged(GameObject sender, GameObject target)
    {
        //选中
        for (int i = 0; i < sender.transform.childCount; i++)
        {
            sender.transform.GetChild(i).Find("ItemSelected").gameObject.SetActive(false);
        }

        Transform modeItemSelected = target.transform.Find("ItemSelected");
        if (modeItemSelected != null)
        {
            modeItemSelected.gameObject.SetActive(true);
        }

        var name = target.name;
        // Names other than the two modes leave the previous description text unchanged.
        switch (name)
        {
            case "story":
                ModelInfo.text = LLanguageInfo.GetValue("ui_1496");
                break;

            case "roguelike":
                ModelInfo.text = LLanguageInfo.GetValue("ui_1497");
                break;
        }
    }
}
