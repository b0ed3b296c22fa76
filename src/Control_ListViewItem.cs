/*
 * Base for list entries: it holds the bound data object and a selection flag, and subclasses
 * override the virtual methods to react to them.
 */
using Assets.Scripts;
using UnityEngine;

public class Control_ListViewItem : ObjectBase
{
    public bool IsSelected
    {
        get;
        set;
    }

    public object Data
    {
        get;
        set;
    }

    public virtual void LoadData(object data)
    {
        this.Data = data;
    }

    public virtual void SetSelected(bool isSelected)
    {
        this.IsSelected = isSelected;
    }

    /// <summary>
    /// Control_PressToMove calls this through SendMessage when the enter input fires on the
    /// selected item; the base version does nothing.
    /// </summary>
    public virtual void OnClicked()
    {

    }
}
