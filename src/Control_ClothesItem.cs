/*
 * List row for clothes whose overrides only pass through to the base list item.
 */
using UnityEngine;

public class Control_ClothesItem : Control_ListViewItem
{
    public override void LoadData(object data)
    {
        base.LoadData(data);
    }

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);
    }
}
