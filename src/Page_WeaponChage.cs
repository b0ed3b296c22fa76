/*
 * A page for picking up a dropped weapon, or buying it when IsItForSale is set, into one of the
 * player's other-weapon slots. Init takes the drop's trigger object from PropInfoBoxWindow, pauses
 * the game through UIUtility.OpenWindow and binds the slot list. Clicking an empty slot equips the
 * weapon directly. Clicking a filled slot asks for confirmation and then swaps, and the weapon
 * that was replaced becomes the new drop. Icon flights call UpdataPageUI, which uses
 * isNewOrReplace to decide what to show before closing the page. The list's press control is
 * disabled while a pick-up is in progress.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;

public class Page_WeaponChage : ContentPage
{
    /// <summary>
    /// 掉落武器标题
    /// </summary>
    public Text DropPropsTitle;
    /// <summary>
    /// 掉落武器信息框
    /// </summary>
    public Control_PropInfo DropPropInfo;
    /// <summary>
    /// 武器列表容器
    /// </summary>
    public Control_PressToMove WeaponListPressObj;
    /// <summary>
    /// 武器列表
    /// </summary>
    public Control_ListView WeaponListViewObj;
    /// <summary>
    /// 掉落的物品实例
    /// </summary>
    EProps dropPropsEntity;
    /// <summary>
    /// 商店状态
    /// </summary>
    bool IsItForSale;

    /// <summary>
    /// The scene object carrying the drop's PropsTrigger. It is destroyed on pick-up, and in a swap
    /// it is reassigned to the object returned by EquipmentOtherWeapon.
    /// </summary>
    GameObject dropPropsTriggerObj;

	protected override void Init()
	{
        var sm = LPlayerStatus.GetCurrentPlayerStatus();
		base.Init();
        // Free resets this flag to false.
        IsItForSale = GetPar<bool>((int)PageInitParameter.IsItForSale);
        // The target is read before UIUtility.OpenWindow hides PropInfoBoxWindow.
        ChangeProp(AppUI.GetWindow<PropInfoBoxWindow>().TargetObj);
        UIUtility.OpenWindow();
        WeaponListPressObj.OnItemClicked = this.OnItemClicked;
        WeaponListPressObj.OnSelectedChanged = this.OnSelectedChanged;
        this.UpdataAllData();
    }
    /// <summary>
    /// The drop info panel slides vertically to the selected row over 0.3 seconds. SetUpdate(true)
    /// runs the tween on unscaled time.
    /// </summary>
    public void OnSelectedChanged(GameObject sender, GameObject selectedObj)
    {
        GameObject slectedObj=selectedObj;
        float slectedObjPositionY = slectedObj.transform.position.y;
        DropPropInfo.transform.DOMoveY(slectedObjPositionY, 0.3f).SetUpdate(true);
    }
    /// <summary>
    /// Records which branch OnItemClicked took, so UpdataPageUI either hides the info or shows the
    /// weapon that was swapped out.
    /// </summary>
    bool isNewOrReplace=true;
    public void OnItemClicked(GameObject sender)
    {
        var img_icon = sender.GetComponent<Control_PropInfoItem>();
        var propsStatus = (IMRoleOtherWeapon)img_icon.Data;
        var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        //价钱不够
        if (IsItForSale &&dropPropsEntity.SellPrice > playerStatus.Gold)
        {
            // The click ends here with the press control still enabled, so another choice can be
            // made.
            AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_1181"));
            return;
        }
        //阻止按键继续移动避免出错
        WeaponListPressObj.GetComponent<Control_PressToMove>().enabled = false;
        //容器内武器没有替换武器，直接放进去一个
        if (propsStatus.PropsID==0)
        {
            // Order of steps: deduct gold in shop mode, call TriggerSaveStatus, destroy the
            // trigger, then equip the weapon with 0 as the last argument.
            isNewOrReplace = true;
            if (IsItForSale)
            {
                playerStatus.Gold -= dropPropsEntity.SellPrice;
            }
            dropPropsTriggerObj.GetComponent<PropsTrigger>().TriggerSaveStatus();
            Utility.Destroy(dropPropsTriggerObj);
            LPlayerStatus.EquipmentOtherWeapon(playerStatus, dropPropsEntity.ID, 0);
            // UpdataPageUI runs only when the icon reaches the slot.
            Utility.GameObjectFlyTo(DropPropInfo.ImageIcon.gameObject, img_icon.ImageIcon.transform.position, this.UpdataPageUI);
        }
        //替换武器容器武器
        else
        {
            isNewOrReplace = false;
            // Gold is deducted only in the confirm callback. Cancel hides the dialog and
            // re-enables the list without changing anything.
            AppUI.GetWindow<DialogBoxWindow>().Show("", "", LLanguageInfo.GetValue("ui_116"), 600, 300, (s) =>
            {
                if (IsItForSale)
                {
                    playerStatus.Gold -= dropPropsEntity.SellPrice;
                }
                dropPropsTriggerObj.GetComponent<PropsTrigger>().TriggerSaveStatus();
                Utility.Destroy(dropPropsTriggerObj);
                // The clicked weapon's position is passed as index + 1, so the second entry (index
                // 1) is passed as 2.
                int index = playerStatus.OtherWeaponList.IndexOf(propsStatus);
                dropPropsTriggerObj = LPlayerStatus.EquipmentOtherWeapon(playerStatus, dropPropsEntity.ID, index + 1);
                // The two icons trade places, and only the second flight calls UpdataPageUI, so it
                // runs once.
                Utility.GameObjectFlyTo(DropPropInfo.ImageIcon.gameObject, img_icon.ImageIcon.transform.position, null);
                Utility.GameObjectFlyTo(img_icon.ImageIcon.gameObject, DropPropInfo.ImageIcon.transform.position, this.UpdataPageUI);
            }, (s)=>
            {
                AppUI.GetWindow<DialogBoxWindow>().Hide();
                WeaponListPressObj.GetComponent<Control_PressToMove>().enabled = true;
            });
        }    
    }
    /// <summary>
    /// 容器更新并刷新界面数据
    /// </summary>
    public void UpdataPageUI()
    {
        Sound.PlayUISoundClip("UI_instalitem", 0, "SoundClips/UISoundClips/");
        if (isNewOrReplace)
        {
            this.HidePropInfo();
        }else
        {
            AppUI.GetWindow<DialogBoxWindow>().Hide();
            // In a swap the info panel is reloaded from the newly returned trigger object.
            this.ChangeProp(dropPropsTriggerObj);
        }
        this.UpdataAllData();
        WeaponListPressObj.GetComponent<Control_PressToMove>().enabled = true;
        WeaponListPressObj.GetComponent<Control_PressToMove>().SetFocus(true);
        // Both cases end by closing the window and the page.
        UIUtility.CloseWindow();
        AppUI.GetWindow<PagesWindow>().ClosePage();
        
    }
	protected override void Free()
	{
        IsItForSale = false;
        base.Free();
        WeaponListViewObj.ExcuteFree();
        WeaponListPressObj.GetComponent<Control_PressToMove>().SetFocus(false);
    }
    /// <summary>
    /// 改变掉落武器
    /// </summary>
    /// <param name="propsTriggerObj"></param>
    public void ChangeProp(GameObject propsTriggerObj)
    {
        // dropPropsEntity is looked up by the trigger's PropsID; OnItemClicked reads its SellPrice
        // and ID.
        dropPropsTriggerObj = propsTriggerObj;

        var propsTrigger = propsTriggerObj.GetComponent<PropsTrigger>();
        dropPropsEntity = LBase.Get<EProps>( propsTrigger.PropsID);
        DropPropInfo.ShowProps(propsTrigger.PropsID);
    }
    /// <summary>
    /// 更新武器列表数据
    /// </summary>
    public void UpdataAllData()
    {
        //克隆，避免删除掉游戏内数据
        List<IMRoleOtherWeapon> dropStatus = new List<IMRoleOtherWeapon>(LPlayerStatus.GetCurrentPlayerStatus().OtherWeaponList);
        //数据不足时，补全显示为空
        if (dropStatus.Count < 2)
        {
            // The list is padded to two entries: no weapons gives two blank entries, one weapon
            // gives one. count is captured before the loop because the list grows inside it.
            for (int count = dropStatus.Count, i = 0; i < 2 - count; i++)
            {
                dropStatus.Add(new IMRoleOtherWeapon());
            }
        }
        WeaponListViewObj.BindData("PropInfoItem", dropStatus);
        WeaponListPressObj.GetComponent<Control_PressToMove>().SetFocus(true);
    }
    void Update()
    {
        // Cancel only works while the press control is enabled, so it is ignored during a pick-up.
        if (WeaponListPressObj.GetComponent<Control_PressToMove>().enabled && InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down))
        {
            UIUtility.CloseWindow();
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }
    }
    public void HidePropInfo()
    {
        DropPropsTitle.gameObject.SetActive(false);
        DropPropInfo.Hide();
        // Cleared after a direct pick-up.
        dropPropsEntity = null;
    }
}
