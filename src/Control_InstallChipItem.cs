/*
 * A row in Page_MChips for one installed chip held as IMRoleEquipment. It shows the chip's icon
 * and, when selected, moves the page highlight and shows the chip's info. A click asks for
 * confirmation with ui_61, then removes the chip and drops it as a pickup by the player.
 * Navigation on InstallChipsGroupObj is off while the dialog is open and comes back on either
 * answer.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Control_ListViewItem
/// </summary>
public class Control_InstallChipItem : Control_ListViewItem
{
    public Image Icon;
    public override void LoadData(object data)
    {
        base.LoadData(data);
        var equip = (IMRoleEquipment)Data;
        // An unknown PropsID gives null, and the fallback icon is used.
        var props = (EProps)LBase.Get<EProps>(equip.PropsID);
        if (props != null)
        {
            Icon.sprite = Resources.Load<Sprite>("PropsIcon/" + props.Icon);
        }
        else
        {
            Icon.sprite = Resources.Load<Sprite>("PropsIcon/nhxp");
        }
    }

    /// <summary>
    /// 设置被选中状态
    /// </summary>
    /// <param name="isSelected"></param>
    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);
        var Page = AppUI.GetPage<Page_MChips>();
        // Deselecting changes nothing; the newly selected row moves the highlight and info.
        if (IsSelected)
        {
            Page.InstallChipSelectedObj.gameObject.SetActive(true);

            Page.InstallChipSelectedObj.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
            var equip2 = (IMRoleEquipment)Data;
            Page.PropInfo.gameObject.SetActive(true);
            Page.PropInfo.ShowProps(equip2.PropsID);
        }
    }

    public override void OnClicked()
    {
        AppUI.GetPage<Page_MChips>().InstallChipsGroupObj.GetComponent<Control_PressToMove>().enabled = false;

        AppUI.GetWindow<DialogBoxWindow>().Show("", "", LLanguageInfo.GetValue("ui_61"), 500, 255, delegate (GameObject s)
        {
            //删各于已安装的芯片
            var equip = (IMRoleEquipment)Data;
            // The demounted entry is taken out of the inventory and spawned as a single pickup
            // beside the current player.
            IMRoleProps props2 = LPlayerStatus.DemountEquipment(equip);
            GameObject gameObject = LPlayerStatus.GetCurrentPlayer();
            LPlayerStatus.GetCurrentPlayerStatus().PropsList.Remove(props2);
            LPlayerStatus.CreateDropPropsModel(gameObject, props2.PropID, 1);

            // The page refresh runs 0.2 s later in unscaled time. The dialog closes and navigation
            // returns at once, before the refresh.
            var seq = DOTween.Sequence();
            seq.AppendInterval(0.2f);
            seq.AppendCallback(UpdataPageUI);
            seq.SetUpdate(true);



            AppUI.GetWindow<DialogBoxWindow>().Hide();
            AppUI.GetPage<Page_MChips>().PropInfo.gameObject.SetActive(false);
            AppUI.GetPage<Page_MChips>().InstallChipsGroupObj.GetComponent<Control_PressToMove>().enabled = true;
        },delegate 
        {
            AppUI.GetWindow<DialogBoxWindow>().Hide();
            AppUI.GetPage<Page_MChips>().InstallChipsGroupObj.GetComponent<Control_PressToMove>().enabled = true;
        });
    }

    public void UpdataPageUI()
    {
        Sound.PlayUISoundClip("UI_dropitem");
        var page = AppUI.GetPage<Page_MChips>();
        page.UpdataAllData();
        // Focus goes back to the chip group after the list is rebuilt.
        page.InstallChipsGroupObj.GetComponent<Control_PressToMove>().SetFocus(true, null);
    }
}
