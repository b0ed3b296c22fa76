/*
 * Fills a Text and/or TextMesh on the same object with the localized string for Tag. Each instance
 * sits in a static list from Awake until OnDestroy, so ReloadAll can refresh every live label at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Model.Logic;


public class Control_TextLanguage : MonoBehaviour
{
    public string Tag;

    static List<Control_TextLanguage> control_TextLanguagesCache = new List<Control_TextLanguage>();
    void Awake()
    {
        control_TextLanguagesCache.Add(this);
    }

    void Start()
    {
        ShowText();
    }

    void OnDestroy()
    {
        control_TextLanguagesCache.Remove(this);
    }

    void ShowText()
    {
        Text txt = GetComponent<Text>();
        if (txt != null)
        {
            txt.text = LLanguageInfo.GetValue(Tag);
        }

        UnityEngine.TextMesh mesh = GetComponent<TextMesh>();
        if (mesh != null)
        {
            mesh.text = LLanguageInfo.GetValue(Tag);
        }
    }

    public static void ReloadAll()
    {
        foreach (var item in control_TextLanguagesCache)
        {
            // Unity's bool check skips entries whose object has already been destroyed.
            if (item)
            {
                item.ShowText();
            }
        }
    }
}
