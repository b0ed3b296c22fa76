/*
 * Shows the current key label for one InputCode as a hint badge. It redraws whenever the shared
 * UIKeyUpdateSignal in OtherStatus differs from the copy kept here, so changing that value
 * elsewhere refreshes every hint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Lemon;

public class Control_KeyHints : ObjectBase
{
    public Image ImageBg;
    public Text TextKeyName;
    public InputCode InputCode;

    /// <summary>
    /// Local copy of the signal; because it starts at 1, a shared value other than 1 triggers a
    /// redraw on the first Update.
    /// </summary>
    private int UIKeyUpdateSignal = 1;
    private int handlePlan;

    // Use this for initialization
    private void Start()
    {
        UpdateUI();
    }

    private void Update()
    {
        if (OtherStatusManager.Instance.OtherStatus.UIKeyUpdateSignal != UIKeyUpdateSignal)
        {
            UIKeyUpdateSignal = OtherStatusManager.Instance.OtherStatus.UIKeyUpdateSignal;
            this.UpdateUI();
        }
    }

    public void SetInputCode(InputCode inputCode)
    {
        InputCode = inputCode;
        UpdateUI();
    }

    public void UpdateUI()
    {
        handlePlan = OtherStatusManager.Instance.OtherStatus.HandlePlan;

        string handleKey = LGameSetting.GetInputKeyLabel(InputCode);

        // The "MinMap" and "OpenUI" substrings are removed for the text, colour and size, while
        // the sprite is looked up with the unstripped label.
        string handleName = handleKey.Replace("MinMap", "").Replace("OpenUI", "");
        TextKeyName.text = handleName;
        TextKeyName.color = LGameSetting.GetHandleMarkColor(handleName);
        ImageBg.sprite = LGameSetting.GetHandleMarkSprite(handleKey);
        ImageBg.GetComponent<RectTransform>().sizeDelta = LGameSetting.GetHandleMarkSize(handleName);
    }
}
