/*
 * Shows a four-entry upgrade menu. Selecting an entry fills an info panel with a localized name, a
 * description and a progress percentage. Clicking an entry opens Page_StrengthenDetail with that
 * entry's name. Cancel closes the window and the page and then fires OnPageClosed.
 */
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Page_Strengthen : ContentPage {
    public Control_PressToMove Menu;
    public GameObject ItemInfoPanel;
    public Text InfoName;
    public Text InfoBFB;
    public Text InfoDescription;

    public Action OnPageClosed;
    protected override void Init() {
        UIUtility.OpenWindow(true);
        base.Init();

        // The callbacks are wired only when the menu lacks focus, so running Init again while it
        // is focused keeps the handlers already set.
        if (!Menu.GetFocus()) {
            Menu.SetFocus(true);
            Menu.OnSelectedChanged = OnMenuItemChanged;
            Menu.OnItemClicked = OnMenuItemClicked;
        }
    }

    protected override void Free() {
        base.Free();
        Menu.SetFocus(false);
    }

    private void Update() {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down)) {
            UIUtility.CloseWindow(true);
            AppUI.GetWindow<PagesWindow>("").ClosePage();
            if (OnPageClosed != null) {
                OnPageClosed();

                // Clearing the callback after calling it makes it fire at most once for each
                // assignment.
                OnPageClosed = null;
            }
        }
    }

    private void OnMenuItemChanged(GameObject sender, GameObject to) {
        string bfbStr = "";
        string DSStr = "";
        string itemName = "";
        // The item's GameObject name picks the branch; a name that matches none leaves all three
        // strings empty, so the panel shows blank text.
        if (to.name == "general") {
            itemName = LLanguageInfo.GetValue("ui_89");
            DSStr = LLanguageInfo.GetValue("ui_90");
            // Progress is multiplied by 100 and formatted to two decimals; 0.4567 shows "45.67%".
            bfbStr = (LPlayerStatus.GetFunctionalUpgradeProcess() * 100f).ToString("0.00") + "%";
        } else if (to.name == "skills") {
            itemName = LLanguageInfo.GetValue("ui_12");
            DSStr = LLanguageInfo.GetValue("ui_91");
            bfbStr = (LPlayerStatus.GetSkillUpgradeProcess() * 100f).ToString("0.00") + "%";
        } else if (to.name == "equipmen") {
            itemName = LLanguageInfo.GetValue("ui_11");
            DSStr = LLanguageInfo.GetValue("ui_92");
            bfbStr = (LPlayerStatus.GetEquipmentUpgradeProcess() * 100f).ToString("0.00") + "%";
        } else if (to.name == "mchip") {
            itemName = LLanguageInfo.GetValue("ui_10");
            DSStr = LLanguageInfo.GetValue("ui_93");
            bfbStr = (LPlayerStatus.GetMChipUpgradeProcess() * 100f).ToString("0.00") + "%";
        }
        ShowInfo(itemName, bfbStr, DSStr);
    }

    private void OnMenuItemClicked(GameObject sender) {
        // The clicked item's name is passed as the third argument of ShowPage.
        AppUI.GetWindow<PagesWindow>("").ShowPage("Page_StrengthenDetail", false, sender.name);
    }

    private void ShowInfo(string name, string bfb, string ds) {
        InfoName.text = name;
        InfoBFB.text = bfb;
        InfoDescription.text = ds;
        // The panel drops to zero scale and grows back to full size over 0.15 s on unscaled time,
        // replaying on every selection change.
        ItemInfoPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        ItemInfoPanel.GetComponent<RectTransform>().DOScale(1, 0.15f).SetUpdate(true);
    }
}
