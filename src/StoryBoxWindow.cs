/*
 * Shows a fading story line, plays its voice clip and records the clip's length.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

/// <summary>
/// 剧情窗口，显示剧情对话的界面
/// </summary>
public class StoryBoxWindow : WindowBase
{
	public Text LbMsg;
	public CanvasGroup _CanvasGroup;

	/// <summary>
	/// Keeps its earlier value when SayStory returns no object.
	/// </summary>
	public float SoundLength;

	public void Show(string name, string content, string sound)
	{
		if (string.IsNullOrEmpty(name)) {
			LbMsg.text = content;
		}
		else {
			LbMsg.text = name + ":" + content;
		}
		var go = Sound.SayStory(sound, "");
		if (go != null) {
			SoundLength = go.GetComponent<AudioSource> ().clip.length;
		}
		_CanvasGroup.alpha = 0;
		gameObject.SetActive (true);
		_CanvasGroup.DOFade (1f, 0.5f).SetUpdate(true);
	}

	/// <summary>
	/// Starts from full alpha and fades out over 0.5s on unscaled time. HideEnd deactivates the
	/// window only once the fade is done.
	/// </summary>
	public void Hide()
	{
		Sequence s = DOTween.Sequence ();
		_CanvasGroup.alpha = 1;
		s.Append (_CanvasGroup.DOFade (0, 0.5f).SetUpdate(true));
		s.AppendCallback (HideEnd);
	}

	void HideEnd()
	{
		gameObject.SetActive (false);
	}
}
