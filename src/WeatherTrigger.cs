/*
 * Applies lighting, fog, sun and camera settings when the player enters a volume. The trigger
 * callbacks only set IsOnTriggerEnter. Update calls ChangeWeather on the frame the flag turns from
 * false to true, so settings are applied once per entry. FogSetting groups the fog values passed
 * to the weather system.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;
using System;

[Serializable]
public class FogSetting
{
    public FogMode FogMode;
    public float  FogDensity;
    public float FogStartDistance;
    public float FogEndDistance;
    public float ShowStartDistance;
    public Color FogColor;
}

public class WeatherTrigger : MonoBehaviour
{
    public float ChangeDuration = 0.5f;

    public Color AmbientLightColor;
    public Color SunLightColor;

    public float AmbientIntensity;
    public float SunIntensity;
    public LightShadows SunShadowType = LightShadows.Soft;

    public Vector3 SunRotation;

    //机器人灯光
    public bool RobotLampIsOpen = false;

    public WeatherType WeatherType;

    public Vector3 SunPosition;

    public FogSetting FogSetting;

    // 太阳光轴起点位置
    public Vector3 SunShaftsPosition = Vector3.zero;

    public CameraClearFlags CameraClearFlags = CameraClearFlags.Skybox;

    public Color CameraBackground = Color.black;

    /// <summary>
    /// Set by the trigger callbacks and compared with OldIsOnTriggerEnter in Update to detect the
    /// rising edge.
    /// </summary>
    bool IsOnTriggerEnter = false;
    bool OldIsOnTriggerEnter = false;
    void Start()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }
        collider.isTrigger = true;
        gameObject.layer = (int)GameLayer.LayerEvent;
    }

    void Update()
    {
        if (LGame.IsStop)
            return;
        if (OldIsOnTriggerEnter != IsOnTriggerEnter)
        {
            OldIsOnTriggerEnter = IsOnTriggerEnter;
            if (IsOnTriggerEnter)
            {
                ChangeWeather();
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (LGame.IsStop)
            return;
        var currentCtr = LMapStatus.GetCurrentGateController();
        if (currentCtr == null)
        {
            return;
        }
        if (!currentCtr.IsAllLoadComplated)
        {
            return;
        }
        var currentPlayer = LPlayerStatus.GetCurrentPlayer();
        if (!currentPlayer)
        {
            return;
        }
        // Accepts any collider in the current player's hierarchy, but only if it carries the
        // EnvironmentAware tag.
        if (collider.gameObject.transform.root != currentPlayer.transform)
        {
            return;
        }
        if (collider.gameObject.CompareTag("EnvironmentAware"))
        {
            IsOnTriggerEnter = true;
        }
    }
    /// <summary>
    /// Repeats the enter checks, so an entry that happened while the gate was still loading, or
    /// before a player existed, is picked up once loading completes.
    /// </summary>
    private void OnTriggerStay(Collider collider)
    {
        if (LGame.IsStop)
            return;
        var currentCtr = LMapStatus.GetCurrentGateController();
        if (currentCtr == null)
        {
            return;
        }
        if (!currentCtr.IsAllLoadComplated)
        {
            return;
        }
        var currentPlayer = LPlayerStatus.GetCurrentPlayer();
        if (!currentPlayer)
        {
            return;
        }
        if (collider.gameObject.transform.root != currentPlayer.transform)
        {
            return;
        }
        if (collider.gameObject.CompareTag("EnvironmentAware"))
        {
            IsOnTriggerEnter = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (LGame.IsStop)
            return;
        // Clears the flag for any exiting collider without the player checks. If the player is
        // still inside, OnTriggerStay sets it again and the weather is reapplied.
        IsOnTriggerEnter = false;
    }

    //切换天气
    public void ChangeWeather()
    {
        // Loads the gate's weather object first when no weather state exists yet, before any
        // change is applied.
        if (LWeather.GetWeatherState() == null && LWeather.GetGateWeatherObj() != null)
        {
            LWeather.LoadWeather(LWeather.GetGateWeatherObj());
        }
        // Intensities, colours and fog blend over ChangeDuration seconds. Shadow type, robot lamp,
        // weather type, sun transform, sun shafts and camera take no duration argument.
        LWeather.ChangeAmbientLightIntensity(AmbientIntensity, ChangeDuration);

        LWeather.ChangeSunLightIntensity(SunIntensity, ChangeDuration);
        LWeather.ChangeSunLightShadow(SunShadowType);

        LWeather.OpenOrCloseRobotLamp(RobotLampIsOpen);

        LWeather.ChangeSunLightColor(SunLightColor, ChangeDuration);
        LWeather.ChangeAmbientLightColor(AmbientLightColor, ChangeDuration);

        LWeather.ChangeWeatherType(WeatherType);

        LWeather.ChangeSunTransform(SunPosition, SunRotation);

        // 改变太阳光轴起点位置，参数为世界坐标
        LWeather.ChangeSunShaftsPosition(SunShaftsPosition);

        // Expects FogSetting to be assigned; its fields are read directly.
        LWeather.ChangeFog(FogSetting.FogMode, FogSetting.FogDensity, FogSetting.FogStartDistance, FogSetting.FogEndDistance, FogSetting.FogColor, FogSetting.ShowStartDistance, ChangeDuration);

        LWeather.ChangeCamera(CameraClearFlags, CameraBackground);
    }
}
