/*
 * Lists save slots, filling each slot child of the list with the save at the same index or marking
 * it empty. The player can close the page, or delete the selected save after a confirm dialog.
 * While open, the page keeps the shared UI backdrop visible, and Free turns it off only if Init
 * turned it on. The static Control_PressToMove.CanPressMove flag is cleared while the dialog is
 * up, which also stops the cancel key from closing the page beneath it.
 */
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using System;


public class Page_Archive : ContentPage
{
    public Control_PressToMove ArchiveList;
    bool MyOpenUIBack;
    protected override void Init()
    {
        // The flag records which page turned the backdrop on, so a page opened while the backdrop
        // is already visible leaves it on when freed.
        MyOpenUIBack = false;
        if (!AppUI.Instance.UIBack.activeInHierarchy)
        {
            MyOpenUIBack = true;
            AppUI.Instance.UIBack.SetActive(true);
        }

        base.Init();


        BindArchiveData();
        ArchiveList.ClearCurrentSelectedItem();
 
        // The old selection is cleared first; the first page parameter is then handed to SetFocus.
        ArchiveList.SetFocus(true, GetPar<string>(0));
    }

    protected override void Free()
    {
        base.Free();
        if (MyOpenUIBack)
            AppUI.Instance.UIBack.SetActive(false);
    }

    private void BindArchiveData()
    {
         var gamelist=  StatusManager.Instance.GetGameList();
        // Slots beyond the save count are marked empty, so with five slots and two saves, slots 3
        // to 5 are empty. Saves past the last slot are not shown.
        for (int i = 0; i < ArchiveList.transform.childCount; i++)
        {
            Control_ArchiveItem item = ArchiveList.transform.GetChild(i).GetComponent<Control_ArchiveItem>();


            if (i < gamelist.Count)
            {
               // Each filled slot's object takes the save ID as its name.
               item.gameObject.name = gamelist[i].ID;
                item.HaveRecord(
                    gamelist[i].ID, 
                    gamelist[i].MapName, 
                    LLanguageInfo.GetValue("ui_88") + (i + 1), 
                    gamelist[i].SaveTime.ToString("yyyy/MM/dd HH:mm"),
                    gamelist[i].Gold,
                    gamelist[i].Upgrade,
                    LLanguageInfo.GetValue(gamelist[i].Jobtitle),
                    gamelist[i].CupType,
                    gamelist[i].GameModel,
                    gamelist[i].WeeklyNum
                    );
            }
            else
            {
                item.gameObject.name = "item_new";
                item.NoRecord(LLanguageInfo.GetValue("ui_88") + (i + 1));
            }
        }
    }

    void Update()
    {
        // Cancel closes the page only while list movement is allowed, so it is ignored while the
        // delete dialog is open.
        if (Control_PressToMove.CanPressMove && InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down))
        {
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }


        if (InputManager.HaveInput(InputCode.UIDelete, KeyPressType.Down))
        {
            Control_ArchiveItem selectedItem = null;
            for (int i = 0; i < ArchiveList.transform.childCount; i++)
            {
                Control_ArchiveItem item = ArchiveList.transform.GetChild(i).GetComponent<Control_ArchiveItem>();
                // Empty slots have no ArchiveID, so only a selected slot that holds a save can be
                // deleted.
                if (!string.IsNullOrEmpty(item.ArchiveID) && item.IsSelected)
                {
                    selectedItem = item;
                    break;
                }
            }

            if (selectedItem != null)
            {
                Control_PressToMove.CanPressMove = false;
                AppUI.GetWindow<DialogBoxWindow>().Show("", "", LLanguageInfo.GetValue("ui_1464"), 500, 255, (o) =>
                {
                    //删除档案
                    StatusManager.Instance.DeleteGameSave(selectedItem.ArchiveID);
                    // The list is rebound after deleting so the slots reflect the remaining saves.
                    BindArchiveData();
                    AppUI.GetWindow<DialogBoxWindow>().Hide();
                    Control_PressToMove.CanPressMove = true;
                }, (o) =>
                {
                    // Both dialog callbacks hide the dialog and restore CanPressMove; leaving this
                    // out of either one would keep the list and the cancel key locked.
                    AppUI.GetWindow<DialogBoxWindow>().Hide();
                    Control_PressToMove.CanPressMove = true;
                });
            }
        }
    }
}
