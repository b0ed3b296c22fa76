/*
 * Shows a self-hiding toast for three seconds and swaps its text near the end. Show resets the
 * countdown, zeroes the alpha and activates the object. Update then counts down in unscaled time,
 * so the toast also runs while the game's time scale is zero. It fades in over the first 1.2 s,
 * holds, and fades out over the last 1.2 s. It deactivates on the frame the countdown crosses
 * zero.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;

public class GameSaveArchiveTips : WindowBase
{
	public Text LbMsg;

	public CanvasGroup _CanvasGroup;

	private float _ShowLastTime = 0f;

	private float _MaxLastTime = 0f;

	private void Update()
	{
		float shoeLastTimeTemp = _ShowLastTime;
		_ShowLastTime -= Time.unscaledDeltaTime;
		if (_ShowLastTime > 0f)
		{
			if (_ShowLastTime > _MaxLastTime - 1.2f)
			{
				_CanvasGroup.alpha += Time.unscaledDeltaTime;
				if (_CanvasGroup.alpha > 1f)
				{
					_CanvasGroup.alpha = 1f;
				}
			}
			else if ((double)_ShowLastTime < 1.2)
			{
				_CanvasGroup.alpha -= Time.unscaledDeltaTime;
				if (_CanvasGroup.alpha < 0f)
				{
					_CanvasGroup.alpha = 0f;
				}
			}
			// With 3 s in all, the second text shows for the final second, while the fade-out is
			// already under way.
			if ((double)_ShowLastTime < 1.0)
			{
				LbMsg.text = LLanguageInfo.GetValue("ui_1499");
			}
		}
		else if (shoeLastTimeTemp > 0f && _ShowLastTime <= 0f)
		{
			base.gameObject.SetActive(false);
		}
	}

	public void Show()
	{
		ExcuteInit();
		LbMsg.text = LLanguageInfo.GetValue("ui_1498");
		_MaxLastTime = 3f;
		_ShowLastTime = _MaxLastTime;
		_CanvasGroup.alpha = 0f;
		base.gameObject.SetActive(true);
		// Width is 60 units per character of the first text; height is kept.
		GetComponent<RectTransform>().sizeDelta = new Vector2(LbMsg.text.Length * 60, GetComponent<RectTransform>().sizeDelta.y);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
		_MaxLastTime = 0f;
		_ShowLastTime = 0f;
	}
}
