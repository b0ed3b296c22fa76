using System;
using System.Collections.Generic;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;

/// <summary>
/// Reads game input by InputCode through the bindings of IMOtherStatus.KeyCodeList: keys through
/// Input.GetKey*, axes through Input.GetAxis with a dead zone and per-frame edges for Down/Up.
/// </summary>
public static class InputManager
{
    /// <summary>
    /// An axis counts as pressed beyond this value in its direction.
    /// </summary>
    private const float AxisDeadZone = 0.5f;

    private static Dictionary<InputCode, List<InputItem>> keyCodeCache;

    private static readonly Dictionary<string, KeyCode> keyNameCache = new Dictionary<string, KeyCode>();

    private static readonly Dictionary<string, AxisState> axisStates = new Dictionary<string, AxisState>();

    private class AxisState
    {
        public int Frame = -1;
        public bool Now;
        public bool Prev;
    }

    /// <summary>
    /// Rebuilds the InputCode lookup from the current KeyCodeList; the bindings are built first
    /// when no plan has been applied yet.
    /// </summary>
    public static void RefreshKeyCodeCache()
    {
        IMOtherStatus status = SingletonBase<OtherStatusManager>.Instance.OtherStatus;
        if (status.KeyCodeList.Count == 0)
        {
            // SetHandlePlan builds the list and calls back here.
            status.SetHandlePlan(status.HandlePlan < 0 ? 0 : status.HandlePlan);
            if (status.KeyCodeList.Count == 0)
            {
                keyCodeCache = new Dictionary<InputCode, List<InputItem>>();
            }
            return;
        }
        var cache = new Dictionary<InputCode, List<InputItem>>();
        foreach (KeyMapping mapping in status.KeyCodeList)
        {
            if (!cache.ContainsKey(mapping.Code))
            {
                cache.Add(mapping.Code, new List<InputItem>());
            }
            if (mapping.InputList != null)
            {
                cache[mapping.Code].AddRange(mapping.InputList);
            }
        }
        keyCodeCache = cache;
    }

    /// <summary>
    /// The bindings of inputCode (an empty list when it has none).
    /// </summary>
    public static List<InputItem> GetInputItemByInputCode(InputCode inputCode)
    {
        if (keyCodeCache == null)
        {
            RefreshKeyCodeCache();
        }
        List<InputItem> items;
        if (keyCodeCache.TryGetValue(inputCode, out items))
        {
            return items;
        }
        return new List<InputItem>();
    }

    /// <summary>
    /// Whether any binding of inputCode is held (Press), went down this frame (Down) or went up
    /// this frame (Up). With playSound, a Down in a menu plays the cursor sound.
    /// </summary>
    public static bool HaveInput(InputCode inputCode, KeyPressType pressType, bool playSound = false)
    {
        bool result = false;
        foreach (InputItem item in GetInputItemByInputCode(inputCode))
        {
            if (item == null || string.IsNullOrEmpty(item.Name))
            {
                continue;
            }
            if (item.IsAxis ? IsAxisInput(item, pressType) : IsKeyInput(item.Name, pressType))
            {
                result = true;
                break;
            }
        }
        if (result && playSound && pressType == KeyPressType.Down)
        {
            PlayInputSound();
        }
        return result;
    }

    /// <summary>
    /// The stick is held down-left (both the Down and Left axes pressed).
    /// </summary>
    public static bool IsAxisLD()
    {
        return IsAxisHeld(InputCode.Down) && IsAxisHeld(InputCode.Left);
    }

    /// <summary>
    /// The stick is held down-right (both the Down and Right axes pressed).
    /// </summary>
    public static bool IsAxisRD()
    {
        return IsAxisHeld(InputCode.Down) && IsAxisHeld(InputCode.Right);
    }

    private static bool IsAxisHeld(InputCode inputCode)
    {
        foreach (InputItem item in GetInputItemByInputCode(inputCode))
        {
            if (item != null && item.IsAxis && !string.IsNullOrEmpty(item.Name) && IsAxisInput(item, KeyPressType.Press))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsKeyInput(string keyName, KeyPressType pressType)
    {
        KeyCode keyCode;
        if (!keyNameCache.TryGetValue(keyName, out keyCode))
        {
            if (!Enum.TryParse(keyName, out keyCode))
            {
                keyCode = KeyCode.None;
            }
            keyNameCache[keyName] = keyCode;
        }
        if (keyCode == KeyCode.None)
        {
            return false;
        }
        switch (pressType)
        {
            case KeyPressType.Press:
                return Input.GetKey(keyCode);
            case KeyPressType.Down:
                return Input.GetKeyDown(keyCode);
            case KeyPressType.Up:
                return Input.GetKeyUp(keyCode);
        }
        return false;
    }

    private static bool IsAxisInput(InputItem item, KeyPressType pressType)
    {
        string key = item.Name + (item.Invert ? "-invert" : "");
        AxisState state;
        if (!axisStates.TryGetValue(key, out state))
        {
            state = new AxisState();
            axisStates.Add(key, state);
        }
        if (state.Frame != Time.frameCount)
        {
            state.Prev = state.Frame < 0 ? false : state.Now;
            float value = ReadAxis(item.Name);
            state.Now = item.Invert ? value < -AxisDeadZone : value > AxisDeadZone;
            state.Frame = Time.frameCount;
        }
        switch (pressType)
        {
            case KeyPressType.Press:
                return state.Now;
            case KeyPressType.Down:
                return state.Now && !state.Prev;
            case KeyPressType.Up:
                return !state.Now && state.Prev;
        }
        return false;
    }

    private static float ReadAxis(string axisName)
    {
        try
        {
            return Input.GetAxis(axisName);
        }
        catch (Exception)
        {
            // An axis missing from the input settings reads as released.
            return 0f;
        }
    }

    private static void PlayInputSound()
    {
        // Only menus click; the sound needs the listener that the weather set-up provides.
        if (!LGame.IsUIOpen || LWeather.GetSoundListener() == null)
        {
            return;
        }
        Sound.PlayUISoundClip("UI_Cursor_move", 0, "SoundClips/UISoundClips/");
    }
}
