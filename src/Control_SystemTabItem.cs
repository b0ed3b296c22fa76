/*
 * A tab in the system menu that swaps its icon and shows its label while selected. When clicked,
 * it passes its own game object to a callback registered by its owner.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class Control_SystemTabItem : Control_ListViewItem
{
    public Image ImageIcon;

    public Sprite NormalSprite;

    public Sprite SelectedSprite;

    public Text TextName;

    private Action<GameObject> OnItemClicked = null;

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);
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

    public void SetClickedEvent(Action<GameObject> onItemClicked)
    {
        this.OnItemClicked = onItemClicked;
    }

    /// <summary>
    /// Without a registered callback a click is ignored; each SetClickedEvent call replaces the
    /// previous callback.
    /// </summary>
    public override void OnClicked()
    {
        if (this.OnItemClicked != null)
        {
            this.OnItemClicked(gameObject);
        }
    }
}
