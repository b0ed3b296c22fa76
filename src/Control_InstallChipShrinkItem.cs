/*
 * A compact row showing a chip icon loaded from PropsIcon and a count. When isHaveChange is true,
 * it pulses to 1.5× scale over 0.2 s and back to 1 over another 0.2 s, and plays the UI_mchip_eff1
 * effect bound to the row.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;
using Assets.Scripts.Model.Logic;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

/// <summary>
/// Control_ListViewItem
/// </summary>
public class Control_InstallChipShrinkItem : Control_ListViewItem
{
    public Image Icon;
    public Text Num;

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="num"></param>
    public void Show(string icon, int num, bool isHaveChange)
    {
        Icon.sprite = Resources.Load<Sprite>("PropsIcon/" + icon);
        Num.text = num.ToString();
        //如果有变化显示变化动画
        if (isHaveChange)
        {
            var sequence = DOTween.Sequence();
            // SetUpdate(true) lets the pulse play while timeScale is 0.
            sequence.Append(transform.DOScale(1.5f, 0.2f).SetUpdate(true));
            sequence.Append(transform.DOScale(1f, 0.2f).SetUpdate(true));
            var et = Effect.PlayEffectByBindObj("UI_mchip_eff1", gameObject);
            et.transform.localEulerAngles = new Vector3(-90, 0, 0);
        }
    }
}
