/*
 * Loads a named clip onto this object's audio sources and ties their volume to the game settings,
 * pausing playback while the game is stopped. Awake and Start both apply the music volume. Update
 * recomputes the volume each frame, using the music volume only for the "BackGroundMusic"
 * directory and the effect volume otherwise.
 */
using UnityEngine;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model;
using Assets.Scripts;
using Lemon;

public class SoundObj : MonoBehaviour
{
    public string Directory;
    public string SoundName;
    public bool IsLoop;
    public float Volume = 1.0f;

    void Awake()
    {
        AudioSource[] asArr = GetComponents<AudioSource>();
        foreach (AudioSource a in asArr)
        {
            a.playOnAwake = true;
            a.volume = (float)SingletonBase<GameSettingManager>.Instance.GameSetting.MainVolume * (float)SingletonBase<GameSettingManager>.Instance.GameSetting.MusicVolume * Volume;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (!string.IsNullOrWhiteSpace(SoundName))
        {
            // The clip is looked up under "SoundClips/" plus Directory plus a slash, and nothing
            // loads when SoundName is blank.
            Sound.SetAudioSource(gameObject, SoundName, "SoundClips/" + Directory + "/", true, false, IsLoop, Volume);
        }


        AudioSource[] asArr = GetComponents<AudioSource>();
        foreach (AudioSource a in asArr)
        {
            a.playOnAwake = true;
            a.volume = (float)SingletonBase<GameSettingManager>.Instance.GameSetting.MainVolume * (float)SingletonBase<GameSettingManager>.Instance.GameSetting.MusicVolume * Volume;
        }
    }

    // Update is called once per frame
    void Update()
    {
        AudioSource[] asArr = GetComponents<AudioSource>();
        foreach (AudioSource a in asArr)
        {
            if (LGame.IsStop)
            {
                if (a != null)
                {
                    a.Pause();
                }

                // Returning here leaves the remaining sources and the volume update for a later
                // frame.
                return;
            }
            else
            {
                if (a != null && !a.isPlaying)
                {
                    a.UnPause();
                }
            }
            if (a != null)
            {
                if (Directory == "BackGroundMusic")
                {
                    a.volume = (float)SingletonBase<GameSettingManager>.Instance.GameSetting.MainVolume * (float)SingletonBase<GameSettingManager>.Instance.GameSetting.MusicVolume * Volume;
                }
                else
                {
                    // Volume is a product of settings: main 0.8, effect 0.5 and Volume 1 give 0.4.
                    a.volume = (float)SingletonBase<GameSettingManager>.Instance.GameSetting.MainVolume * (float)SingletonBase<GameSettingManager>.Instance.GameSetting.EffetVolume * Volume;
                }

            }
        }
    }
}
