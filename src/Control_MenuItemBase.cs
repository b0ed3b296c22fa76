/*
 * Menu entry that shows its name text and SelectedSprite while selected, and hides the text and
 * shows NormalSprite otherwise; base.SetSelected runs first so IsSelected already holds the new
 * value when the visuals are chosen.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class Control_MenuItemBase : Control_ListViewItem
{
    public Image ImageIcon;

    public Sprite NormalSprite;

    public Sprite SelectedSprite;

    public Text TextName;

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);
        if (IsSelected == true)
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
}
