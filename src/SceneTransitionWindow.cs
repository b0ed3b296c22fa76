/*
 * Covers scene changes with a full-screen image, runs a start callback, and hides after a set time
 * before running an end callback. On a closed window, Show fades the image in over 0.5 s before
 * the start callback. On an open window, it cancels the pending Hide and jumps to full opacity.
 * Hide waits for the tower view to finish before HideEnd deactivates the window and restores
 * sound.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SceneTransitionWindow : WindowBase
{
	public Animator Animator;

	public Image ImageBody;

	public Text TextProcess;

	public Action BeginEvent;

	public Action EndEvent;

	private bool CloseMusic = false;

	public Control_TowerView TowerView;

	public void Show(float transitionTime, Action beginEvent = null, Action endEvent = null, bool closeMusic = false, string colorCode = null)
	{
		TowerView.gameObject.SetActive(false);
		TextProcess.text = "Loading...";
		BeginEvent = beginEvent;
		EndEvent = endEvent;
		ExcuteInit();
		Animator.Play("DataLoading");
		if (!string.IsNullOrEmpty(colorCode))
		{
			// colorCode holds three 0-255 channels joined by '*'. For example, "255*128*0" gives
			// (1, 0.5, 0) at alpha 0. Any other count of parts falls back to black.
			string[] values = colorCode.Split('*');
			if (values.Length == 3)
			{
				float r = float.Parse(values[0]) / 255f;
				float g = float.Parse(values[1]) / 255f;
				float b = float.Parse(values[2]) / 255f;
				ImageBody.color = new Color(r, g, b, 0f);
			}
			else
			{
				ImageBody.color = new Color(0f, 0f, 0f, 0f);
			}
		}
		else
		{
			ImageBody.color = new Color(0f, 0f, 0f, 0f);
		}
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(true);
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(ImageBody.DOFade(1f, 0.5f).SetUpdate(isIndependentUpdate: true));
			if (BeginEvent != null)
			{
				mySequence.AppendCallback(BeginEvent.Invoke);
			}
		}
		else
		{
			// Restores sound muted by the earlier call, so a new call without muting doesn't leave
			// it off.
			if (CloseMusic)
			{
				AudioListener.volume = 1f;
			}
			CloseMusic = false;
			CancelInvoke();
			ImageBody.color = new Color(ImageBody.color.r, ImageBody.color.g, ImageBody.color.b, 1f);
			Sequence mySequence2 = DOTween.Sequence();
			if (BeginEvent != null)
			{
				mySequence2.AppendCallback(BeginEvent.Invoke);
			}
		}
		// The extra 0.5 s covers the fade-in.
		Invoke("Hide", transitionTime + 0.5f);
		CloseMusic = closeMusic;
		if (CloseMusic)
		{
			AudioListener.volume = 0f;
		}
	}

	public void ShowTower(string gatename)
	{
		EGate gate = LBase.ListAll<EGate>().FirstOrDefault((EGate c) => c.Name == gatename);
		if (gate != null && gate.IsMagicTower)
		{
			TowerView.gameObject.SetActive(true);
			TowerView.Begin(gate.ID);
		}
	}

	public void Hide()
	{
		ExcuteFree();
		CancelInvoke();
		TowerView.Complated(delegate
		{
			HideEnd();
		});
	}

	private void HideEnd()
	{
		base.gameObject.SetActive(false);
		if (CloseMusic)
		{
			AudioListener.volume = 1f;
		}
		CloseMusic = false;
		if (EndEvent != null)
		{
			EndEvent();
		}
	}
}
