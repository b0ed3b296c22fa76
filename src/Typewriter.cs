/*
 * Reveals a Text label's starting string one character per repeating Typing call. When the
 * language is not Chinese, the interval is halved. Update restarts typing if the label is changed
 * from outside. Finished stops the repeat and raises OnFinished, and SetFinished shows the whole
 * string at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Model.Logic;
using System;

public class Typewriter : MonoBehaviour
{
    public float fSpeed = 0.1f;
    private Text Showtext;
    private string sContent;
    private int curPos = 0;
    public Action OnFinished;

    private bool isFinished = false;
    void Start()
    {
        isFinished = false;
        Showtext = this.GetComponent<Text>();
        SetContent();
    }

    public void ReStart()
    {
        isFinished = false;
        CancelInvoke("Typing");
        Showtext = this.GetComponent<Text>();
        SetContent();
    }

    void SetContent()
    {
        curPos = 0; ;
        sContent = Showtext.text;
        Showtext.text = string.Empty;

        if (LGame.CurrentLanguageIsChinese)
            InvokeRepeating("Typing", 0, fSpeed);
        else
            InvokeRepeating("Typing", 0, fSpeed * 0.5f);
    }

    void Update()
    {
        // While typing, the label is always a prefix of sContent. Any other text means it was
        // replaced, so that text becomes the new content.
        if (!this.sContent.Contains(Showtext.text))
        {
            isFinished = false;
            CancelInvoke("Typing");
            SetContent();
        }
    }

    void Typing()
    {
        // Finished runs while the last character is still pending, and that character is then
        // appended. For "abc", the calls add a, then b, then cancel and add c. Empty content only
        // finishes.
        if (sContent.Length == 0 || (sContent.Length - 1 == curPos))//没有输入文本或者输入完了，都停止循环
        {
            Finished();
            if (sContent.Length == 0)
                return;
        }

        Showtext.text += sContent.Substring(curPos, 1);//根据技术来输入文本
        curPos++;
    }

    void Finished()
    {
        CancelInvoke("Typing");// 取消Typing方法

        isFinished = true;
        if (OnFinished != null)
            OnFinished();
    }

    public bool GetIsFinished()
    {
        return isFinished;
    }

    public void SetFinished()
    {
        Showtext.text = sContent;
        Finished();
    }
}
