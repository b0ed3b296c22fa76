/*
 * Menu entry whose selection shows its label and swaps its icon sprite, and whose click opens a
 * page chosen by the GameObject name. The "exit" entry asks for confirmation first. On confirm it
 * closes the current gate and UI windows and loads the "main" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine.SceneManagement;

public class Control_MenuItem : Control_ListViewItem
{
    public Image ImageIcon;
    public Sprite NormalSprite;
    public Sprite SelectedSprite;
    public Text TextName;

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);

        //选中了
        if (IsSelected)
        {
            TextName.gameObject.SetActive(true);
            ImageIcon.sprite = SelectedSprite;
        }
        else
        {
            TextName.gameObject.SetActive(false);
            ImageIcon.sprite = NormalSprite;
        }
    }

    public override void OnClicked()
    {
        // Dispatch compares the GameObject name exactly; names other than these six do nothing.
        if (this.name == "mchip")
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_Mchip");
        }
        else if (this.name == "equipment")
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_Equipment");
        }
        else if (this.name == "skills")
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_Skill");
        }
        else if (this.name == "license")
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_License");
        }
        else if (this.name == "system")
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_System");
        }
        else if (this.name == "exit")
        {
            // Navigation is locked while the dialog is open. Each of the two callbacks unlocks it
            // again, so both must keep that step or the menu stays frozen.
            Control_PressToMove.CanPressMove = false;

            AppUI.GetWindow<DialogBoxWindow>().Show("", "", LLanguageInfo.GetValue("ui_1601")
                , 500, 255
                , (s) =>
                {
                    AppUI.GetWindow<DialogBoxWindow>().Hide();
                    Control_PressToMove.CanPressMove = true;

                    // Volume is restored to full before leaving the level, and the main page is
                    // flagged as newly opened before it is shown.
                    AudioListener.volume = 1;
                    LGateShare.Instance.CloseGate();
                    UIUtility.CloseWindow(true);

                    AppUI.Instance.UIBack.SetActive(true);

                    AppUI.GetPage<Page_Main>().IsNewOpen = true;
                    AppUI.GetWindow<PagesWindow>().ShowPage("Page_Main", true);

                    // The scene loads asynchronously after the UI has already switched to the main
                    // page.
                    SceneManager.LoadSceneAsync("main");


                }
                , (s) =>
                {
                    AppUI.GetWindow<DialogBoxWindow>().Hide();

                    Control_PressToMove.CanPressMove = true;
                }
                );
        }
    }
}
