/*
 * Lets the player pick one reward from a list, then opens a named door. Init stops the game, reads
 * a pipe-separated string of prop ids from parameter 0 and a door name from parameter 1, hooks the
 * click handler and binds the list. A clicked equipment prop leads to the chip-change page, and
 * the door opens once that page's OnChangeFinished runs. Any other prop is dropped for the player
 * at once, and the door opens straight away.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class Page_MchipSelectOne : ContentPage
{
    public Control_PressToMove MchipPressToMove;
    public Control_ListView MchipListView;

    List<string> propsIds;
    string doorName;

    protected override void Init()
    {
        base.Init();

        LGame.Stop();

        // For example, "12|7" becomes the list ["12", "7"]. Each entry is converted to an int
        // later in UpdataAllData.
        propsIds = GetPar<string>(0).Split('|').ToList();
        doorName = GetPar<string>(1);

        MchipPressToMove.OnItemClicked = OnItemClicked;

        MchipPressToMove.SetFocus(true);

        UIUtility.OpenWindow();
        UpdataAllData();
    }

    protected override void Free()
    {
        base.Free();

        //释放列表
        MchipListView.Clear();

        MchipPressToMove.SetFocus(false);
    }

    public void UpdataAllData()
    {
        var propsList = new List<EProps>();

        foreach (var pId in propsIds)
        {
            var propInfo = LBase.Get<EProps>(pId.ToInt());

            //如果是磁核，判断是不是升级过的
            if (propInfo.EquippedPart == EquipmentType.MChip)
            {
                var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
                // Upgrades are matched by SignName. Only the first matching entry is used.
                var equUpgrade = playerStatus.EquipmentUpgradeList.FirstOrDefault(c => c.PropsSignal == propInfo.SignName);
                if (equUpgrade != null)
                {
                    // The shown entry is swapped for the definition with the same SignName at the
                    // upgraded level, so the list displays the upgraded chip.
                    propInfo = LBase.ListAll<EProps>().FirstOrDefault(c => c.SignName == propInfo.SignName && c.Level == equUpgrade.Level);
                }
            }

            propsList.Add(propInfo);
        }

        MchipListView.BindData("PropInfoItem", propsList);

        MchipListView.GetComponent<Control_PressToMove>().SetFocus(true);
    }

    private void Update()
    {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down, true))
        {
            UIUtility.CloseWindow();
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }
    }

    public void OnItemClicked(GameObject sender)
    {
        var theProps = (EProps)sender.GetComponent<Control_PropInfoItem>().Data;
        if (theProps.Type == PropsType.Equipment)
        {
            AppUI.GetWindow<PagesWindow>().ClosePage();
            // The equipment's ID is passed as parameter 0, which Page_MChipsChange reads as its
            // prop id.
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_MchipChage", false, theProps.ID);
            // Set after ShowPage, so the callback is attached to the page that was just opened.
            AppUI.GetPage<Page_MChipsChange>().OnChangeFinished = () =>
            {
                // Opens the door, closes the window, resumes the game with LGame.Run and closes
                // the page, undoing the LGame.Stop and UIUtility.OpenWindow steps from Init.
                EventProcessor.OpenTheDoor(new OneEvent(doorName));
                UIUtility.CloseWindow();
                LGame.Run();
                AppUI.GetWindow<PagesWindow>().ClosePage();
            };
        }
        else
        {
            LPlayerStatus.CreateDropPropsModel(LPlayerStatus.GetCurrentPlayer(), theProps.ID, 1, "");
            EventProcessor.OpenTheDoor(new OneEvent(doorName));
            UIUtility.CloseWindow();
            LGame.Run();
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }
    }
}
