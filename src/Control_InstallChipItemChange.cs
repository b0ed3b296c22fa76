/*
 * A slot row in Page_MChipsChange for installing the page's TheProps chip. The slot is either
 * empty (GameObject named "new") or holds the chip in Data, which gets replaced. OnClicked checks,
 * in order, that a chip is chosen, that power fits, that a single-use chip is not duplicated, and
 * that there is enough gold when the chip is for sale. Each failed check shows a hint and stops.
 * When all pass, navigation is locked and a fly-to animation runs; replacing first asks ui_62. The
 * animation ends in UpdataPageUI, which charges gold, removes the world pickup, equips the chip,
 * drops any replaced chip and refreshes the page.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;
using Assets.Scripts.Model.Logic;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Control_ListViewItem
/// </summary>
public class Control_InstallChipItemChange : Control_ListViewItem
{
    public Image Icon;
    /// <summary>
    /// 新的安装物品
    /// </summary>
    private IMRoleProps NewRoleProps;

    /// <summary>
    /// 设置模型数据
    /// </summary>
    /// <param name="data"></param>
    public override void LoadData(object data)
    {
        base.LoadData(data);
        var equip = (IMRoleEquipment)Data;
        var props = (EProps)LBase.Get<EProps>(equip.PropsID);
        if (props != null)
        {
            Icon.sprite = Resources.Load<Sprite>("PropsIcon/" + props.Icon);
        }
        else
        {
            Icon.sprite = Resources.Load<Sprite>("PropsIcon/xpcc");
        }
    }

    /// <summary>
    /// 设置被选中状态
    /// </summary>
    /// <param name="isSelected"></param>
    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);
        var Page = AppUI.GetPage<Page_MChipsChange>();
        if (IsSelected)
        {
            Page.InstallChipSelectedObj.gameObject.SetActive(true);

            Page.InstallChipSelectedObj.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
            var equip2 = (IMRoleEquipment)Data;
            // With no Data, the highlight still moves but the info panel is left as it was.
            if (equip2 == null)
                return;
            var prop1 = (EProps)LBase.Get<EProps>(equip2.PropsID);
            if (prop1 != null)
                Page.SelectPropInfo.ShowProps(prop1.ID);
            else
                Page.SelectPropInfo.Hide();
        }
    }

    public override void OnClicked()
    {
        var parentPage = AppUI.GetPage<Page_MChipsChange>();
        if (parentPage.TheProps == null)
        {
            AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_57"));
            return;
        }

        //判断能量容量是否满足
        int holdUsePow = 0;
        var status = LPlayerStatus.GetCurrentPlayerStatus();
        var list = status.ListMChips();
        // Sum of Pow over the installed chips; an empty list leaves 0.
        if (list.Count > 0)
            holdUsePow = list.Sum(c => c.Pow);

        if (this.name == "new")
        {
            // Empty slot: for example, installed chips of 3 and 4 plus a chosen chip of 5 give
            // GetCurUsePow(12), which is compared to MaxPow.
            if (LUpgradeFunctional.GetCurUsePow(parentPage.TheProps.Pow + holdUsePow) > status.MaxPow)
            {
                AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_58"));
                return;
            }
            if (!parentPage.TheProps.AllowMultiple)
            {
                if (list.Any(c => c.PropsID == parentPage.TheProps.ID))
                {
                    AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_121"));
                    return;
                }
            }
        }
        else
        {
            var magicChip = (IMRoleEquipment)Data;
            var currentChip = (EProps)LBase.Get<EProps>(magicChip.PropsID);
            // Replacing frees the old chip's power, so the same example with a replaced chip of 4
            // checks GetCurUsePow(8).
            if (LUpgradeFunctional.GetCurUsePow(parentPage.TheProps.Pow + holdUsePow - currentChip.Pow) > status.MaxPow)
            {
                AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_58"));
                return;
            }

            if (!parentPage.TheProps.AllowMultiple)
            {
                // The slot being replaced is excluded by ID, so a chip can be swapped for another
                // of the same kind.
                if (list.Any(c => c.ID != magicChip.ID && c.PropsID == parentPage.TheProps.ID))
                {
                    AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_121"));
                    return;
                }
            }
        }
        if (parentPage.IsItForSale)
        {
            // This only checks the gold; it is deducted in UpdataPageUI after the animation.
            if (parentPage.TheProps.SellPrice > status.Gold)
            {
                AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_1181"));
                return;
            }
        }

        // Navigation stays locked until UpdataPageUI finishes or the dialog is cancelled.
        parentPage.InstallChipsGroupObj.GetComponent<Control_PressToMove>().enabled = false;

        if (this.name == "new")
        {
            Utility.GameObjectFlyTo(parentPage.PropsIcon.gameObject, this.gameObject.transform.position, UpdataPageUI);
        }
        else
        {
            var roleProps = (IMRoleEquipment)Data;

            AppUI.GetWindow<DialogBoxWindow>().Show("", "", LLanguageInfo.GetValue("ui_62"), 600, 300, delegate (GameObject s)
            {
                // Two animations swap the icons, and only the second one calls UpdataPageUI, which
                // also hides the dialog.
                Utility.GameObjectFlyTo(parentPage.PropsIcon.gameObject, this.gameObject.transform.position);
                Utility.GameObjectFlyTo(this.gameObject, parentPage.PropsIcon.gameObject.transform.position, UpdataPageUI);
            },delegate
            {
                AppUI.GetWindow<DialogBoxWindow>().Hide();
                parentPage.InstallChipsGroupObj.GetComponent<Control_PressToMove>().enabled = true;
            });
        }       
    }

    public void UpdataPageUI()
    {
        Sound.PlayUISoundClip("UI_instalitem");

        var page = AppUI.GetPage<Page_MChipsChange>();

        IMRole status = LPlayerStatus.GetCurrentPlayerStatus();
        if (page.IsItForSale)
        {
            // Gold is charged only after OnClicked's checks have passed and the animation has
            // finished.
            status.Gold -= page.TheProps.SellPrice;
        }

        if (page.PropsTriggerObj != null)
        {
            // The world pickup saves its state and is destroyed, so the installed chip does not
            // stay in the scene.
            page.PropsTriggerObj.GetComponent<PropsTrigger>().TriggerSaveStatus();
            Utility.Destroy(page.PropsTriggerObj);
        }
        // GetProps supplies one inventory entry, whose ID is equipped into the MChip slot.
        LPlayerStatus.ChangeEquipment(LPlayerPropsStatus.GetProps(page.TheProps.ID, 1).ID, EquipmentSlot.MChip);

        if (this.name == "new")
        {
            page.HidePropInfo();
        }
        else
        {
            AppUI.GetWindow<DialogBoxWindow>().Hide();
            // Data still holds the old equipment. It is demounted after the new chip is equipped,
            // then taken out of the inventory and dropped. ChangeProp gets the old chip's PropsID
            // and the dropped object.
            var equip1 = (IMRoleEquipment)Data;
            NewRoleProps = LPlayerStatus.DemountEquipment(equip1);
            GameObject gameObject2 = LPlayerStatus.GetCurrentPlayer();
            status.PropsList.Remove(NewRoleProps);
            GameObject go = LPlayerStatus.CreateDropPropsModel(gameObject2, NewRoleProps.PropID, 1);
            page.ChangeProp(equip1.PropsID, go);
        }
        page.UpdataAllData();
        page.InstallChipsGroupObj.GetComponent<Control_PressToMove>().enabled = true;
        page.InstallChipsGroupObj.GetComponent<Control_PressToMove>().SetFocus(true, null);
        // Callers learn that the install has finished only after the page is refreshed and
        // focused.
        if (page.OnChangeFinished != null)
        {
            page.OnChangeFinished.Invoke();
        }
    }
}
