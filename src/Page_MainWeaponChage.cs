/*
 * Lets the player equip a weapon picked up in the world, either into an empty weapon slot or in
 * place of an equipped weapon. Init takes the drop object from the prop info window, shows it
 * through ChangeProp, and binds the player's weapon-type equipment to the list. A click equips
 * directly, or swaps after a confirmation dialog, with the old weapon dropped as a new world
 * object. Icon flights end in UpdataPageUI, which refreshes the list and gives input back;
 * isNewOrReplace carries the chosen branch across that callback.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;
using UnityEngine.UI;

public class Page_MainWeaponChage : ContentPage
{
    public Text DropPropsTitle;
    public Control_PropInfo DropPropInfo;
    public Control_PressToMove WeaponListPressObj;
    public Control_ListView WeaponListViewObj;

    private EProps dropPropsEntity;
    /// <summary>
    /// Set by OnItemClicked and read by UpdataPageUI after the icon animation, to choose between
    /// hiding the pickup info and showing the newly dropped weapon.
    /// </summary>
    private bool isNewOrReplace = true;//true新装备，false换装备

    /// <summary>
    /// World object of the pickup currently shown; destroyed once its weapon is equipped and, on a
    /// swap, replaced by the drop created for the removed weapon.
    /// </summary>
    private GameObject dropPropsTriggerObj;

    protected override void Init()
    {
        LPlayerStatus.GetCurrentPlayerStatus();
        base.Init();
        ChangeProp(AppUI.GetWindow<PropInfoBoxWindow>().TargetObj);
        UIUtility.OpenWindow(false);
        WeaponListPressObj.OnItemClicked = OnItemClicked;
        UpdataAllData();
    }

    public void OnItemClicked(GameObject sender)
    {
        Control_PropInfoItem ic = sender.GetComponent<Control_PropInfoItem>();
        IMRoleEquipment propsStatus = (IMRoleEquipment)ic.Data;
        // List input stays off while the dialog or icon flight runs, which also stops Update from
        // closing the page; UpdataPageUI or the dialog's cancel handler turns it back on.
        WeaponListPressObj.GetComponent<Control_PressToMove>().enabled = false;
        // An entry with PropsID 0 is an empty weapon slot, so the drop is equipped without asking.
        if (propsStatus.PropsID == 0)
        {
            isNewOrReplace = true;
            IMRole info = LPlayerStatus.GetCurrentPlayerStatus();
            if(dropPropsTriggerObj)
                Utility.Destroy(dropPropsTriggerObj);
            LPlayerStatus.ChangeEquipment(LPlayerPropsStatus.GetProps(dropPropsEntity.ID, 1).ID, EquipmentSlot.Weapon);
            Utility.GameObjectFlyTo(DropPropInfo.ImageIcon.gameObject, ic.ImageIcon.transform.position, UpdataPageUI, 0.2f);
        }
        else
        {
            isNewOrReplace = false;
            AppUI.GetWindow<DialogBoxWindow>().Show("", "", LLanguageInfo.GetValue("ui_116"), 600, 300, delegate (GameObject s)
            {
               IMRole info = LPlayerStatus.GetCurrentPlayerStatus();
                if (dropPropsTriggerObj)
                    Utility.Destroy(dropPropsTriggerObj);
                
                GameObject obj = LPlayerStatus.GetCurrentPlayer();
                // The removed weapon leaves the props list and gets a new drop object created from
                // the player object, so it is not lost in the swap.
                IMRoleProps propsModel = LPlayerStatus.DemountEquipment(propsStatus);
                info.PropsList.Remove(propsModel);
                dropPropsTriggerObj = LPlayerStatus.CreateDropPropsModel(obj, propsModel.PropID, 1);
                LPlayerStatus.ChangeEquipment(LPlayerPropsStatus.GetProps(dropPropsEntity.ID, 1).ID, EquipmentSlot.Weapon);
                // Both icons fly to each other's place; only the second flight carries
                // UpdataPageUI, so the page refreshes once.
                Utility.GameObjectFlyTo(DropPropInfo.ImageIcon.gameObject, ic.ImageIcon.transform.position, null, 0.2f);
                Utility.GameObjectFlyTo(ic.ImageIcon.gameObject, DropPropInfo.ImageIcon.transform.position, UpdataPageUI, 0.2f);
            }, delegate (GameObject s)
            {
                // Cancel leaves equipment unchanged and only returns input to the list.
                AppUI.GetWindow<DialogBoxWindow>().Hide();
                WeaponListPressObj.GetComponent<Control_PressToMove>().enabled = true;
            });
        }
    }

    public void UpdataPageUI()
    {
        if (isNewOrReplace)
        {
            HidePropInfo();
        }
        else
        {
            AppUI.GetWindow<DialogBoxWindow>().Hide();
            // After a swap the removed weapon's drop becomes the shown pickup, so it can be
            // equipped again from this page.
            ChangeProp(dropPropsTriggerObj);
        }
        UpdataAllData();
        WeaponListPressObj.GetComponent<Control_PressToMove>().enabled = true;
        WeaponListPressObj.GetComponent<Control_PressToMove>().SetFocus(true);
    }
    protected override void Free()
    {
        base.Free();
        WeaponListViewObj.ExcuteFree();
        WeaponListPressObj.GetComponent<Control_PressToMove>().SetFocus(false);
    }
    /// <summary>
    /// 更换拾取物
    /// </summary>
    /// <param name="propsTriggerObj"></param>
    public void ChangeProp(GameObject propsTriggerObj)
    {
        dropPropsTriggerObj = propsTriggerObj;

        PropsTrigger propsModel = propsTriggerObj.GetComponent<PropsTrigger>();
        dropPropsEntity = LBase.Get<EProps>(propsModel.PropsID);

        DropPropInfo.ShowProps(propsModel.PropsID);
    }
    /// <summary>
    /// 更新武器列表数据
    /// </summary>
    public void UpdataAllData()
    {
        List<IMRoleEquipment> propsStatusList = LPlayerStatus.GetCurrentPlayerStatus().EquipmentList.Where(c =>
            c.Type == EquipmentType.Weapon).ToList();
        List<IMRoleEquipment> itemEntityList = new List<IMRoleEquipment>(propsStatusList);
        WeaponListViewObj.BindData("PropInfoItem", propsStatusList);
        WeaponListPressObj.GetComponent<Control_PressToMove>().SetFocus(true);
    }

    void Update()
    {
        // Cancel closes the page only while list input is enabled, so it is ignored during a
        // dialog or animation.
        if (WeaponListPressObj.GetComponent<Control_PressToMove>().enabled)
        {
            if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down))
            {
                UIUtility.CloseWindow(false);
                AppUI.GetWindow<PagesWindow>().ClosePage();
            }
        }
    }

    public void HidePropInfo()
    {
        DropPropsTitle.gameObject.SetActive(false);
        DropPropInfo.Hide();
        dropPropsEntity = null;
    }
}
