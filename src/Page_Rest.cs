/*
 * Rest point menu. Init pauses the game, opens the window and restores menu focus by the
 * remembered item name. It places the background panel just above the current tips object on
 * screen. Menu items act by GameObject name: "strengthen", "archive", "readfile" and "transfer".
 * Cancel closes the page and runs OnPageClosed once. Free forgets the remembered item, takes focus
 * away and resumes the game.
 */
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using System;
using UnityEngine;

/// <summary>
/// 休息处
/// </summary>
public class Page_Rest : ContentPage
{
    /// <summary>
    /// 背包图案
    /// </summary>
    public RectTransform BoxBg;

    /// <summary>
    /// 选项列表
    /// </summary>
    public Control_PressToMove MenuObj;

    /// <summary>
    /// 页面关闭事件
    /// </summary>
    public Action OnPageClosed;

    /// <summary>
    /// 记录当前选择的菜单
    /// </summary>
    private GameObject SelectItem;

    protected override void Init()
    {
        base.Init();

        LGame.Stop();

        UIUtility.OpenWindow();

        //提示文字
        MenuObj.SetFocus(true, SelectItem == null ? "" : SelectItem.name);
        MenuObj.OnItemClicked = OnItemClicked;
        MenuObj.OnSelectedChanged = OnSelectedChanged;

        //将背景移动到对应位置
        var TipsObj = LGame.CurrentTipsObj;
        // Anchors one world unit above the tips object.
        Vector3 position = new Vector3(TipsObj.transform.position.x, TipsObj.transform.position.y + 1, TipsObj.transform.position.z);
        Vector3 screenPos = LWeather.GetGateCamera().GetComponent<Camera>().WorldToViewportPoint(position);
        Vector3 uiPosScreen = AppUI.Instance.UICamera.ViewportToScreenPoint(screenPos);
        // Scales screen pixels to a 1920x1080 reference. For example, the point (640, 360) on a
        // 1280x720 screen becomes (960, 540).
        Vector2 uiPos = new Vector2(uiPosScreen.x * 1920 / Screen.width, uiPosScreen.y * 1080 / Screen.height);
        BoxBg.anchoredPosition = new Vector2(uiPos.x, uiPos.y);
    }

    protected override void Free()
    {
        base.Free();

        SelectItem = null;

        MenuObj.SetFocus(false);

        // Resumes with this page's GameObject, balancing the LGame.Stop in Init.
        LGame.Resume(this.gameObject);
    }

    private void Update()
    {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down, true))
        {
            UIUtility.CloseWindow();
            AppUI.GetWindow<PagesWindow>().ClosePage();
            if (OnPageClosed != null)
            {
                OnPageClosed();
                // The handler is cleared after running, so it fires only once per assignment.
                OnPageClosed = null;
            }
        }
    }

    #region 私有方法

    private void OnItemClicked(GameObject sender)
    {
        var itemName = sender.name;
        if (itemName == "strengthen")
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_Strengthen");
        }
        else if (itemName == "archive")
        {
            //保存至当前存档
            var statusId = StatusManager.Instance.GStatus.ID;
            //保存当前场景
            var playerObj = LPlayerStatus.GetCurrentPlayer();
            // The player's position and facing are stored before SaveGame, so the save holds where
            // the player stands.
            var charState = playerObj.GetComponent<CharCtr>().GetCharStateParams();
            LPlayerStatus.ChangePlayerPosition(playerObj.name, playerObj.transform.position, charState.IsCharForword);
            //存档
            StatusManager.Instance.GStatus.ReStart = false;
            LMapStatus.SaveGame(statusId, LMapStatus.CurrentGateName);

            AppUI.GetWindow<GameSaveArchiveTips>().Show();
        }
        else if (itemName == "readfile")
        {
            //打开读档界面,存档那些不是当前stauts打开的，都是单独新建的新status
            var statusId = StatusManager.Instance.GStatus.ID;
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_Archive", false, statusId);
        }
        else if (itemName == "transfer")
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_SelectRest");
        }
    }

    private void OnSelectedChanged(GameObject sender, GameObject target)
    {
        SetSelected(sender, target);
        // Remembers the target so Init can refocus it by name.
        SelectItem = target;
    }

    private void SetSelected(GameObject list, GameObject target)
    {
        // With a null target, the method returns before clearing, so the old highlight stays.
        if (target == null) { return; }

        //选中
        for (int i = 0; i < list.transform.childCount; i++)
        {
            // Every child's highlight is hidden before only the target's is shown.
            list.transform.GetChild(i).Find("ItemSelected").gameObject.SetActive(false);
        }
        Transform selected = target.transform.Find("ItemSelected");
        if (selected != null)
        {
            selected.gameObject.SetActive(true);
        }
    }

    #endregion
}
