/*
 * Lists the current player's inherent skills in a focused list and shows a chosen skill's
 * description in a panel. Init numbers the skills before binding them, and Free takes away focus
 * and clears the list.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Lemon;
using Assets.Scripts.Model.DAL;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Assets.Scripts.Model.InstanceModel;

public class Page_Skill : ContentPage {
    public Control_ListView SkillList;
    public Text SkillInfo;

    protected override void Init() {
        base.Init();

        var list = LPlayerStatus.GetCurrentPlayerStatus().SkillCastList.Where(c => c.IsInherentSkills).ToList();
        // Tag gets a 1-based position; the third inherent skill gets 3.
        for (int i = 0; i < list.Count; i++) {
            list[i].Tag = i + 1;
        }

        SkillList.BindData("SkillItem", list);

        // The enter-down sound is turned off for this list's navigator.
        SkillList.GetComponent<Control_PressToMove>().PlayEnterDownSound = false;
        SkillList.GetComponent<Control_PressToMove>().SetFocus(true);
    }

    protected override void Free() {
        base.Free();
        SkillList.GetComponent<Control_PressToMove>().SetFocus(false);
        SkillList.Clear();
    }

    private void Update() {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down)) {
            AppUI.GetWindow<PagesWindow>("").ClosePage();
        }
    }

    public void ShowSkillInfo(string description) {
        SkillInfo.text = description;
        // The panel behind the text is made fully transparent and then faded to opaque over 0.06
        // s; SetUpdate(true) runs the tween on unscaled time, so it still plays while
        // Time.timeScale is zero.
        SkillInfo.transform.parent.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        SkillInfo.transform.parent.GetComponent<Image>().DOFade(1, 0.06f).SetUpdate(true);
    }
}
