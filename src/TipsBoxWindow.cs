/*
 * Shows a key hint and tip text that stay above the current player every frame, and closes them
 * after an optional delay.
 */
using Assets.Scripts.Model.Logic;

using UnityEngine;
using UnityEngine.UI;

public class TipsBoxWindow : WindowBase
{
	public Control_KeyHints KeyHints;
	public Text TipsContent;
    public Text OtherTipsContent;

	/// <summary>
	/// Seconds left before the tip hides; null keeps it open until Hide is called.
	/// </summary>
	private float? LastTime;
	
	public void Show(InputCode inputCode, string content, Color color, float? lastTime = null, string otherInfo = "")
    {
        // No tip is shown while LGame.IsUIOpen is set.
        if (LGame.IsUIOpen)
            return;

		KeyHints.SetInputCode(inputCode);
		if(inputCode == InputCode.NONE)
		{
			KeyHints.gameObject.SetActive(false);
		}
		else
		{
			KeyHints.gameObject.SetActive(true);
		}
		TipsContent.text = content;
		TipsContent.color = color;
        if (!string.IsNullOrEmpty(otherInfo))
        {
            OtherTipsContent.text = otherInfo;
            OtherTipsContent.color = color;
            OtherTipsContent.gameObject.SetActive(true);
        }
        else
        {
            OtherTipsContent.gameObject.SetActive(false);
        }
        gameObject.SetActive(true);
		UpdatePosition();
		LastTime = lastTime;
    }

	void Update()
	{
		UpdatePosition();
		if(LastTime != null)
		{
			// Counts down in scaled time, so the countdown stops while time scale is zero.
			LastTime -= Time.deltaTime;
			if(LastTime <= 0)
			{
				Hide();
            }
		}
	}

	public void Hide()
	{
		// Unity's bool check on this and gameObject returns false once they are destroyed, so Hide
		// does nothing then.
		if(!this) return;
		if(!gameObject) return;
		gameObject.SetActive(false);
	}

	private void UpdatePosition()
	{
		var character = LPlayerStatus.GetCurrentPlayer();
		if (character == null)
		{
			return;
		}
		// The tip sits 2.3 units above the player's position, converted to the 1920x1080 layout.
		var coord = character.transform.position + new Vector3(0, 2.3f, 0);
		var screenPos = LWeather.GetGateCamera().GetComponent<Camera>().WorldToScreenPoint(coord);
		GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPos.x  * 1920 / Screen.width, screenPos.y * 1080 / Screen.height);
	}
}
