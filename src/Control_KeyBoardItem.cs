/*
 * Lets the player rebind one input from a settings row whose GameObject name is an InputCode
 * member. Clicking the row clears the shared Control_PressToMove.CanPressMove flag to enter
 * editing mode. While that flag is false and the row is selected, LateUpdate takes the first
 * allowed key pressed, rejects keys already used by any settable binding, stores the new key
 * through LGameSetting and sets the flag back to true. Enter leaves editing without a change, and
 * a half-second cooldown in enterKeyDownLastTime keeps the click and Enter from toggling one after
 * the other.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lemon;

public class Control_KeyBoardItem : Control_ListViewItem
{
    public Image SelectedBg;//选中时的高亮背景

    /// <summary>
    /// Seconds left before a click or Enter may toggle editing again. It counts down every frame in
    /// unscaled time, so it keeps running when Time.timeScale is zero, and it goes negative once
    /// expired.
    /// </summary>
    private float enterKeyDownLastTime;

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);

        //文字交互提示:按Enter键设置新的键位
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

    /// <summary>
    /// 鼠标点击就进入修改状态
    /// </summary>
    public override void OnClicked()
    {
        // Ignored during the cooldown, so a click within 0.5 seconds of the last toggle does
        // nothing.
        if (enterKeyDownLastTime <= 0)
        {
            // Clearing this shared flag switches into editing mode, which LateUpdate requires
            // before it reads keys.
            Control_PressToMove.CanPressMove = false;

            //文字交互提示:按Enter键设置新的键位
            SelectedBg.transform.Find("Text").gameObject.SetActive(true);
            enterKeyDown();
        }
    }

    /// <summary>
    /// 键盘设置相关的逻辑
    /// </summary>
    private void LateUpdate()
    {
        // Decremented before the early returns, so the cooldown runs out even while the row is
        // unselected or not editing.
        enterKeyDownLastTime -= Time.unscaledDeltaTime;

        if (IsSelected == false)
        {
            return;
        }

        // true means not in editing mode, so no keys are captured.
        if (Control_PressToMove.CanPressMove == true)
        {
            return;
        }

        // Ends editing without changing the binding, but only once the 0.5 second cooldown from
        // the click has passed.
        if (enterKeyDownLastTime <= 0 && InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Down, true))
        {
            Control_PressToMove.CanPressMove = true;
            //文字交互提示:按Enter键设置新的键位
            SelectedBg.transform.Find("Text").gameObject.SetActive(false);
            enterKeyDown();
            return;
        }

        //看看输入的是那个按键
        List<KeyCode> keyCodeList = new List<KeyCode>();
        //a b c d e f g h i j k l m n o p q r s t u v w x y z
        keyCodeList.Add(KeyCode.A);
        keyCodeList.Add(KeyCode.B);
        keyCodeList.Add(KeyCode.C);
        keyCodeList.Add(KeyCode.D);
        keyCodeList.Add(KeyCode.E);
        keyCodeList.Add(KeyCode.F);
        keyCodeList.Add(KeyCode.G);
        keyCodeList.Add(KeyCode.H);
        keyCodeList.Add(KeyCode.I);
        keyCodeList.Add(KeyCode.J);
        keyCodeList.Add(KeyCode.K);
        keyCodeList.Add(KeyCode.L);
        keyCodeList.Add(KeyCode.M);
        keyCodeList.Add(KeyCode.N);
        keyCodeList.Add(KeyCode.O);
        keyCodeList.Add(KeyCode.P);
        keyCodeList.Add(KeyCode.Q);
        keyCodeList.Add(KeyCode.R);
        keyCodeList.Add(KeyCode.S);
        keyCodeList.Add(KeyCode.T);
        keyCodeList.Add(KeyCode.U);
        keyCodeList.Add(KeyCode.V);
        keyCodeList.Add(KeyCode.W);
        keyCodeList.Add(KeyCode.X);
        keyCodeList.Add(KeyCode.Y);
        keyCodeList.Add(KeyCode.Z);

        //↑ ↓ ← →
        keyCodeList.Add(KeyCode.UpArrow);
        keyCodeList.Add(KeyCode.LeftArrow);
        keyCodeList.Add(KeyCode.RightArrow);
        keyCodeList.Add(KeyCode.DownArrow);

        //Tab Esc空格
        keyCodeList.Add(KeyCode.Tab);
        keyCodeList.Add(KeyCode.Escape);
        keyCodeList.Add(KeyCode.Space);

        //小键盘 除了回车 加减乘除小数点
        keyCodeList.Add(KeyCode.Keypad0);
        keyCodeList.Add(KeyCode.Keypad1);
        keyCodeList.Add(KeyCode.Keypad2);
        keyCodeList.Add(KeyCode.Keypad3);
        keyCodeList.Add(KeyCode.Keypad4);
        keyCodeList.Add(KeyCode.Keypad5);
        keyCodeList.Add(KeyCode.Keypad6);
        keyCodeList.Add(KeyCode.Keypad7);
        keyCodeList.Add(KeyCode.Keypad8);
        keyCodeList.Add(KeyCode.Keypad9);

        //主键盘数字键
        keyCodeList.Add(KeyCode.Alpha0);
        keyCodeList.Add(KeyCode.Alpha1);
        keyCodeList.Add(KeyCode.Alpha2);
        keyCodeList.Add(KeyCode.Alpha3);
        keyCodeList.Add(KeyCode.Alpha4);
        keyCodeList.Add(KeyCode.Alpha5);
        keyCodeList.Add(KeyCode.Alpha6);
        keyCodeList.Add(KeyCode.Alpha7);
        keyCodeList.Add(KeyCode.Alpha8);
        keyCodeList.Add(KeyCode.Alpha9);

        //左Shift 左Ctrl
        keyCodeList.Add(KeyCode.LeftShift);
        keyCodeList.Add(KeyCode.LeftControl);

        // Enum.Parse throws if the row's name is not an InputCode member.
        InputCode currentCode = (InputCode)Enum.Parse(typeof(InputCode), this.gameObject.name);

        // Only the first listed key that went down this frame is handled; the break below ends the
        // scan even when nothing is stored.
        foreach (KeyCode key in keyCodeList)
        {
            if (Input.GetKeyDown(key))
            {
                //检查是否被使用
                var keyMap = OtherStatusManager.Instance.OtherStatus.KeyCodeList.FirstOrDefault(c => c.Code == currentCode);
                if (keyMap != null)
                {
                    var canSetInputItem = keyMap.InputList.FirstOrDefault(c => c.CanSet);
                    // Only the first settable input of this code is rebound; pressing the key it
                    // already has changes nothing and leaves editing mode on.
                    if (canSetInputItem != null && canSetInputItem.Name != key.ToString())
                    {
                        //原本不一样，才需要进行设定，否则不需要进行
                        //是否与其他按键冲突
                        if (OtherStatusManager.Instance.OtherStatus.KeyCodeList.Any(c => c.InputList.Any(b => b.CanSet && b.Name == key.ToString())))
                        {
                            //冲突
                            AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_83"));

                            return;
                        }

                        LGameSetting.SetKeyboardKey(currentCode, key.ToString());
                        Control_PressToMove.CanPressMove = true;

                        //文字交互提示:按Enter键设置新的键位
                        SelectedBg.transform.Find("Text").gameObject.SetActive(false);
                    }
                }
                break;
            }
        }
    }

    private void enterKeyDown()
    {
        enterKeyDownLastTime = 0.5f;
    }
}
