/*
 * Tracks which game controller is connected and records that choice in the shared status manager.
 * It also forwards logged errors and exceptions to the operational log together with the
 * configured version. Awake publishes the single instance and keeps it alive across scene loads.
 * Update then polls the joystick names every frame, so the status changes only when the detected
 * controller name changes or disappears.
 */
using System;
using UnityEngine;
using System.Collections.Concurrent;

using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class App : ObjectBase
{
    public AppUI UI;

    public GameObject WeatherObj;
    /// <summary>
    /// Set in Awake, so it is null until this component has woken.
    /// </summary>
    public static App Instance;

    //是否是Debug模式
    public bool IsDebug = true;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);


        //注册事件:记录错误到后台
        Application.logMessageReceived += Application_logMessageReceived;
    }

    private void Application_logMessageReceived(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            Assets.Scripts.Model.Logic.LOperationalInfo.Operating("error", condition, Assets.Scripts.Model.Logic.LConfig.GetValue("Version") + " " + stackTrace);
        }

    }


    void Update()
    {
        ////设置手柄状态
        CheckJoystick();

    }

    /// <summary>
    /// 手柄状态
    /// </summary>
    private void CheckJoystick()
    {
        // Unity can report empty strings for unplugged slots, so the first non-empty name is taken
        // as the current controller.
        string[] joys = Input.GetJoystickNames();
        string curJoystickName = "";
        if (joys.Length > 0)
        {
            for (int i = 0; i < joys.Length; i++)
            {
                if (!string.IsNullOrEmpty(joys[i]))
                {
                    curJoystickName = joys[i];
                    break;
                }
            }
        }

        // With no controller, the cached name is cleared and plan 0 is set again on every frame,
        // not just on the change.
        if (string.IsNullOrWhiteSpace(curJoystickName))
        {
            CurJoystickName = "";
            Lemon.SingletonBase<Lemon.OtherStatusManager>.Instance.OtherStatus.SetHandlePlan(0);
            return;
        }
        // The plan is re-sent only when the name differs from the last one seen. The "Wireless
        // Controller" name selects plan 1, and every other name, the Xbox one included, selects
        // plan 2.
        if (CurJoystickName != curJoystickName)
        {
            CurJoystickName = curJoystickName;
            if (!string.IsNullOrEmpty(curJoystickName))
            {
                if (curJoystickName == "Controller (Xbox One For Windows)")
                {
                    Lemon.SingletonBase<Lemon.OtherStatusManager>.Instance.OtherStatus.SetHandlePlan(2);
                    return;
                }
                if (curJoystickName == "Wireless Controller")
                {
                    Lemon.SingletonBase<Lemon.OtherStatusManager>.Instance.OtherStatus.SetHandlePlan(1);
                    return;

                }
                Lemon.SingletonBase<Lemon.OtherStatusManager>.Instance.OtherStatus.SetHandlePlan(2);
                return;
            }
            Lemon.SingletonBase<Lemon.OtherStatusManager>.Instance.OtherStatus.SetHandlePlan(0);
        }
    }

    /// <summary>
    /// The last controller name acted on, compared each frame against the freshly polled name.
    /// </summary>
    private string CurJoystickName = "";
    public string GetCurJoystickName()
    {
        return CurJoystickName;
    }
}
