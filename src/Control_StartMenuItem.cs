/*
 * One entry of the start menu. Selecting it shows its label and sweeps in a highlight bar.
 * Clicking it acts on the game object's name: it opens the archive, system or producer page, or
 * quits the game.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class Control_StartMenuItem : Control_ListViewItem
{
    public Text text;

    public Image SelectedImage;

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);

        if (IsSelected)
        {
            // The label is optional, so it is toggled only when one is assigned.
            if (text)
            {
                text.gameObject.SetActive(true);
            }
            SelectedImage.gameObject.SetActive(true);

            // The first step snaps X scale to 0 at once, so each selection replays the sweep to
            // full width over 0.2 seconds, even while time is paused.
            Sequence sq = DOTween.Sequence();
            sq.Append(SelectedImage.transform.DOScaleX(0, 0).SetUpdate(true));
            sq.Append(SelectedImage.transform.DOScaleX(1, 0.2f).SetUpdate(true));
        }
        else
        {
            SelectedImage.gameObject.SetActive(false);
            if (text)
            {
                text.gameObject.SetActive(false);
            }
        }
    }

    public override void OnClicked()
    {
        // The action is chosen by object name, so renaming an entry in the scene changes what it
        // does; names other than these four do nothing.
        if (this.gameObject.name == "start")
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_Archive");
        }
        else if (this.gameObject.name == "option")
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_System");
        }
        else if (this.gameObject.name == "credits")
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_Producer");
        }
        else if (this.gameObject.name == "exit")
        {
            // The exit is recorded through the operation log before the application quits.
            Assets.Scripts.Model.Logic.LOperationalInfo.Operating("exit", "", "");
            Application.Quit();
        }
    }
}
