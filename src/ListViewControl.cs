using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List bound to data: one item per element, spawned from a MultiObjectManager template under
/// Content and filled by the caller's bind callback.
/// </summary>
public class ListViewControl : ObjectBase
{
    public GameObject Content;

    private Vector3 contentStartPosition;

    private bool hasStartPosition = false;

    /// <summary>
    /// Spawns one templateName item per element and calls bind with the item and its element.
    /// isClear first returns the current items to the pool; isResetScroll puts Content back at its
    /// first position.
    /// </summary>
    public void BindData<T>(string templateName, List<T> dataList, Action<GameObject, T> bind, bool isClear = true, bool isResetScroll = true)
    {
        if (!hasStartPosition)
        {
            contentStartPosition = Content.transform.localPosition;
            hasStartPosition = true;
        }
        if (isClear)
        {
            Clear();
        }
        if (isResetScroll)
        {
            Content.transform.localPosition = contentStartPosition;
        }
        for (int i = 0; i < dataList.Count; i++)
        {
            GameObject item = MultiObjectManager.Spawn(templateName, Content.transform).gameObject;
            item.SetActive(true);
            if (bind != null)
            {
                bind(item, dataList[i]);
            }
        }
    }

    /// <summary>
    /// Returns every item under Content to the pool.
    /// </summary>
    public void Clear()
    {
        for (int i = Content.transform.childCount - 1; i >= 0; i--)
        {
            MultiObjectManager.Despawn(Content.transform.GetChild(i));
        }
    }
}
