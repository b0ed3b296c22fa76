/*
 * Each frame shows the label bound to InputCode and styles it through LGameSetting. "MinMap" and
 * "OpenUI" are stripped for the text, color and size, but the sprite lookup uses the full label.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Model;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;

public class Control_HandleKey : ObjectBase
{
    public Text TextKeyName;
    public InputCode InputCode;
    void Update()
    {
        string value = LGameSetting.GetInputKeyLabel(InputCode);
        string value2 = value.Replace("MinMap", "").Replace("OpenUI", "");
        TextKeyName.text = value2;
        TextKeyName.color = LGameSetting.GetHandleMarkColor(value2);
        Image image = GetComponent<Image>();
        image.sprite = LGameSetting.GetHandleMarkSprite(value);
        image.GetComponent<RectTransform>().sizeDelta = LGameSetting.GetHandleMarkSize(value2);
    }
}
