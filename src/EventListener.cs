using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click listener added to a UI object on demand: Get(obj).onClick = handler.
/// </summary>
public class EventListener : EventTrigger
{
    public Action<GameObject> onClick;

    /// <summary>
    /// The listener on obj, added when missing.
    /// </summary>
    public static EventListener Get(GameObject obj)
    {
        EventListener listener = obj.GetComponent<EventListener>();
        if (listener == null)
        {
            listener = obj.AddComponent<EventListener>();
        }
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
