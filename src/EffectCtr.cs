/*
 * Runs the lifetime of one pooled visual effect: it counts down a lifetime, plays an optional
 * sound after a delay, sets particle emission rates by layer or by bone fraction, and can fade
 * particle alpha out. Awake captures the configured lifetime and sound delay so that
 * DestoryThisEff and Begin can restore them when the instance is reused. Start and OnEnable parse
 * LayerRateList into a layer-to-rates map, which SetLayer then applies. Start also registers each
 * child particle system with the shared EffectMgr for pause and resume. Destruction unregisters
 * from EffectMgr, hands the object to EffectPoolManager or destroys it, and cascades to nested
 * EffectCtr components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.GameObjects;
using UnityEngine;

public class EffectCtr : MonoBehaviour
{
    public float ParticleSpeedScale = 1f;
    /// <summary>
    /// 随机缩放特效大小
    /// </summary>
    public float RanMin = 1;
    public float RanMax = 1;
    public float ParticleScale = 1f;
    public float lasttime = 1;
    public List<string> LayerRateList = new List<string>();
    /// <summary>
    /// Built by SetLayerRateCount from LayerRateList; maps a layer number to a '|'-separated list
    /// of emission rates.
    /// </summary>
    Dictionary<int, string> LayerToRateList = new Dictionary<int, string>();
    public bool IsStatusEff = false;//是否状态特效--状态特效由角色身上脚本控制销毁而不是时间
    public float SoundPlayTime;
    public string SoundPath;
    /// <summary>
    /// 是否循环播放特效，不受特效时间控制
    /// </summary>
    public bool IsLoopSound;
    /// <summary>
    /// 音效偏移位置
    /// </summary>
    public Vector3 SoundOffsetPosition;
    bool SoundIsPlayed = false;
    public string EffectName;
    public int CasterId = -1;
    public string BoneEffectEmissionCount;
    public Action OnDestory;
    Hashtable OldDelayTime = new Hashtable();
    /// <summary>
    /// Configured values captured in Awake; lasttime and SoundPlayTime count down at runtime and
    /// are reset from these.
    /// </summary>
    private float RawLasttime;
    private float RawSoundPlayTime;
    private bool isPlayerEffect = false;
    private bool isDestory = false;
    private int currentLayer = 0;
    public bool isFadeOut;

    /// <summary>
    /// Filled on the first fade-out frame: StartAList keeps each system's original start alpha,
    /// CopyStartAList the alpha that shrinks each frame.
    /// </summary>
    private ParticleSystem[] Particals;
    private List<float> StartAList;
    private List<float> CopyStartAList;
    private float startTime = 0f;//初始化时间 为了UI层级
    private void Awake()
    {
        RawLasttime = lasttime;
        RawSoundPlayTime = SoundPlayTime;
    }
    public void Begin()
    {
        lasttime = RawLasttime;
        SoundPlayTime = RawSoundPlayTime;
    }
    void OnEnable()
    {
        // Each time a pooled instance is reactivated, the destroyed flag is cleared and the layer
        // map is rebuilt.
        isDestory = false;
        SetLayerRateCount();
        startTime = Time.realtimeSinceStartup;
    }

    void Start()
    {
        // Passing true includes inactive children, so systems enabled later are still paused and
        // resumed by EffectMgr; AddGameResumeWithPlay ignores duplicates.
        ParticleSystem[] particle = this.GetComponentsInChildren<ParticleSystem>(true);
        foreach (var item in particle)
        {
            var effectMgr = SharedBattleCtr.GetSharedEffectMgr();
            if (effectMgr != null)
            {
                effectMgr.AddGameResumeWithPlay(item);
            }
        }
        startTime = Time.realtimeSinceStartup;
        isDestory = false;
        SetLayerRateCount();
    }
    public void SetLayer(int count)
    {
        // The layer's emission rates are applied at once; nothing changes when LayerRateList has
        // no valid entries.
        currentLayer = count;
        UpdateLayerRateCount(currentLayer);
    }

    public void SetParticleSpeedScale(GameObject parent)
    {
    }

    public void SetPlayerEffect(bool isPlayerEff)
    {
        isPlayerEffect = isPlayerEff;
    }

    public void SetLayerRateCount()
    {
        // Clearing first lets both OnEnable and Start call this without collecting entries twice;
        // a layer number repeated in LayerRateList would still make Dictionary.Add throw.
        LayerToRateList.Clear();
        for (int i = 0; i < LayerRateList.Count; i++)
        {
            // Entries have the form "layer#rates", so "3#10|20" maps layer 3 to "10|20"; entries
            // without '#' are skipped.
            if (LayerRateList[i].Contains("#"))
            {
                string[] val = LayerRateList[i].Split('#');
                int count = Utility.ToInt(val[0]);
                LayerToRateList.Add(count, val[1]);
            }
        }
    }

    public void UpdateLayerRateCount(int layer)
    {
        if (LayerToRateList.Count == 0)
        {
            return;
        }

        // Walks down from the requested layer to the nearest configured layer at or below it: with
        // keys 1 and 3, layer 5 checks 5 and 4, then takes the rates of 3. A layer below 1, or one
        // with no configured layer beneath it, leaves strVal empty and changes nothing.
        int iPosition = layer;
        string strVal = "";
        while (string.IsNullOrEmpty(strVal))
        {
            if (iPosition < 1)
            {
                break;
            }
            if (LayerToRateList.ContainsKey(iPosition))
            {
                strVal = LayerToRateList[iPosition];
                iPosition--;
            }
            else
            {
                iPosition--;
            }
        }

        if (string.IsNullOrEmpty(strVal) == false)
        {
            string[] val = strVal.Split('|');
            // Only active systems are returned, and rates are handed out in hierarchy order, one
            // value per system whose emission is enabled; disabled ones use up no value. With
            // "10|20" and ParticleScale 1.5, the first two enabled systems get rates 15 and 30.
            ParticleSystem[] pars = gameObject.GetComponentsInChildren<ParticleSystem>();
            int n = 0;
            for (int i = 0; i < pars.Length; i++)
            {
                var par = pars[i];
                var par_emission = par.emission;
                if (par_emission.enabled && !string.IsNullOrEmpty(val[n]))
                {
                    var criti = Utility.ToInt(val[n]);
                    n++;
                    var emission = par.emission;
                    emission.rate = criti * ParticleScale;
                }
            }
        }
    }
    /// <summary>
    /// 根据骨骼的百分比设置粒子数量 值越大粒子越多
    /// </summary>
    /// <param name="per">0-1</param>
    public void UpdateLayerRateCountOnBone(float per)
    {
        // Works like UpdateLayerRateCount, but the rates come from BoneEffectEmissionCount and are
        // multiplied by per: "40|10" with per 0.5 gives 20 and 5.
        if (string.IsNullOrEmpty(BoneEffectEmissionCount) == false)
        {
            string[] val = BoneEffectEmissionCount.Split('|');
            ParticleSystem[] pars = gameObject.GetComponentsInChildren<ParticleSystem>();
            int n = 0;
            for (int i = 0; i < pars.Length; i++)
            {
                var par = pars[i];
                var par_emission = par.emission;
                if (par_emission.enabled && !string.IsNullOrEmpty(val[n]))
                {
                    var criti = Utility.ToInt(val[n]);
                    n++;
                    var emission = par.emission;
                    emission.rate = criti*per;
                }
            }
        }
    }

    /// <summary>
    /// 是否人物身上的特效
    /// </summary>
    /// <returns></returns>
    bool IsPlayerEffect()
    {
        if (gameObject.transform.parent.name == "Lachesis_Player")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void Update()
    {
        // While the game is stopped, the lifetime does not count down and the fade does not
        // advance.
        if (Assets.Scripts.Model.Logic.LGame.IsStop)
        {
            return;
        }

        if (isFadeOut)
        {
            if (Particals == null)
            {
                Particals = gameObject.GetComponentsInChildren<ParticleSystem>();
                StartAList = new List<float>();
                for (int i = 0; i < Particals.Length; i++)
                {
                    StartAList.Add(Particals[i].startColor.a);
                }
                CopyStartAList = new List<float>();
                CopyStartAList.AddRange(StartAList);
            }
            if (Particals != null)
            {
                for (int i = 0; i < Particals.Length; i++)
                {
                    // Each frame removes 40% of the original alpha, so an alpha of 1 goes to 0.6,
                    // then 0.2, then is clamped to 0 on the third frame; the fade counts frames,
                    // not seconds.
                    CopyStartAList[i] -= StartAList[i] / 2.5f;
                    CopyStartAList[i] = Mathf.Max(0, CopyStartAList[i]);
                    Particals[i].startColor = new Color(Particals[i].startColor.r, Particals[i].startColor.g, Particals[i].startColor.b, CopyStartAList[i]);
                    Particals[i].Play();
                }
            }
        }

        float dete = Time.deltaTime;
        GameObject obj = Assets.Scripts.Model.Logic.LPlayerStatus.GetCurrentPlayer();
        // For a player effect whose current player has the TimeStop status, the lifetime runs on
        // unscaled time, so it still expires when Time.timeScale is lowered or zero.
        if (isPlayerEffect && obj != null && obj.GetComponent<CharInstanceModel>() != null
            && obj.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(Assets.Scripts.Model.Entity.StatusFuncType.TimeStop))
        {
            dete = Time.unscaledDeltaTime;
        }
        lasttime -= dete;
        // Clamped at -1 so the value stays bounded if DestoryThisEff returns early without
        // resetting it; destruction is then tried again every frame.
        lasttime = Mathf.Max(-1, lasttime);
        if (lasttime <= 0)
        {
            DestoryThisEff();
        }
        startTime = Time.realtimeSinceStartup;

    }

    void FixedUpdate()
    {
        if (Assets.Scripts.Model.Logic.LGame.IsStop)
        {
            return;
        }

        // The sound delay is frozen while SharedBattleCtr.FixWaitTime is positive; inside
        // FixedUpdate, Time.deltaTime yields the fixed step.
        if (SharedBattleCtr.FixWaitTime > 0)
        {
            return;
        }
        SoundPlayTime -= Time.deltaTime;
        if ((!string.IsNullOrEmpty(SoundPath)) && (SoundIsPlayed == false) && (SoundPlayTime <= 0))
        {
            SoundIsPlayed = true;

            float ran = 1f;
            // When the range is empty its single value is used, otherwise a random value in
            // [RanMin, RanMax]; the result is passed to Sound.PlaySoundEffect.
            if (RanMin == RanMax)
            {
                ran = RanMin;
            }
            else
            {
                ran = UnityEngine.Random.Range(RanMin, RanMax);
            }
            soundObj = Sound.PlaySoundEffect(SoundPath, gameObject, !IsLoopSound, "SoundClips/Effect/", 0.0f, 0.0f, 0.0f, ran, false, IsLoopSound);
            if (soundObj != null)
            {
                soundObj.transform.position = gameObject.transform.position + SoundOffsetPosition;
            }
        }
    }

    public void DestoryThisEff()
    {
        // Without a shared EffectMgr nothing is reset or destroyed, and Update calls this again on
        // the next frame.
        EffectMgr EffectMgr = SharedBattleCtr.GetSharedEffectMgr();
        if (EffectMgr == null)
        {
            Debug.Log("Find EffectMgr in SharedBattleCtr failed!");
            return;
        }
        // Timers, sound flag and fade are reset so the pooled instance starts like new on reuse.
        lasttime = RawLasttime;
        SoundPlayTime = RawSoundPlayTime;
        SoundIsPlayed = false;
        isDestory = true;
        // Restores each system's original start alpha and ends the fade; Particals is only set
        // once a fade has started.
        if (Particals != null && Particals.Length > 0)
        {
            if (isFadeOut == true)
            {
                for (int i = 0; i < Particals.Length; i++)
                {
                    Particals[i].startColor = new Color(Particals[i].startColor.r, Particals[i].startColor.g, Particals[i].startColor.b, StartAList[i]);
                }
                CopyStartAList.Clear();
                CopyStartAList.AddRange(StartAList);
                isFadeOut = false;

            }

        }

        // A looping sound is left 0.5 seconds on its SoundCtr instead of being cut off; one-shot
        // sounds finish by themselves.
        if ((soundObj != null) && (IsLoopSound == true))
        {
            if (soundObj.GetComponent<SoundCtr>() != null)
            {
                soundObj.GetComponent<SoundCtr>().lasttime = 0.5f;
            }
        }
        
        AreaDetectionCtr[] AreaCtrs = gameObject.GetComponentsInChildren<AreaDetectionCtr>();
        foreach (var areaCtr in AreaCtrs)
        {
            areaCtr.DestoryArea();
        }

        Delay[] delays = gameObject.GetComponentsInChildren<Delay>();
        foreach (var item in delays)
        {
            if (item.gameObject.activeInHierarchy == false)
            {
                item.gameObject.SetActive(true);
            }
        }

        // EffectMgr管理的为特效，所以要移除，放置在destroy之前
        EffectMgr.RemoveEffFromManager(gameObject);
        // If the pool does not take the object, it is destroyed outright.
        if (!EffectPoolManager.DestroyEffect(gameObject.transform))
        {
            gameObject.Destroy();
        }
        

        // Nested effect controllers, inactive ones included, are destroyed too; this one is
        // skipped so it does not call itself again.
        var effectCtrs = gameObject.GetComponentsInChildren<EffectCtr>(true);
        foreach (var effectCtr in effectCtrs)
        {
            if (effectCtr == this)
            {
                continue;
            }
            effectCtr.DestoryThisEff();
        }
    }

    public bool IsDestory()
    {
        return isDestory;
    }

    void OnDestroy()
    {
        // When the object is really destroyed, a looping sound is destroyed with it; DestroySound
        // ignores one-shot sounds.
        DestroySound();
    }

    public void DestroySound()
    {
        if ((soundObj != null) && (IsLoopSound == true))
        {
            if (soundObj.GetComponent<SoundCtr>() != null)
            {
                soundObj.GetComponent<SoundCtr>().DestroySelfObject();
            }
        }
    }

    GameObject soundObj = null;
    public bool GameResumeWithPlay = false;
}
