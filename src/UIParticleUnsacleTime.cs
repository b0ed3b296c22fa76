/*
 * Keeps child particle systems and legacy Animations moving while Time.timeScale is 0 by driving
 * them from real time. Animators are switched to unscaled update mode. Each Update measures the
 * real-time delta since the last frame and, only when time is frozen, simulates each active
 * particle system by that delta and poses each Animation from accumulated progress. Objects named
 * fenzi_1 use their own progress clock, which ResetFenzi can set; Replay restarts both clocks.
 */
using Assets.Scripts;
using UnityEngine;

public class UIParticleUnsacleTime : MonoBehaviour
{
    private float _deltaTime;
    private float _progressTime = 0;
    private float _timeAtLastFrame;
    private ParticleSystem[] _particleSystemList;
    private Animation[] _animationList;
    private float _fenzi_1_progressTime = 0;
    public void Awake()
    {
        // Sets a baseline so the first delta does not span the whole time since startup.
        _timeAtLastFrame = Time.realtimeSinceStartup;
        _particleSystemList = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        _animationList = gameObject.GetComponentsInChildren<Animation>(true);
    }
    void Start()
    {
        foreach (Animator animator in GetComponentsInChildren<Animator>(true))
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
    }
    private void OnEnable()
    {
        // Resetting the baseline keeps the time spent disabled from arriving as one large delta.
        // The lists are rebuilt so children added meanwhile are included.
        _timeAtLastFrame = Time.realtimeSinceStartup;
        _particleSystemList = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        _animationList = gameObject.GetComponentsInChildren<Animation>(true);
        foreach (Animator animator in GetComponentsInChildren<Animator>(true))
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
    }
    private void Update()
    {
        _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
        _timeAtLastFrame = Time.realtimeSinceStartup;
        // Progress accumulates even at normal time scale, so when time freezes, animations pose at
        // the total real time elapsed since the last Replay.
        _progressTime += _deltaTime;
        _fenzi_1_progressTime += _deltaTime;
        if (Time.timeScale == 0)
        {
            for (int i = 0; i < _particleSystemList.Length; i++)
            {
                var ps = _particleSystemList[i];
                if (ps && ps.gameObject.activeInHierarchy)
                {
                    // Advances the particles by the real delta without children and without
                    // restarting; Play keeps them in the playing state.
                    ps.Simulate(_deltaTime, false, false);
                    ps.Play();
                }
            }
            for (int i = 0; i < _animationList.Length; i++)
            {
                var anim = _animationList[i];
                // The pose is progress divided by clip length: 1.5 s of progress on a 2 s clip
                // gives a normalized time of 0.75. Sample applies that pose even though time is
                // frozen.
                AnimationState state = anim[anim.clip.name];
                if (anim.gameObject.name == "fenzi_1")
                {
                    state.normalizedTime = _fenzi_1_progressTime / state.length;

                }
                else
                {
                    state.normalizedTime = _progressTime / state.length;
                }
                anim.Sample();
            }
        }
    }
    public void ResetFenzi(float normalizedTime)
    {
        // The value is stored as seconds of progress and divided by the clip length in Update.
        _fenzi_1_progressTime = normalizedTime;
    }
    public void Replay()
    {
        _deltaTime = 0;
        _progressTime = 0;
        // The last-frame time is set to now, so the next Update's delta covers only the time since
        // Replay.
        _timeAtLastFrame = Time.realtimeSinceStartup;
        _fenzi_1_progressTime = 0;
    }
    /// <summary>
    /// 刷新粒子组件
    /// </summary>
    public void RefshList()
    {
        // Call this after the set of child effects changes, since the lists are otherwise rebuilt
        // only on Awake and OnEnable.
        _timeAtLastFrame = Time.realtimeSinceStartup;
        _particleSystemList = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        _animationList = gameObject.GetComponentsInChildren<Animation>(true);
    }
}
