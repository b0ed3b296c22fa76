/*
 * Lazily created singleton component. The first read of Instance builds a new GameObject, adds
 * this component and marks it to survive scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts;
public class SoundPoolManager : MonoBehaviour
{
    private static SoundPoolManager _Instance = null;
    public static SoundPoolManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject go = new GameObject();
                go.name = "RENNETIX_SoundPoolManager";
                _Instance = go.AddComponent<SoundPoolManager>();
                DontDestroyOnLoad(go);
            }

            return _Instance;
        }
    }

    /////////////////////////// 音频cache管理部分 ////////////////////////////////

    // 当前缓存的音频对象AudioClip
    public List<AudioClip> CacheAudioClips = new List<AudioClip>();

}
