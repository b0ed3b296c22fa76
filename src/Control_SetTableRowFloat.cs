/*
 * A settings row for a fraction stored directly as ProcessVal's fill amount, so SetData writes the
 * value and GetData reads it back. While selected, Update moves it by 0.1 per key-down or held-key
 * repeat within MinNum and MaxNum and reports the new value and this row's GameObject to
 * OnChanged. The arrows are refreshed every frame whether or not the row is selected.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;

public class Control_SetTableRowFloat : Control_ListViewItem
{
    public Image SelectedImage;

    public Image ProcessVal;

    public Image LeftArrow;
    public Image RightArrow;

    public float MinNum = 0;
    /// <summary>
    /// With the default of 0, GetData() &lt; MaxNum is never true, so right steps only run once
    /// MaxNum is raised.
    /// </summary>
    public float MaxNum = 0;

    private float ContinuedPressLeftTime = 0;
    private float ContinuedPressRightTime = 0;

    private Action<GameObject, float> OnChanged;

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);
        if (IsSelected)
        {
            SelectedImage.gameObject.SetActive(true);
        }
        else
        {
            SelectedImage.gameObject.SetActive(false);
        }
    }

    public override void OnClicked()
    {

    }

    public void SetData(float val, Action<GameObject, float> onChanged)
    {
        ProcessVal.fillAmount = val;
        OnChanged = onChanged;
    }

    public float GetData()
    {
        return ProcessVal.fillAmount;
    }

    private void Update()
    {
        // The right arrow hides only when the value exactly equals MaxNum.
        if (GetData() <= MinNum)
        {
            LeftArrow.gameObject.SetActive(false);
            RightArrow.gameObject.SetActive(true);
        }
        else if (GetData() == MaxNum)
        {
            LeftArrow.gameObject.SetActive(true);
            RightArrow.gameObject.SetActive(false);
        }
        else
        {
            LeftArrow.gameObject.SetActive(true);
            RightArrow.gameObject.SetActive(true);
        }
        if (IsSelected == false)
        {
            return;
        }
        bool leftPressing = ContinuedPressCheck(InputCode.Left, ref ContinuedPressLeftTime);
        bool rightPressing = ContinuedPressCheck(InputCode.Right, ref ContinuedPressRightTime);

        if (InputManager.HaveInput(InputCode.Left, KeyPressType.Down, false) || leftPressing)
        {
            if (GetData() > MinNum)
            {
                // Unity keeps fillAmount within 0 to 1, so 0.05 minus 0.1 reads back as 0; from
                // 0.5 the step gives 0.4, which goes to OnChanged.
                ProcessVal.fillAmount -= 0.1f;
                if (OnChanged != null)
                {
                    OnChanged(this.gameObject, ProcessVal.fillAmount);
                }
            }
        }
        if (InputManager.HaveInput(InputCode.Right, KeyPressType.Down, false) || rightPressing)
        {
            if (GetData() < MaxNum)
            {
                ProcessVal.fillAmount += 0.1f;
                if (OnChanged != null)
                {
                    OnChanged(this.gameObject, ProcessVal.fillAmount);
                }
            }
        }
    }

    /// <summary>
    /// Held-key repeat: fires once 0.32 s of unscaled hold pass, then every further 0.12 s after
    /// the timer resets to 0.2; releasing zeroes it.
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

}
