/*
 * A settings row that cycles through a list of string tags with left/right input, showing the
 * localized text of the current tag. SetData stores the tag, list and change callback and must run
 * before Update, which reads the list every frame. Update matches the arrows to the list position
 * and, only while the row is selected, moves one step per key-down or held-key repeat, reporting
 * the new tag and this row's GameObject to OnChanged.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;

public class Control_SetTableRowEnum : Control_ListViewItem
{
    public Image SelectedImage;

    public Text CurrentText;

    public Image LeftArrow;
    public Image RightArrow;

    private float ContinuedPressLeftTime = 0;
    private float ContinuedPressRightTime = 0;

    private List<string> TextList;
    private Action<GameObject, string> OnChanged;
    private string currentTag;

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

    public void SetData(string text, List<string> textList, Action<GameObject, string> onChanged)
    {
        this.currentTag = text;
        CurrentText.text = LLanguageInfo.GetValue(currentTag);
        TextList = textList;
        OnChanged = onChanged;
    }

    private void Update()
    {
        // Read once per frame; a tag missing from the list gives -1, treated like the first
        // position.
        int CurrentIndex = TextList.IndexOf(currentTag);

        // With tags a, b, c: index 0 hides the left arrow, index 2 hides the right one, index 1
        // shows both.
        if (CurrentIndex <= 0)
        {
            LeftArrow.gameObject.SetActive(false);
            RightArrow.gameObject.SetActive(true);
        }
        else if (CurrentIndex == TextList.Count - 1)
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

        // Both directions use the index read at the top, so if both fire in one frame the tag ends
        // one past the start, with two callbacks.
        if (InputManager.HaveInput(InputCode.Left, KeyPressType.Down) || leftPressing)
        {
            if (CurrentIndex > 0)
            {
                currentTag = TextList[CurrentIndex - 1];
                CurrentText.text = LLanguageInfo.GetValue(currentTag);
                if (OnChanged != null)
                {
                    OnChanged(this.gameObject, currentTag);
                }
            }
        }
        if (InputManager.HaveInput(InputCode.Right, KeyPressType.Down) || rightPressing)
        {
            if (CurrentIndex < TextList.Count - 1)
            {
                currentTag = TextList[CurrentIndex + 1];
                CurrentText.text = LLanguageInfo.GetValue(currentTag);
                if (OnChanged != null)
                {
                    OnChanged(this.gameObject, currentTag);
                }
            }
        }
    }

    /// <summary>
    /// Held-key repeat: fires after 0.32 s of unscaled hold, then every further 0.12 s because the
    /// timer resets to 0.2; releasing zeroes it.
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
