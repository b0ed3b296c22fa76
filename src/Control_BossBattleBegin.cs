/*
 * Plays the boss battle intro and then shows a running timer. Play pauses the game, shows the
 * banner and schedules three steps with Invoke: the start sound at 0.9 s, resuming play and
 * enabling the timer at 1 s, and swapping the banner for the animated timer panel at 2 s. Update
 * refreshes the minutes and seconds only during a boss battle.
 */
using DG.Tweening;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;

public class Control_BossBattleBegin : ObjectBase
{
    public GameObject BeginTransform;

    public Text TimeMText;
    public Text TimeSText;

    public RectTransform TimePanelRectTransform;

    private bool isBeginTrunTime;

    private void Update()
    {
        // This runs once every 60 frames. A BossBattleTime of 125 shows 2 and 5, and the % 3600
        // drops whole hours.
        if (isBeginTrunTime && StatusManager.Instance.GStatus.InBoosBattle && Time.frameCount % 60 == 0)
        {
            TimeMText.text = ((int)(StatusManager.Instance.GStatus.BossBattleTime % 3600 / 60)).ToString();
            TimeSText.text = ((int)(StatusManager.Instance.GStatus.BossBattleTime % 3600 % 60)).ToString();
        }
    }

    public void Play()
    {
        gameObject.SetActive(true);

        BeginTransform.SetActive(true);
        LGame.Pause(gameObject, true, true);
        TimePanelRectTransform.gameObject.SetActive(false);
        // The panel is reset to its start position and scale so that every replay begins from the
        // same layout.
        TimePanelRectTransform.anchoredPosition = new Vector2(0, 100);
        TimePanelRectTransform.localScale = new Vector3(1, 1, 1);
        Invoke("OnPlayBattleSound", 0.9f);
        Invoke("OnStartBattle", 1);
        Invoke("OnStartBattleTime", 2);
    }

    private void OnPlayBattleSound()
    {
        Sound.PlayUISoundClip("UI_BossBattleStart");
    }

    private void OnStartBattle()
    {
        LGame.Resume(gameObject, true);
        isBeginTrunTime = true;
    }

    private void OnStartBattleTime()
    {
        BeginTransform.SetActive(false);
        TimePanelRectTransform.gameObject.SetActive(true);
        TimePanelRectTransform.localScale = new Vector3(0.3f, 0.3f, 1f);
        // The panel grows from 0.3 to full size in 0.2 s and holds for 0.5 s. It then moves to
        // local Y 375 while shrinking to half size, both over 0.2 s.
        var seq = DOTween.Sequence();
        seq.Append(TimePanelRectTransform.DOScale(1f, 0.2f));
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            TimePanelRectTransform.DOLocalMoveY(375, 0.2f);
            TimePanelRectTransform.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.2f);
        });
    }

    public void Close()
    {
        gameObject.SetActive(false);
        BeginTransform.SetActive(false);
    }
}
