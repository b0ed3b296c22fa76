/*
 * Tracks playing effects and shared particle systems and drives a screen saturation effect.
 * Effects registered with IsScale false are advanced on unscaled time by TimeScale, which runs
 * from Start and at the end of each Update, so they keep animating when Time.timeScale changes.
 * Update also counts down the time set by PlayColorCorrectEff, ramping the camera's
 * ColorCorrectionCurves saturation up while it lasts and down afterwards. A separate ParticleList,
 * filled from EffectCtr.Start, is paused and resumed as a group by GamePauseWithPause and
 * GameResumeWithPlay, which drop destroyed systems along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Entry in m_PlayingEffList; IsScale false means the effect is driven on unscaled time, and
/// AnimProgress keeps the elapsed seconds per Animation component for that.
/// </summary>
class PlayingEffInfo
{
    public int ID;
    public GameObject obj;
    public bool IsScale;
    public Dictionary<Animation, float> AnimProgress = new Dictionary<Animation, float>();
};

public class EffectMgr : MonoBehaviour
{
    /// <summary>
    /// Holds PlayingEffInfo entries; the same object can appear more than once, each entry with its
    /// own ID from IDCount.
    /// </summary>
    ArrayList m_PlayingEffList = new ArrayList();
    int IDCount;
    ArrayList ParticleList = new ArrayList();
    float m_ColorCorrectEffLastTime;
    bool IsRealTime;

    private UnityStandardAssets.ImageEffects.ColorCorrectionCurves m_colorcompenent;
    /// <summary>
    /// Fetched lazily from the gate camera; Unity's bool check on the cached reference also fetches
    /// it again after the component has been destroyed.
    /// </summary>
    UnityStandardAssets.ImageEffects.ColorCorrectionCurves ColorCompenent
    {
        get
        {
            if (!m_colorcompenent)
            {
                m_colorcompenent = Assets.Scripts.Model.Logic.LWeather.GetGateCamera().GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>();
            }
            if ((m_colorcompenent == null))
            {
                Debug.Log("No ColorCorrectionCurves Compenent in Main Camera");
                return null;
            }
            return m_colorcompenent;
        }
    }
    //颜色取反
    bool useone;
    float NegativeLastTime;
    bool IsNegativeRealTime;

    void Start()
    {
        TimeScale();
    }

    void Update()
    {
        // While the game is stopped, every entry is switched to IsScale true so TimeScale no
        // longer drives it, and neither saturation nor TimeScale is updated.
        if (Assets.Scripts.Model.Logic.LGame.IsStop)
        {
            for (int i = 0; i < m_PlayingEffList.Count; i++)
            {
                (m_PlayingEffList[i] as PlayingEffInfo).IsScale = true;
            }
            return;
        }
        float deltatime = Time.deltaTime;
        if (IsRealTime)
        {
            deltatime = Time.unscaledDeltaTime;
        }
        // Clamped at -1 so the countdown does not keep falling once it has ended.
        m_ColorCorrectEffLastTime -= deltatime;
        m_ColorCorrectEffLastTime = Mathf.Max(m_ColorCorrectEffLastTime, -1);
        if (ColorCompenent != null)
        {
            // Once the time runs out, saturation falls by deltatime to 0 and the component is
            // disabled; before that it is enabled and rises to 1. PlayColorCorrectEff(2, false)
            // starts at 0, reaches 1 after about one second, holds, and at two seconds falls back
            // to 0 over about one second.
            if (m_ColorCorrectEffLastTime <= 0)
            {
                if (ColorCompenent.enabled)
                {
                    ColorCompenent.saturation -= deltatime;
                    if (ColorCompenent.saturation <= 0)
                    {
                        ColorCompenent.saturation = 0;
                        ColorCompenent.enabled = false;
                    }
                }

            }
            else
            {
                if (!ColorCompenent.enabled)
                {
                    ColorCompenent.enabled = true;
                }
                if (ColorCompenent.saturation < 1.0f)
                {
                    ColorCompenent.saturation += deltatime;
                    if (ColorCompenent.saturation > 1.0f)
                    {
                        ColorCompenent.saturation = 1.0f;
                    }
                }
            }

        }
        NegativeColorUpdate();
        TimeScale();

    }
    public void AddEffToManager(GameObject obj,bool b)
    {
        PlayingEffInfo info = new PlayingEffInfo();
        info.obj = obj;
        info.ID = IDCount;
        info.IsScale = b;
        IDCount++;
        m_PlayingEffList.Add(info);
    }
    public void RemoveEffFromManager(GameObject obj)
    {
        // Matches are collected first and removed afterwards, so every entry for the object goes
        // and the index loop is not disturbed.
        var remove = new ArrayList();
        for (int i = 0; i < m_PlayingEffList.Count; i++)
        {
            var info = m_PlayingEffList[i] as PlayingEffInfo;
            if (info.obj == obj)
            {
                remove.Add(info);
            }
        }
        for (int i = 0; i < remove.Count; i++)
        {
            m_PlayingEffList.Remove(remove[i]);
        }
    }
    /// <summary>
    /// Returns the live list, so callers see later additions and removals and can change it.
    /// </summary>
    public ArrayList GetPlayingEffList()
    {
        return m_PlayingEffList;
    }

    /// <summary>
    /// Starts saturation at 0 and enables the component; isRealTime makes Update's countdown and
    /// ramp use unscaled time.
    /// </summary>
    public void PlayColorCorrectEff(float LastTime, bool isRealTime)
    {
        if (ColorCompenent != null)
        {
            ColorCompenent.saturation = 0;
            ColorCompenent.enabled = true;
        }
        m_ColorCorrectEffLastTime = LastTime;
        IsRealTime = isRealTime;
    }

    public void StopColorCorrectEff()
    {
        if (ColorCompenent != null)
        {
            ColorCompenent.saturation = 0;
            ColorCompenent.enabled = false;
        }
        m_ColorCorrectEffLastTime = 0;
    }
    public void PlayNegativeColor(float LastTime, bool isRealTime)
    {
    }
    public void StopNegativeColor()
    {
    }
    void NegativeColorUpdate()
    {
    }
    /// <summary>
    /// For each active entry with IsScale false: Animators switch to unscaled update mode, particle
    /// systems are advanced by one unscaled frame with Simulate (without children and without
    /// restart, so they continue from where they are), and RayLineEffectCtr components are flagged.
    /// Children are looked up again on every call.
    /// </summary>
    public void TimeScale()
    {
        for (int i = 0; i < m_PlayingEffList.Count; i++)
        {
            PlayingEffInfo info = m_PlayingEffList[i] as PlayingEffInfo;
            if (!info.IsScale && info.obj != null && info.obj.activeSelf)
            {
                Animator[] animator = info.obj.gameObject.GetComponentsInChildren<Animator>();
                ParticleSystem[] particle = info.obj.gameObject.GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < animator.Length; j++)
                {
                    animator[j].updateMode =AnimatorUpdateMode.UnscaledTime;
                }

                for (int j = 0; j < particle.Length; j++)
                {
                    particle[j].Simulate(Time.unscaledDeltaTime, false, false);
                }

                RayLineEffectCtr[] ray = info.obj.gameObject.GetComponentsInChildren<RayLineEffectCtr>();
                foreach (var item in ray)
                {
                    item.IsNegativeRealTime = true;
                }

                Animation[] anim = info.obj.gameObject.GetComponentsInChildren<Animation>();
                foreach (var item in anim)
                {
                    if (item.clip != null)
                    {
                        AnimationState aniState = item[item.clip.name];
                        // Only while the time scale is not 1: progress holds elapsed seconds and
                        // is turned back into normalizedTime before Sample applies the pose. A
                        // 2-second clip at normalizedTime 0.25 starts at 0.5 s, and one unscaled
                        // frame of 0.02 s moves it to 0.52 s, which is normalizedTime 0.26.
                        if (aniState != null && Time.timeScale != 1)
                        {
                            float progress;
                            if (!info.AnimProgress.TryGetValue(item, out progress))
                            {
                                // Starts from the clip's current position; each component keeps
                                // its own progress so this branch runs only once per component.
                                progress = aniState.normalizedTime * aniState.length;
                            }
                            else
                            {
                                progress += Time.unscaledDeltaTime;
                            }
                            info.AnimProgress[item] = progress;
                            aniState.normalizedTime = progress / aniState.length;
                            item.Sample();
                        }
                    }
                }
            }
        }
    }

    public void AddGameResumeWithPlay(ParticleSystem particleSystem)
    {
        // Null and duplicate systems are rejected, so each one is paused or resumed once.
        if (particleSystem == null)
        {
            return;
        }
        if (ParticleList.Contains(particleSystem))
        {
            return;
        }

        ParticleList.Add(particleSystem);
    }

    public void GamePauseWithPause()
    {
        // Destroyed systems fail Unity's bool check, are collected, and are removed after the
        // loop; only systems active in the hierarchy are paused.
        ArrayList remove = new ArrayList();
        for (int i = 0; i < ParticleList.Count; i++)
        {
            ParticleSystem ps=(ParticleSystem)ParticleList[i];
            if (!ps)
            {
                remove.Add(ps);
                continue;
            }
            if (!ps.gameObject)
            {
                remove.Add(ps);
                continue;
            }
            if (ps.gameObject.activeInHierarchy)
                ps.Pause();
        }
        for (int i = 0; i < remove.Count; i++)
        {
            ParticleList.Remove(remove[i]);
        }

    }
    /// <summary>
    /// Mirrors GamePauseWithPause, but plays systems instead of pausing them.
    /// </summary>
    public void GameResumeWithPlay()
    {
        ArrayList remove = new ArrayList();
        for (int i = 0; i < ParticleList.Count; i++)
        {
            ParticleSystem ps = (ParticleSystem)ParticleList[i];
            if (!ps)
            {
                remove.Add(ps);
                continue;
            }
            if (!ps.gameObject)
            {
                remove.Add(ps);
                continue;
            }
            if(ps.gameObject.activeInHierarchy)
            ps.Play();       
        }
        for (int i = 0; i < remove.Count; i++)
        {
            ParticleList.Remove(remove[i]);
        }

    }
}
