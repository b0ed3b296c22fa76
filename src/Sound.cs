/*
 * Static helpers that play sounds on pooled GameObjects. Both PlaySoundEffect overloads resolve a
 * name and a position, then call CreateSoundEffect. That takes an object from AudioPoolManager and
 * hands it to SetAudioSource, which loads the clip through GetAudioClip, applies volume from the
 * game settings and 3D falloff, and plays it. When repeats are disallowed, it skips playback if a
 * clip of the same name is already playing, and it registers each played object with
 * GlobalSoundSettings. Names starting with '@' are templates, expanded from the character's
 * ground, ladder or wall type and an optional random number range. Background music plays on the
 * sound listener's AudioSource, and UI sounds are attached to a listener as 2D sound.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;
using System;
using Assets.Scripts.Model.DAL;
using Lemon;
using System.IO;
using System.Threading;
using Assets.Scripts;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Entity;

/// <summary>
/// 系統工具
/// </summary>
public class Sound
{
    // 用一个obj来创建一个声音
    public static GameObject PlaySoundEffect(string ResName, Vector3 worldpos, bool repeatPlay = true, string lodeAddress = "SoundClips/",
        float volumeRatio = 1f, float maxDistance = 0, float minDistance = -1f)
    {
        // An empty name returns null before anything is taken from the pool.
        if (string.IsNullOrEmpty(ResName))
        {
            return null;
        }
        GameObject obj = CreateSoundEffect(ResName, repeatPlay, lodeAddress, volumeRatio, false, false, maxDistance, minDistance);

        if (null == obj)
        {
            return null;
        }
        // 挂在世界坐标上
        obj.transform.position = worldpos;
        return obj;
    }

    // 用一个obj来创建一个声音
    public static GameObject PlaySoundEffect(string ResName, GameObject obj, bool repeatPlay = true, string LodeAddress = "SoundClips/", float x = 0, float y = 0, float z = 0f, float volumeRatio = 1f, bool needCharName = true,
        bool isLoop = false, float maxDistance = 0, float minDistance = -1f)
    {
        if (string.IsNullOrEmpty(ResName))
        {
            return null;
        }
        GameObject CreatedObj;
        // Template names take the form "@Base_suffix". For example, "@Run_1-3" with ground type
        // Grass becomes "Run_Grass", then "RoleName_Run_Grass" when needCharName is set, then gets
        // a random 1 to 3 appended.
        if (ResName[0] == '@')
        {
            CharCtr charCtr = obj.GetComponent<CharCtr>();
            string name = "";
            if (null != charCtr)
            {
                if (ResName.StartsWith("@Run") || ResName.StartsWith("@RunStop") || ResName.StartsWith("@Walk") ||
                ResName.StartsWith("@Jump") || ResName.StartsWith("@Fall") || ResName.StartsWith("@ClimbEnd") || ResName.StartsWith("@Landing"))
                {
                    // "@JumpFromWall" also passes the "@Jump" prefix test, so it is singled out
                    // here and named from the mirror wall type instead.
                    if (ResName.StartsWith("@JumpFromWall"))
                    {
                        name = "Landing_" + charCtr.CurrentMirrorWallType;
                    }
                    else
                    {
                        name = ResName.Split('_')[0].TrimStart('@') + "_" + charCtr.CurrentGroundType;
                    }
                }
                else if (ResName == "@ClimbUp1" || ResName == "@ClimbUp2" || ResName == "@ClimbDown1" || ResName == "@ClimbDown2")
                {
                    name = ResName.Split('_')[0].TrimStart('@') + "_" + charCtr.CurrentLadderType;
                }
                else
                {
                    name = ResName.Split('_')[0].TrimStart('@');
                }
                if (needCharName)
                {
                    name = charCtr.m_RoleName + "_" + name;
                }
            }
            else
            {
                // Without a CharCtr, only the base name is used: no role name and no ground
                // suffix.
                name = ResName.Split('_')[0].TrimStart('@');
            }

            string numberStr = null;
            // The text after the first '_' is used only when it holds a '-' range. "@Hello_01"
            // therefore becomes just "Hello".
            if (ResName.IndexOf('_') != -1)
            {
                numberStr = ResName.Split('_')[1];
            }

            if (!string.IsNullOrEmpty(numberStr) && numberStr.IndexOf('-') != -1)
            {
                string[] temp1 = numberStr.Split('-');
                // Random.Range with ints excludes its upper bound, so the +1 makes the range
                // inclusive: "1-3" yields 1, 2 or 3.
                int number = UnityEngine.Random.Range(Utility.ToInt(temp1[0]), Utility.ToInt(temp1[1]) + 1);
                name = name + number;
            }
            ResName = name;
        }
        else
        {
            // Only non-template names reach this language check.
            if (LodeAddress.EndsWith("/Motion/") && ResName.StartsWith("SC2") && SingletonBase<GameSettingManager>.Instance.GameSetting.GetLanguageSound() == "ja")
            {
                // 如果是7小姐并且语言是日语的时候，使用日语的音效
                LodeAddress = LodeAddress + "JP/";
            }
        }
        CreatedObj = CreateSoundEffect(ResName, repeatPlay, LodeAddress, volumeRatio, false, isLoop, maxDistance, minDistance);

        if (null == CreatedObj)
        {
            return null;
        }
        // 挂在角色脚坐标上
        CreatedObj.transform.parent = null;
        CreatedObj.transform.position = obj.transform.position + new Vector3(x, y, z);
        return CreatedObj;
    }

    // 基础方法  创建一个声音对象
    public static GameObject CreateSoundEffect(string soundName, bool repeatPlay, string address = "SoundClips/", float volumeRatio = 1f, bool fastfading = false, bool isLoop = false, float maxDistance = 0, float minDistance = -1f)
    {
        GameObject soundobj = AudioPoolManager.CreateAudio(address, soundName, true);
        if (null == soundobj)
        {
            return null;
        }

        SetAudioSource(soundobj, soundName, address, repeatPlay, true, isLoop, volumeRatio, fastfading, maxDistance, minDistance);
        return soundobj;
    }

    public static void SetAudioSource(GameObject soundobj, string soundName, string address, bool repeatPlay = true, bool addSoundCtr = true,
        bool isloop = false, float volumeRatio = 1f, bool fastfading = false, float maxDistance = 0,float minDistance = -1f)
    {
        GlobalSoundSettings setting = GlobalSoundSettings.GetSoundSettings();

        // A pooled object may keep an AudioSource from earlier use. Its clip is reloaded only when
        // missing or when its name differs from soundName.
        AudioSource aSource = soundobj.GetComponent<AudioSource>();
        if (null == aSource)
        {
            AudioClip aClip = GetAudioClip(address + soundName);
            aSource = soundobj.AddComponent<AudioSource>();
            aSource.clip = aClip;
        }
        else if (null == aSource.clip || aSource.clip.name != soundName)
        {
            AudioClip aClip = GetAudioClip(address + soundName);
            aSource.clip = aClip;
        }

        // If no clip could be loaded, the object is handed back to AudioPoolManager and nothing
        // plays.
        if (null == aSource.clip)
        {
            AudioPoolManager.DestroyAudio(soundobj);
            return;
        }

        // Volume is the product of three factors, so main 0.8, effects 0.5 and ratio 1 give 0.4.
        aSource.volume = (float)GameSettingManager.Instance.GameSetting.MainVolume * (float)GameSettingManager.Instance.GameSetting.EffetVolume * volumeRatio;
        aSource.panStereo = (null == setting) ? 0f : setting.StereoPan;
        aSource.pitch = (null == setting) ? 1f : setting.Pitch;

        aSource.dopplerLevel = 0;

        aSource.spatialBlend = 1f;
        // This Logarithmic mode is replaced below in both branches, by Linear or by a custom
        // curve.
        aSource.rolloffMode = AudioRolloffMode.Logarithmic;

        // -1 and 0 act as "use default" markers, giving a minimum distance of 3 and a maximum
        // distance of 15.
        if (minDistance == -1)
        {
            aSource.minDistance = 3f;
        }
        else
        {
            aSource.minDistance = minDistance;
        }
        if (maxDistance != 0)
        {
            aSource.maxDistance = maxDistance;
        }
        else
        {
            aSource.maxDistance = 15;
        }
        aSource.spread = 0f;

        aSource.playOnAwake = false;
        aSource.loop = isloop;

        AnimationCurve ac = new AnimationCurve();

        // Normal sounds fade linearly between the minimum and maximum distance. Fast fading
        // narrows the range to 1 to 5 and uses a curve that holds full volume at first and falls
        // to silence at its last key.
        if (fastfading == false)
        {
            aSource.rolloffMode = AudioRolloffMode.Linear;
        }
        else
        {
            //只有在音量给手榴弹用的时候 开启
            aSource.minDistance = 1;
            aSource.maxDistance = 5.0f;
            ac.AddKey(new Keyframe { inTangent = 0, time = 0, value = 1 });
            ac.AddKey(new Keyframe { inTangent = 0, outTangent = -0.4712389f, time = 1f, value = 1 });
            ac.AddKey(new Keyframe { inTangent = -0.22689281f, outTangent = -0.22689281f, time = 2.787f, value = 0.354f });
            ac.AddKey(new Keyframe { inTangent = -0.13962634f, outTangent = -0.13962634f, time = 3.795f, value = 0.152f });
            ac.AddKey(new Keyframe { inTangent = -0.005235988f, time = 5f, value = 0f });
            aSource.SetCustomCurve(AudioSourceCurveType.CustomRolloff, ac);
        }

        // 看下是否该音频在播放
        bool IsPlayingExist = false;
        // Runs only when repeats are disallowed and settings exist. A match by clip name leaves
        // this source configured but neither played nor registered.
        if (!repeatPlay && setting != null)
        {
            for (int i = 0; i < setting.GetPlayingSounds().Count; i++)
            {
                GameObject child = setting.GetPlayingSounds()[i] as GameObject;
                if (child.GetComponent<AudioSource>().clip != null && child.GetComponent<AudioSource>().clip.name == aSource.clip.name)
                {
                    IsPlayingExist = true;
                    break;
                }
            }
        }
        if (!IsPlayingExist)
        {
            aSource.Play();
            if (setting != null)
            {
                // Only sounds that actually started playing are added to the manager's list.
                setting.AddSoundToMgrList(soundobj);
            }
        }
    }

    // 给演出使用的接口
    public static void SayDrama(string ResName, GameObject obj, int ID, bool repeatPlay = true)
    {
    }

    // 演出tips声音
    public static void SayTips(string ResName)
    {
    }

    //剧情对话 这是个特殊的 obj是当前剧情对象  并且是特殊文件夹
    public static GameObject SayStory(string ResName,string sayObjName)
    {
        return null;
    }

    // 电话里的声音特殊
    public static void SayTelnet(string resName)
    {
    }

    // 打招呼
    public static void SayGreet(string resName,GameObject obj)
    {
    }
    //关闭打招呼
    public static void CloseSayGreet(GameObject obj)
    {
        // Unity's overloaded null test also treats a destroyed object as missing.
        if (!obj)
        {
            return;
        }
        //防止有多个同样声音交叉影响
        Transform greetingSound = obj.transform.Find("GreetingSound");
        if (greetingSound != null)
            Utility.Destroy(greetingSound.gameObject);
    }

      // NPC说话
    public static void NpcSay(string resName, GameObject obj)
    {
    }

    // 播放背景音乐
    public static bool PlayBackGroundMusic(string resName, float excessiveTime, bool saveStatus = true)
    {
        // The clip comes from the current gate controller, so without one no music can play.
        if (LMapStatus.GetCurrentGateController() == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(resName))
        {
            return false;
        }
        GlobalSoundSettings setting = GlobalSoundSettings.GetSoundSettings();
        if (null == setting)
        {
            Debug.Log("Find global sound settings failed!");
            return false;
        }
        GameObject soundListener = LWeather.GetSoundListener();
        AudioSource aSource = soundListener.GetComponent<AudioSource>();
        // If the same clip is already loaded on the listener, the method returns false without
        // restarting it, so false does not always mean failure.
        if (null != aSource && null != aSource.clip && aSource.clip.name == resName)
        {
            return false;
        }
        AudioClip bgMusicClip = LMapStatus.GetCurrentGateController().GetBGMusic(resName);
        if (null == bgMusicClip)
        {
            Debug.Log("Load BackGroundMusic Sound Clip:" + resName + " failed!");
            return false;
        }

        // On the first call, a new source is configured and played at once. On later calls, pan is
        // reset to 0 and the switch goes through setting.PlayBackGroundMusic, using excessiveTime.
        if (null == aSource)
        {
            aSource = soundListener.AddComponent<AudioSource>();
            aSource.volume = (float)GameSettingManager.Instance.GameSetting.MainVolume * (float)GameSettingManager.Instance.GameSetting.MusicVolume;
            aSource.panStereo = 1;
            aSource.pitch = (null == setting) ? 1f : setting.Pitch;
            aSource.loop = true;

            aSource.dopplerLevel = 0;
            aSource.spatialBlend = 1f;
            aSource.rolloffMode = AudioRolloffMode.Linear;
            aSource.spread = 0f;

            aSource.playOnAwake = false;
            aSource.clip = bgMusicClip;

            aSource.Play();
        }
        else
        {
            aSource.panStereo = 0;
            setting.PlayBackGroundMusic(excessiveTime, bgMusicClip);
        }

        // 设置背景音乐音量为0 则关闭播放
        if (GameSettingManager.Instance.GameSetting.MusicVolume == 0)
        {
            aSource.Stop();
            return false;
        }

        setting.CurrentBackGroundMusicClip = bgMusicClip;
        if (saveStatus)
        {
            StatusManager.Instance.GStatus.BackGroundMusic = resName;
        }

        return true;
    }

    /// <summary>
    /// 例子：！    ＠  \       ：Apply_KA@11-14：Sound/SoundClips/SC1/Motion/Apply_KA 或 Sound/SoundClips/Greeting/Hello_01      
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static AudioClip GetAudioClip(string path)
    {
        if (string.IsNullOrEmpty(path))
            return null;

        //在package和加密模式下 音频文件统一存储在GMCY.dll下
        string dirName = Path.GetFileNameWithoutExtension(Path.GetDirectoryName(path));
        // For non-Chinese languages, the listed folders switch to a per-language root.
        // Substring(10) cuts the 10-character "SoundClips" prefix, so
        // "SoundClips/Greeting/Hello_01" becomes "SoundClips_" plus the language plus
        // "/Greeting/Hello_01".
        if (!LGame.CurrentLanguageIsChinese && (dirName == "Greeting" || dirName == "PlotSoundClips" || dirName == "Story" || dirName == "TelnetDialog"))
        {
            string str = path.Substring(10);
            path = "SoundClips_" + LGame.CurrentLanguage + str;
        }
        if (LConfig.SoundSource == "InPackage")
        {
            AudioClip clip = RENNETIXResource.Load(path) as AudioClip;
            if (null == clip)
            {
                return null;
            }
             
            return clip;
        }
        //下载到Application.dataPath/../StreamingAssets/下的音频文件 
        string requestPath = Utility.GetStramingAssetsPath() + path;
        string requestDirectory = Path.GetDirectoryName(requestPath);
        if (!Directory.Exists(requestDirectory))
        {
            Directory.CreateDirectory(requestDirectory);
        }

        // A .wav file is preferred. Otherwise .mp3 is assumed without checking that it exists.
        if (File.Exists(requestPath + ".wav"))
        {
            requestPath = requestPath + ".wav";
        }
        else 
        {
            requestPath = requestPath + ".mp3";
        }

        WWW www = new WWW("file:///" + requestPath);
        // The calling thread waits in 10 ms steps until the file request completes, so this call
        // blocks until the clip is loaded.
        while (!www.isDone)
        {
            Thread.Sleep(10);
        }
        return www.GetAudioClip();

    }

    // 播放跟特效挂一起的音效
    public static void PlaySoundByTag(string tag, string attMaterial, string beHitMaterial, GameObject obj, float volumeRatio, string soundDir = "SoundClips/HitSound/")
    {
        // "None" plays nothing. "Default" expands to the range 1-3, so attacking material Metal
        // against Wood gives "@HitMetalToWood_1-3", which plays one of HitMetalToWood1 to
        // HitMetalToWood3.
        if (tag == "None") { return; }
        else if (tag == "Default") {
            string name_Default = "Default_1-3";
            string tag_Default = name_Default.Replace("Default", "Hit" + attMaterial + "To" + beHitMaterial);
            PlaySoundEffect("@" + tag_Default, obj, true, soundDir, 0f, 0f, 0f, volumeRatio, false);
        }
        else if(tag.StartsWith("Default")){
            // Tags that start with "Default" keep their own suffix, and only the "Default" part is
            // replaced by the material pair.
            string tag_Default = tag.Replace("Default", "Hit" + attMaterial + "To" + beHitMaterial);
            PlaySoundEffect("@" + tag_Default, obj, true, soundDir, 0f, 0f, 0f, volumeRatio, false);
        }
        else
        {
            // Other tags are passed on unchanged and are treated as templates only if they start
            // with '@'.
            PlaySoundEffect(tag, obj, true, soundDir, 0f, 0f, 0f, volumeRatio, false);
        }
    }

    //播放UI声音 音效不随听者改变位置
    public static GameObject PlayUISoundClip(string soundName, float soundTime = 0, string address = "SoundClips/UISoundClips/", bool isLoop = false)
    {
        GameObject obj = AudioPoolManager.CreateAudio(address, soundName, true);
        if (!obj)
        {
            return null;
        }
        // The sound is skipped unless the scene has an AudioListener.
        AudioListener audioListener = UnityEngine.Object.FindObjectOfType<AudioListener>();
        if (!audioListener)
        {
            return null;
        }
        SetAudioSource(obj, soundName, address, true, true, isLoop, 1.0f, false, 0, -1f);
        // Attaches the sound to the weather sound listener when that is active, and otherwise to
        // the AudioListener that was found. It then zeroes the local position and sets
        // spatialBlend to 0, making the sound 2D and independent of distance.
        if (LWeather.GetSoundListener().activeInHierarchy == false)
        {
            obj.transform.parent = audioListener.transform;
        }
        else
        {
            obj.transform.parent = LWeather.GetSoundListener().transform;
        }
        obj.transform.localPosition = Vector3.zero;
        obj.GetComponent<AudioSource>().spatialBlend = 0f;
        var soundCtr = obj.GetComponent<SoundCtr>();
        soundCtr.IsUISound = true;
        return obj;
    }
}
