/*
 * Shows a message with an optional item icon for three seconds, fading it in and out like a toast.
 * Show sets the text, icon, width and countdown. Update counts down in scaled time, so with the
 * time scale at zero the toast freezes in place. The object deactivates once the countdown crosses
 * zero, and Hide cuts it short.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationBoxWindow : WindowBase
{
	public Image Icon;

	public Text LbMsg;

	public CanvasGroup _CanvasGroup;

	private float _ShowLastTime = 0f;

	private float _MaxLastTime = 0f;

	private void Update()
	{
		float shoeLastTimeTemp = _ShowLastTime;
		_ShowLastTime -= Time.deltaTime;
		if (_ShowLastTime > 0f)
		{
			// With a 3 s total, the alpha rises while more than 1.8 s remain and falls once under
			// 1.2 s remain. Between those two points it holds.
			if (_ShowLastTime > _MaxLastTime - 1.2f)
			{
				_CanvasGroup.alpha += Time.deltaTime;
				if (_CanvasGroup.alpha > 1f)
				{
					_CanvasGroup.alpha = 1f;
				}
			}
			else if ((double)_ShowLastTime < 1.2)
			{
				_CanvasGroup.alpha -= Time.deltaTime;
				if (_CanvasGroup.alpha < 0f)
				{
					_CanvasGroup.alpha = 0f;
				}
			}
		}
		else if (shoeLastTimeTemp > 0f && _ShowLastTime <= 0f)
		{
			base.gameObject.SetActive(false);
		}
	}

	public void Show(string icon, string msg)
	{
		ExcuteInit();
		LbMsg.text = msg;
		// A null or empty icon name hides the icon image instead of loading a sprite from the
		// PropsIcon resources folder.
		if (!string.IsNullOrEmpty(icon))
		{
			Icon.sprite = Resources.Load<Sprite>("PropsIcon/" + icon);
			Icon.gameObject.SetActive(true);
		}
		else
		{
			Icon.gameObject.SetActive(false);
		}
		_MaxLastTime = 3f;
		_ShowLastTime = _MaxLastTime;
		_CanvasGroup.alpha = 0f;
		base.gameObject.SetActive(true);
		// For example, a 10-character message gives a width of 600.
		GetComponent<RectTransform>().sizeDelta = new Vector2(msg.Length * 60, GetComponent<RectTransform>().sizeDelta.y);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
		_MaxLastTime = 0f;
		_ShowLastTime = 0f;
	}
}
