/*
 * Each frame shows the keyboard key bound to InputCode and sizes the box to it: 39 by 26 for
 * labels under three characters, otherwise 11 per character, so "Space" gets 55 by 26.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;

public class Control_KeyboardKey : ObjectBase
{
    public Text TextKeyName;
    public InputCode InputCode;

    private void Update()
    {
        TextKeyName.text = LGameSetting.GetInputKeyboardKey(InputCode);
        if (TextKeyName.text.Length < 3)
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(39, 26);
        }
        else
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(11 * TextKeyName.text.Length, 26);
        }
    }
}
