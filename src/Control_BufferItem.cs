/*
 * Fills a list row for a status effect with its icon from BufferIcon resources and its stack
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Control_BufferItem : Control_ListViewItem
{
    public Image Icon;
    public Text Level;
    public override void LoadData(object data)
    {
        base.LoadData(data);
        var buffer = (CharStatusRes)data;
        Icon.sprite =Resources.Load<Sprite>("BufferIcon/"+buffer.resModel.Icon);
        Level.text = buffer.m_AddBufferCount.ToString();
    }
}
