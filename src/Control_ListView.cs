/*
 * Clears the Content container and refills it with one child per data item, either by spawning a
 * pooled template by name and handing each item its data through Control_ListViewItem.LoadData, or
 * by cloning a template object.
 */
using Assets.Scripts;
using System.Collections.Generic;
using UnityEngine;

public class Control_ListView : ObjectBase
{
    public GameObject Content;

    public void BindData<T>(string templatedName, List<T> dataList)
    {
        // Children are walked from last to first because each despawn can remove a child and shift
        // the later indices.
        for (int i = Content.transform.childCount - 1; i >= 0; i--)
        {
            MultiObjectManager.Despawn(Content.transform.GetChild(i));
        }
        for (int i = 0; i < dataList.Count; i++)
        {
            MultiObjectManager.Spawn(templatedName, Content.transform).GetComponent<Control_ListViewItem>().LoadData(dataList[i]);
        }
    }

    /// <summary>
    /// Clones are set active, parented under Content and given a local scale of 1, since
    /// reparenting alone can leave a different scale.
    /// </summary>
    public void BindData<T>(GameObject templated, List<T> dataList)
    {
        for (int i = Content.transform.childCount - 1; i >= 0; i--)
        {
            GameObject obj = Content.transform.GetChild(i).gameObject;
            // A child named "template" is kept, so a template that lives inside Content is not
            // destroyed with the old items.
            if (obj.name != "template")
            {
                Utility.Destroy(obj);
            }
        }
        for (int i = 0; i < dataList.Count; i++)
        {
            Transform item = GameObject.Instantiate(templated).transform;
            item.gameObject.SetActive(true);
            item.GetComponent<RectTransform>().SetParent(Content.transform);
            item.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
    }

    public void Clear()
    {

        for (int i = Content.transform.childCount - 1; i >= 0; i--)
        {
            MultiObjectManager.Despawn(Content.transform.GetChild(i));
        }
    }
}
