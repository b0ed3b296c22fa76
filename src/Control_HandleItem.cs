/*
 * A list row that rebinds one gamepad input for the InputCode named by its GameObject. A click,
 * accepted only when HandlePlan is not 0, enters edit mode: the "Text" hint under SelectedBg
 * appears and Control_PressToMove navigation is blocked. After a 0.3 s unscaled delay, and while
 * no DialogBoxWindow is open, Update calls ProcessReplace every frame. ProcessReplace writes the
 * first pressed button or axis into the matching KeyCodeList record, or offers a swap when another
 * record already uses it, and saves through LGameSetting.SaveHandleKey. CloseEdit then restores
 * navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Control_ListViewItem
/// </summary>
public class Control_HandleItem : Control_ListViewItem
{
    /// <summary>
    /// Its child "Text" is the edit hint; OpenEdit shows it and CloseEdit hides it.
    /// </summary>
    public Image SelectedBg;
    /// <summary>
    /// 是否可编辑
    /// </summary>
    bool canEdit = false;

    /// <summary>
    /// 割离数值时间警告
    /// </summary>
    float enterKeyDownLastTime = 0f;

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);
        // The hint is hidden on every selection change, even while canEdit is still true.
        SelectedBg.transform.Find("Text").gameObject.SetActive(false);
        if (IsSelected)
        {
            SelectedBg.gameObject.SetActive(true);
        }
        else
        {
            SelectedBg.gameObject.SetActive(false);
        }
    }


    public override void OnClicked()
    {
        // HandlePlan 0 turns rebinding off, so clicks are ignored.
        if (SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan == 0)
        {
            return;
        }
        // A click while already editing does not restart the delay.
        if (!canEdit)
        {
            OpenEdit();
        }
    }

    void Update()
    {
        // Unscaled time keeps the countdown running when timeScale is 0. The value keeps falling
        // below zero; only the <= 0 test matters.
        enterKeyDownLastTime -= Time.unscaledDeltaTime;
        if (canEdit && enterKeyDownLastTime <= 0)
        {
            // While a dialog such as the swap confirmation is open, polling stops so the same
            // press is not read again.
            if (!AppUI.GetWindow<DialogBoxWindow>().gameObject.activeInHierarchy)
            {
                ProcessReplace();
            }
        }
    }

    void OpenEdit()
    {
        canEdit = true;
        // The 0.3 s wait keeps the press that opened edit mode from being captured as the new
        // binding.
        enterKeyDownLastTime = 0.3f;
        // Navigation is blocked so the buttons pressed for rebinding are not also taken as list
        // moves.
        Control_PressToMove.CanPressMove = false;
        SelectedBg.transform.Find("Text").gameObject.SetActive(true);
    }
    void CloseEdit()
    {
        canEdit = false;
        enterKeyDownLastTime = 0;
        SelectedBg.transform.Find("Text").gameObject.SetActive(false);
        // If a tab key is still held, navigation comes back only after 0.6 s. Invoke finds
        // LazyTimeSetCanPressMove by its string name, so that method must keep its name.
        if (InputManager.HaveInput(InputCode.TabLeft, KeyPressType.Press) || InputManager.HaveInput(InputCode.TabRight, KeyPressType.Press))
        {
            Invoke("LazyTimeSetCanPressMove", 0.6f);
        }
        else
        {
            Control_PressToMove.CanPressMove = true;
        }
    }
    public void LazyTimeSetCanPressMove()
    {
        Control_PressToMove.CanPressMove = true;
    }
    /// <summary>
    /// 处理替换按键
    /// </summary>
    void ProcessReplace()
    {
        // The GameObject name must exactly match an InputCode member, or Enum.Parse throws.
        var currentCode = (InputCode)Enum.Parse(typeof(InputCode), this.gameObject.name);
        var axiss = new List<string>();
        // Plan 1 scans ten buttons; any other plan scans eight buttons plus Axis3. List order
        // decides which input wins when several are pressed.
        if (SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan == 1)
        {
            axiss.Add("JoystickButton0");
            axiss.Add("JoystickButton1");
            axiss.Add("JoystickButton2");
            axiss.Add("JoystickButton3");
            axiss.Add("JoystickButton4");
            axiss.Add("JoystickButton5");
            axiss.Add("JoystickButton6");
            axiss.Add("JoystickButton7");
            axiss.Add("JoystickButton8");
            axiss.Add("JoystickButton9");
        }
        else
        {
            axiss.Add("JoystickButton0");
            axiss.Add("JoystickButton1");
            axiss.Add("JoystickButton2");
            axiss.Add("JoystickButton3");
            axiss.Add("JoystickButton4");
            axiss.Add("JoystickButton5");
            axiss.Add("JoystickButton6");
            axiss.Add("JoystickButton7");
            axiss.Add("Axis3");
        }
        foreach (var k in axiss)
        {
            bool isPress = false;
            bool invert = false;
            if (k.StartsWith("Axis"))
            {
                if (SingletonBase<OtherStatusManager>.Instance.OtherStatus.HandlePlan == 1 && (k == "Axis4" || k == "Axis5"))
                {
                    if (Input.GetAxis(k) > 0)
                    {
                        isPress = true;
                    }
                    else
                    {
                        isPress = false;
                    }
                }
                else
                {
                    // An axis counts as pressed beyond ±0.8, and the negative side sets invert.
                    // For example, -0.9 gives pressed and inverted, while 0.5 is ignored.
                    isPress = Input.GetAxis(k) < -0.8f || Input.GetAxis(k) > 0.8f;
                    if (Input.GetAxis(k) < -0.8f)
                        invert = true;
                }
            }
            else
            {
                // GetButtonDown is true only on the frame the button goes down, so a held button
                // is not re-read.
                isPress = Input.GetButtonDown(k);
            }
            if (isPress)
            {
                //取出按键
                var oldKey = SingletonBase<OtherStatusManager>.Instance.OtherStatus.KeyCodeList.FirstOrDefault(c => c.Code == currentCode);
                // With no record for this code, scanning stops but edit mode stays on, so the next
                // frame polls again.
                if (oldKey == null)
                {
                    break;
                }
                // Only the first entry that is both CanSet and IsHandle is rebound; without one,
                // edit mode closes and nothing changes.
                var item = oldKey.InputList.FirstOrDefault(c => c.CanSet && c.IsHandle);
                if (item == null)
                {
                    CloseEdit();
                }
                else
                {
                    // The same input and direction needs no change; the row just closes edit mode.
                    if (item.Name != k.ToString() ||
                        item.Invert != invert)
                    {
                        //修改按键重复了
                        var key = SingletonBase<OtherStatusManager>.Instance.OtherStatus.KeyCodeList.FirstOrDefault(c => c.InputList.Any(b => b.CanSet && b.Invert == invert&&  b.Name == k.ToString()));
                        // Another settable entry already uses this input and direction, so the row
                        // asks to swap rather than create a duplicate.
                        if (key != null)
                        {
                            // On yes, the bindings are swapped. On no, only the dialog hides; edit
                            // mode stays on and polling resumes once the dialog is gone.
                            AppUI.GetWindow<DialogBoxWindow>().Show("", "", LLanguageInfo.GetValue("ui_83") + "是否交互", 500, 255, delegate (GameObject s)
                            {
                                //交换按键
                                var item2 = key.InputList.FirstOrDefault(c => c.CanSet && c.IsHandle && c.Name == k.ToString());
                                // The swap partner must also be IsHandle and is matched by name
                                // only. If none is found, nothing is swapped but edit mode still
                                // closes.
                                if (item2 != null)
                                {
                                    // Item's old binding is copied into item2 before item is
                                    // overwritten.
                                    item2.Name = item.Name;
                                    item2.Invert = item.Invert;
                                    item2.Type = item.Type;

                                    item.Name = k.ToString();
                                    item.Invert = invert;
                                    // The "Axis" prefix decides between axis and key type.
                                    item.Type = k.StartsWith("Axis") ? InputType.HandleAxis : InputType.HandleKey;

                                    LGameSetting.SaveHandleKey();
                                }
                                AppUI.GetWindow<DialogBoxWindow>().Hide();
                                CloseEdit();
                            },delegate (GameObject s)
                            {
                                AppUI.GetWindow<DialogBoxWindow>().Hide();
                            });
                            // Returning here leaves edit mode open; the dialog callbacks decide
                            // what happens next.
                            return;
                        }

                        //改按键非重复
                        item.Name = k.ToString();
                        item.Invert = invert;
                        item.Type = k.StartsWith("Axis") ? InputType.HandleAxis : InputType.HandleKey;

                        LGameSetting.SaveHandleKey();
                    }
                    CloseEdit();
                }
                // At most one pressed input is handled per frame.
                return;
            }
        }
    }
}
