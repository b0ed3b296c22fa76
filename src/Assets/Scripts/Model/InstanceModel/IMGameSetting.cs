/*
 * Holds the player's game settings, filled with defaults when constructed: full volume, the
 * screen's current resolution, fullscreen and vertical sync on, 2x MSAA, and a graphics quality
 * chosen from the level reported by GraphicsCardDistinguish. GetLanguageSound derives a voice
 * language from the text language the first time it is needed and then keeps it.
 */
namespace Assets.Scripts.Model.InstanceModel { 

using UnityEngine;
using System;
/// <summary>
/// 游戏设置类
/// </summary>
[Serializable]
public class IMGameSetting
{
    public double MainVolume { get; set; }
    public double MusicVolume { get; set; }
    public double EffetVolume { get; set; }
    /// <summary>
    /// 屏幕分辨率，宽
    /// </summary>
    public int ResolutionRatioW { get; set; }
    /// <summary>
    /// 屏幕分辨率，高
    /// </summary>
    public int ResolutionRatioH { get; set; }
    public bool FullScreen { get; set; }

    /// <summary>
    /// 高画质环境光
    /// </summary>
    public bool SSHO { get; set; }

    /// <summary>
    /// 动态模糊
    /// </summary>
    public bool DynamicFuzzy { get; set; }

    /// <summary>
    /// 画质：GraphicsQuality=0:低画质，GraphicsQuality=2中画质，GraphicsQuality=4:高画质,GraphicsQuality=5:原生
    /// </summary>
    public  QualityLevel GraphicsQuality { get; set; }

    /// <summary>
    /// 垂直同步
    /// </summary> 
    public bool isVBlank { get; set; }

    /// <summary>
    /// 当前文本语言
    /// </summary>
    public string Language { get; set; }

    /// <summary>
    /// 当前语音
    /// </summary>
    public string LanguageSound { get; set; }

    /// <summary>
    /// 平台
    /// </summary>
    public string PlatformLanguage { get; set; }

    /// <summary>
    /// shake the handle
    /// </summary>
    public bool ShakeTheHandle { get; set; }

    /// <summary>
    /// Antialiasing.
    /// </summary>
    public int AntiAliasing { get; set; }

    public IMGameSetting()
    {
        MainVolume = 1;
        MusicVolume = 1;
        EffetVolume = 1;
        // Defaults to the resolution Unity's Screen currently reports, so a new settings object
        // matches the display it was created on.
        ResolutionRatioW =  Screen.currentResolution.width;
        ResolutionRatioH = Screen.currentResolution.height;
        FullScreen = true;
        DynamicFuzzy = false;
        isVBlank = true;
        PlatformLanguage = "";
        ShakeTheHandle = true;
        AntiAliasing = (int)MSAASamples.MSAA2x;
        LanguageSound = "";
        // Level 4 maps to Fantastic and 3 to Beautiful, both with SSHO on; 2 maps to Simple and
        // any other value to Fastest, both with SSHO off.
        int graphicsLevel = GraphicsCardDistinguish.GetLevel();
        if (graphicsLevel == 4)
        {
            GraphicsQuality = QualityLevel.Fantastic;
            SSHO = true;
        }
        else if (graphicsLevel == 3)
        {
            GraphicsQuality = QualityLevel.Beautiful;
            SSHO = true;
        }
        else if (graphicsLevel == 2)
        {
            GraphicsQuality = QualityLevel.Simple;
            SSHO = false;
        }
        else
        {
            GraphicsQuality = QualityLevel.Fastest;
            SSHO = false;
        }
    }

    public string GetLanguageSound()
    {
        // An empty or null LanguageSound is filled in once and stored, so later changes to
        // Language do not change the voice.
        if (string.IsNullOrEmpty(LanguageSound))
        {
            // zh_CN, zh_TW and ja text all use the ja voice; any other value, including a null
            // Language, falls back to en.
            if (Language == "zh_CN" | Language == "zh_TW" || Language == "ja")
            {
                LanguageSound = "ja";
            }
            else
            {
                LanguageSound = "en";
            }
        }

        return LanguageSound;
    }
}
}
