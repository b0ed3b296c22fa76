using System;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal confirm box. The submit button or UIEnter runs the confirm callback, the cancel button or
/// UICancel runs the cancel callback; with no cancel callback there is no cancel button. The
/// callbacks get this window's GameObject and hide the box themselves.
/// </summary>
public class DialogBoxWindow : WindowBase
{
    public Text TextTitle;

    public Text TextSubTitle;

    public Text TextContent;

    public Button BtnSubmit;

    public Button BtnCancel;

    private Action<GameObject> onSubmit;

    private Action<GameObject> onCancel;

    /// <summary>
    /// Keys pressed on the frame the box opened belong to whatever opened it.
    /// </summary>
    private int showFrame = -1;

    private void Awake()
    {
        if (BtnSubmit != null)
        {
            BtnSubmit.onClick.AddListener(Submit);
        }
        if (BtnCancel != null)
        {
            BtnCancel.onClick.AddListener(Cancel);
        }
    }

    /// <summary>
    /// Read after every Update, so the key that answers the box is not also taken by the list that
    /// the answer unfreezes (Control_PressToMove.CanPressMove).
    /// </summary>
    private void LateUpdate()
    {
        if (Time.frameCount <= showFrame)
        {
            return;
        }
        if (InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Down, true))
        {
            Submit();
        }
        else if (onCancel != null && InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down, true))
        {
            Cancel();
        }
    }

    public void Show(string title, string subTitle, string content, float width, float height, Action<GameObject> submit, Action<GameObject> cancel)
    {
        ExcuteInit();
        onSubmit = submit;
        onCancel = cancel;
        if (TextTitle != null)
        {
            TextTitle.text = title;
        }
        if (TextSubTitle != null)
        {
            TextSubTitle.text = subTitle;
        }
        if (TextContent != null)
        {
            TextContent.text = content;
        }
        if (BtnCancel != null)
        {
            BtnCancel.gameObject.SetActive(cancel != null);
        }
        RectTransform rect = GetComponent<RectTransform>();
        if (rect != null)
        {
            rect.sizeDelta = new Vector2(width, height);
        }
        showFrame = Time.frameCount;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        ExcuteFree();
        onSubmit = null;
        onCancel = null;
        gameObject.SetActive(false);
    }

    private void Submit()
    {
        if (onSubmit != null)
        {
            onSubmit(gameObject);
        }
    }

    private void Cancel()
    {
        if (onCancel != null)
        {
            onCancel(gameObject);
        }
    }
}
