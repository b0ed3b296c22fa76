using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short hint message that fades in and out over two seconds of unscaled time, so it also shows
/// while the game is paused. A warning hint is drawn in red. It sits on the AppUI object itself
/// (pages reach it through UI.GetComponent), so it fades its canvas group instead of deactivating.
/// </summary>
public class HintBoxWindow : WindowBase
{
    public Text LbMsg;

    public CanvasGroup _CanvasGroup;

    private const float ShowTime = 2f;

    private const float FadeTime = 0.3f;

    private float _ShowLastTime = 0f;

    private void Update()
    {
        if (_ShowLastTime <= 0f)
        {
            return;
        }
        _ShowLastTime -= Time.unscaledDeltaTime;
        if (_CanvasGroup != null)
        {
            if (_ShowLastTime > ShowTime - FadeTime)
            {
                _CanvasGroup.alpha = Mathf.Clamp01((ShowTime - _ShowLastTime) / FadeTime);
            }
            else if (_ShowLastTime < FadeTime)
            {
                _CanvasGroup.alpha = Mathf.Clamp01(_ShowLastTime / FadeTime);
            }
            else
            {
                _CanvasGroup.alpha = 1f;
            }
        }
        if (_ShowLastTime <= 0f)
        {
            Hide();
        }
    }

    public void Show(string msg, bool isWarning = false)
    {
        ExcuteInit();
        if (LbMsg != null)
        {
            LbMsg.text = msg;
            LbMsg.color = isWarning ? new Color(1f, 0.3f, 0.3f) : Color.white;
        }
        if (_CanvasGroup != null)
        {
            _CanvasGroup.alpha = 0f;
        }
        _ShowLastTime = ShowTime;
    }

    public void Hide()
    {
        _ShowLastTime = 0f;
        if (_CanvasGroup != null)
        {
            _CanvasGroup.alpha = 0f;
        }
    }
}
