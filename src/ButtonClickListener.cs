/*
 * Relays a UI button's click to any subscriber, passing the button's own GameObject. When nothing
 * is subscribed, a click does nothing.
 */
using Assets.Scripts.Model.Logic;
using System;
using UnityEngine;

public class ButtonClickListener : MonoBehaviour
{
    public Action<GameObject> OnClick;

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    public void OnClicked()
    {
        if (OnClick != null)
            OnClick(this.gameObject);
    }
}
