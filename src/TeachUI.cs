/*
 * Tutorial popup. Open sets the localized title and activates only the ContentGroup child whose
 * name matches content. It then shrinks the panel to zero scale, and after lazytime seconds Show
 * tweens it to full size in 0.2 s with DOTween. Close just deactivates it. Instance holds the
 * latest awakened copy.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;

public class TeachUI : MonoBehaviour
{
    public static TeachUI Instance;
    public Text Title;
    public Transform ContentGroup;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    /// <param name="lazytime">延时弹出时间</param>
    public void Open(float lazytime,string title,string content)
    {
        gameObject.SetActive(true);
        Title.text = LLanguageInfo.GetValue(title);
        // With empty content the title is centred vertically; otherwise it is aligned to the top.
        if(string.IsNullOrEmpty(content))
        {
            Title.GetComponent<RectTransform>().anchoredPosition = new Vector2(10, -2);
            Title.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            Title.GetComponent<RectTransform>().anchoredPosition = new Vector2(10, -2);
            Title.alignment = TextAnchor.UpperCenter;
        }
        for (int i = 0; i < ContentGroup.transform.childCount; i++)
        {
            Transform child = ContentGroup.transform.GetChild(i);
            if (child.name == content)
                child.gameObject.SetActive(true);
            else
                child.gameObject.SetActive(false);
        }

        // Zero X and Y scale hides the now-active panel until the delayed Show grows it.
        transform.localScale = new Vector3(0, 0, 1);
        Invoke("Show",lazytime);
    }

    public void Show()
    {
        transform.DOScale(new Vector3(1, 1, 1), 0.2f);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
