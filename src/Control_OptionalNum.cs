/*
 * Lets the player adjust a number between MinNum and MaxNum with left/right input while the
 * control has focus, showing it as the fill of NumImage. Update turns key-downs and held-key
 * repeats into steps of Step, clamps them and passes the result to SetNum, which animates the fill
 * and pops the arrow for the direction moved. Focus is set from outside through SetFocus.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Control_OptionalNum : ObjectBase 
{
	public Image LeftBtn;
	public Image RightBtn;
	public Image NumImage;

	private float CurrentNum;
    public float MinNum = 0;
    public float MaxNum = 1;
    public float Step = 0.1f;

    private bool IsFocus = false;

    private float ContinuedPressLeftTime = 0;
    private float ContinuedPressRightTime = 0;

    /// <summary>
    /// Equal values return early, so no tween is restarted. The fill is the value's share of the
    /// range: Min 0, Max 1, num 0.3 gives 0.3.
    /// </summary>
    public void SetNum(float num)
    {
        if (CurrentNum == num)
        {
            return;
        }
        float oldNum = CurrentNum;
		CurrentNum = num;
		NumImage.DOFillAmount((CurrentNum - MinNum) / (MaxNum - MinNum), 0.2f).SetUpdate(true);

		// SetUpdate(true) runs these tweens on unscaled time, so they still play when the time
		// scale is 0.
		if (CurrentNum < oldNum)
			{
				LeftBtn.transform.localScale = Vector3.zero;
				LeftBtn.transform.DOScale(1, 0.2f).SetEase(Ease.InQuad).SetUpdate(true);
			}
			else
			{
				RightBtn.transform.localScale = Vector3.zero;
				RightBtn.transform.DOScale(1, 0.2f).SetEase(Ease.InQuad).SetUpdate(true);
			}
    }

	public float GetNum()
	{
		return CurrentNum;
	}

	private void Update()
    {
        if (IsFocus == false)
        {
            return;
        }

        bool leftPressing = ContinuedPressCheck(InputCode.Left, ref ContinuedPressLeftTime);
        bool rightPressing = ContinuedPressCheck(InputCode.Right, ref ContinuedPressRightTime);

        if (InputManager.HaveInput(InputCode.Left, KeyPressType.Down) || leftPressing)
        {
            float currentNum = CurrentNum;

            // Clamped: 0.05 minus Step 0.1 gives -0.05, stored as MinNum 0. Left runs before
            // right, so if both fire in one frame the right step starts from the lowered value.
            if (currentNum > MinNum)
            {
                currentNum -= Step;
                if (currentNum < MinNum)
                {
                    currentNum = MinNum;
                }
                SetNum(currentNum);
            }
        }
        if (InputManager.HaveInput(InputCode.Right, KeyPressType.Down) || rightPressing)
        {
            float currentNum = CurrentNum;

            if (currentNum < MaxNum)
            {
                currentNum += Step;
                if (currentNum > MaxNum)
                {
                    currentNum = MaxNum;
                }
                SetNum(currentNum);
            }
        }
    }

    /// <summary>
    /// Held-key repeat: the timer adds unscaled frame time and fires once past 0.32 s, then resets
    /// to 0.2, so later repeats come every further 0.12 s. Releasing zeroes it.
    /// </summary>
    private bool ContinuedPressCheck(InputCode code, ref float time)
    {
        bool result = false;
        if (InputManager.HaveInput(code, KeyPressType.Press))
        {
            time += Time.unscaledDeltaTime;
            if (time > 0.32f)
            {
                result = true;
                time = 0.2f;
            }
        }
        else
        {
            time = 0;
        }
        return result;
    }

    public void SetFocus(bool isFocus)
    {
        IsFocus = isFocus;
    }
    public bool GetFocus()
    {
        return IsFocus;
    }
}
