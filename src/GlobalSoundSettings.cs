/*
 * Keeps a singleton, kept across scene loads, that crossfades background music on the weather
 * sound listener's AudioSource and tracks a list of playing sound objects. PlayBackGroundMusic
 * sets the next clip and a transition time. Update counts that time down, fading the old clip out
 * over the first half and the new clip in over the second half. Every volume is scaled by main
 * volume, music volume and BackGroundMusicDecrease. While the gate is loading, this object's own
 * AudioSource is muted, and music goes silent while the player is at a rest point.
 */
using System.Collections;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Lemon;
using UnityEngine;

public class GlobalSoundSettings : MonoBehaviour
{
    public float Pitch = 1.0f;
    public bool SoundSwitch = true;
    public float StereoPan;
    private ArrayList m_PlayingSounds = new ArrayList();
    public float BackGroundMusicDecrease = 1.0f;

    //背景音乐播放参数
    public AudioClip CurrentBackGroundMusicClip;
    private float RawMusicExcessiveTime = 0;
    private float MusicExcessiveTime = 0;

    //存储声音实例的对象引用
    private static GlobalSoundSettings shareGlobalSoundSettings = null;

    /// <summary>
    /// Returns null until some instance has run Awake. If there are several instances, the last one
    /// to run Awake is returned.
    /// </summary>
    public static GlobalSoundSettings GetSoundSettings()
    {
        return shareGlobalSoundSettings;
    }

    void Awake()
    {
        shareGlobalSoundSettings = this;
    }

    void Start()
    {
        // Keeps the object across scene loads, so the music settings and the sound list live on.
        DontDestroyOnLoad(this.gameObject);
    }

    //每帧更新背景音乐的音量控制
    void Update()
    {
        if (LMapStatus.GetCurrentGateController() == null || !LMapStatus.GetCurrentGateController().IsAllLoadComplated)
        {
            if (this.GetComponent<AudioSource>() !=null)
            {
                this.GetComponent<AudioSource>().volume = 0;
            }
            return;
        }
        // Counts down and clamps at 0, so the branch below without a transition takes over once
        // time runs out.
        MusicExcessiveTime -= Time.deltaTime;
        MusicExcessiveTime = Mathf.Max(0, MusicExcessiveTime);
        AudioSource backgroundAudioSource = LWeather.GetSoundListener().GetComponent<AudioSource>();
        if (MusicExcessiveTime > 0)
        {
            // With Raw = 2: at 1.5 remaining the old clip plays at scale (1.5 - 1) / 1 = 0.5. Once
            // remaining drops below 1 the new clip starts, and at 0.5 remaining its scale is (1 -
            // 0.5) / 1 = 0.5.
            if (MusicExcessiveTime > 0 && (MusicExcessiveTime < RawMusicExcessiveTime * 0.5f))
            {
                //播放衔接音乐，将当前音乐切换为预订的背景音乐
                if (backgroundAudioSource.clip == null || backgroundAudioSource.clip.name != CurrentBackGroundMusicClip.name)
                {
                    backgroundAudioSource.volume = 0;
                    backgroundAudioSource.clip = CurrentBackGroundMusicClip;
                    backgroundAudioSource.Play();
                }
                float nextMusicVolumePlayScale = (RawMusicExcessiveTime * 0.5f - MusicExcessiveTime) / (RawMusicExcessiveTime * 0.5f);
                backgroundAudioSource.volume = (float)GameSettingManager.Instance.GameSetting.MainVolume * BackGroundMusicDecrease *
                    (float)GameSettingManager.Instance.GameSetting.MusicVolume * nextMusicVolumePlayScale;
            }
            else
            {
                //降低之前音乐的音量[0-0.5 )
                float CurrentMusicVolumePlayScale = (MusicExcessiveTime - RawMusicExcessiveTime * 0.5f) / (RawMusicExcessiveTime * 0.5f);
                backgroundAudioSource.volume = (float)GameSettingManager.Instance.GameSetting.MainVolume * BackGroundMusicDecrease *
                    (float)GameSettingManager.Instance.GameSetting.MusicVolume * CurrentMusicVolumePlayScale;
            }
        }
        else
        {
            //播放预订背景音乐
            if (backgroundAudioSource != null)
            {
                backgroundAudioSource.volume = (float)GameSettingManager.Instance.GameSetting.MainVolume * BackGroundMusicDecrease * (float)GameSettingManager.Instance.GameSetting.MusicVolume;
            }
        }
        GameObject player = LPlayerStatus.GetCurrentPlayer();
        if (player != null)
        {
            PlayerController playerController = player.GetComponent<PlayerController>();
            if (playerController != null)
            {
                // The rest point check runs after the volume has been set, so it overrides that
                // volume every frame.
                if (playerController.InRestPoint)
                {
                    backgroundAudioSource.volume = 0;
                }
            }
        }
    }

    public void AddSoundToMgrList(GameObject obj)
    {
        // Duplicates are ignored.
        if (!m_PlayingSounds.Contains(obj))
        {
            m_PlayingSounds.Add(obj);
        }
    }

    public ArrayList GetPlayingSounds()
    {
        // Destroyed objects are gathered first and removed in a second loop, because removing from
        // an ArrayList while enumerating it throws.
        ArrayList safeList = new ArrayList();
        foreach (GameObject obj in m_PlayingSounds)
        {
            if (obj == null)
            {
                safeList.Add(obj);
            }
        }
        foreach(GameObject obj in safeList)
        {
            m_PlayingSounds.Remove(obj);
        }
        // Returns the internal list itself, with destroyed entries pruned.
        return m_PlayingSounds;
    }

    public void PlayBackGroundMusic(float musicExcessiveTime,AudioClip clip)
    {
        MusicExcessiveTime = musicExcessiveTime;
        RawMusicExcessiveTime = musicExcessiveTime;
        CurrentBackGroundMusicClip = clip;
        // A time of zero switches the clip at once if it differs. From then on, Update applies the
        // full volume, including BackGroundMusicDecrease, as soon as the gate has loaded.
        if (MusicExcessiveTime == 0)
        {
            AudioSource backgroundAudioSource = LWeather.GetSoundListener().GetComponent<AudioSource>();
            if (backgroundAudioSource.clip == null || backgroundAudioSource.clip.name != CurrentBackGroundMusicClip.name)
            {
                backgroundAudioSource.volume = (float)GameSettingManager.Instance.GameSetting.MainVolume *
                                               (float)GameSettingManager.Instance.GameSetting.MusicVolume;
                backgroundAudioSource.clip = CurrentBackGroundMusicClip;
                backgroundAudioSource.Play();
            }
        }
    }
}
