using System;
using Assets.Scripts.Model.Logic;
using UnityEngine;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 当前场景天气信息
    /// </summary>
    [Serializable]
    public class IMStageWeather
    {
        /// <summary>
        /// 分
        /// </summary>
        public int CurrentMinute { get; set; }

        /// <summary>
        /// 时
        /// </summary>
        public int CurrentHour { get; set; }

        /// <summary>
        /// 天
        /// </summary>
        public int CurrentDay { get; set; }

        /// <summary>
        /// 月
        /// </summary>
        public double CurrentMonth { get; set; }

        /// <summary>
        /// 年
        /// </summary>
        public double CurrentYear { get; set; }

        /// <summary>
        /// 天气-开启程度
        /// </summary>
        public int CurrentWeather { get; set; }

        /// <summary>
        /// 温度
        /// </summary>
        public int CurrentTemperature { get; set; }

        /// <summary>
        /// 时间开始/关闭
        /// </summary>
        public bool IsTimeStoped { get; set; }

        /// <summary>
        /// 白天长度
        /// </summary>
        public double DayLength { get; set; }

        /// <summary>
        /// 黑夜长度
        /// </summary>
        public double NightLength { get; set; }

        /// <summary>
        /// 机器人灯开关
        /// </summary>
        public bool RobotLampIsOpen { get; set; }

        /// <summary>
        /// 环境光亮度
        /// </summary>
        public double AmbientLightIntensity { get; set; }

        /// <summary>
        /// 阳光亮度
        /// </summary>
        public double SunLightIntensity { get; set; }

        /// <summary>
        /// 阳光颜色
        /// </summary>
        public string SunLightColor { get; set; }

        /// <summary>
        /// 环境光颜色
        /// </summary>
        public string AmbientLightColor { get; set; }

        /// <summary>
        /// 天气类型
        /// </summary>
        public WeatherType WeatherType { get; set; }

        /// <summary>
        /// 太阳位置
        /// </summary>
        public string SunPosition { get; set; }

        /// <summary>
        /// 太阳角度
        /// </summary>
        public string SunRotation { get; set; }

        /// <summary>
        /// 迷雾类型
        /// </summary>
        public FogMode FogMode { get; set; }

        /// <summary>
        /// 迷雾浓度
        /// </summary>
        public double FogDensity { get; set; }

        /// <summary>
        /// 迷雾线性起点
        /// </summary>
        public double FogStartDistance { get; set; }

        /// <summary>
        /// 迷雾线性终点
        /// </summary>
        public double FogEndDistance { get; set; }

        /// <summary>
        /// 显示开始距离
        /// </summary>
        public double ShowStartDistance { get; set; }

        /// <summary>
        /// 迷雾颜色
        /// </summary>
        public string FogColor { get; set; }

        /// <summary>
        /// 主相机状态
        /// </summary>
        public CameraClearFlags CameraClearFlags { get; set; }

        /// <summary>
        /// 背景颜色
        /// </summary>
        public string CameraBackground { get; set; }

        /// <summary>
        /// 太阳晕影位置
        /// </summary>
        public string SunShaftsPosition { get; set; }

        /// <summary>
        /// 主相机偏移
        /// </summary>
        public string CameraOffset { get; set; }

        /// <summary>
        /// 太阳灯光阴影类型（无，硬阴影，软阴影）
        /// </summary>
        public LightShadows SunShadowType { get; set; }

        public IMStageWeather()
        {
            // The lamp is off by default, and ambient and sun intensity start at 1.
            RobotLampIsOpen = false;
            AmbientLightIntensity = 1;
            SunLightIntensity = 1;
            // Empty colour strings are the default, so readers must handle an empty colour.
            SunLightColor = "";
            AmbientLightColor = "";
            WeatherType = WeatherType.None;
            // Sun rotation, sun position, sun shafts position and camera offset are stored as
            // text. Each holds three components joined with '*', the same format IMNPC splits with
            // Split('*').
            SunRotation = "15.57271*-161.0726*-147.2712";
            SunPosition = "1765.757*112.6682*-4.765371";
            SunShaftsPosition = "0*0*0";
            // The camera clears to the skybox and the sun casts soft shadows unless a saved value
            // overrides them.
            CameraClearFlags = CameraClearFlags.Skybox;
            CameraOffset = "0*2.2*0";
            SunShadowType = LightShadows.Soft;
        }
    }
}
