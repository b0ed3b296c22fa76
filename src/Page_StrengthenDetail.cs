/*
 * Lets the player spend gold in steps to raise levels in one of four categories: functional
 * enhancements, inherent skills, weapons or chips. The category is a string page parameter. Init
 * reads it and LoadData binds that category's status list to UpgradeList. UpdateUI then shows
 * current gold and the category's completion percentage. Update polls input each frame: Cancel
 * closes the page, an Enter press runs one Upgrade on the selected row, and holding Enter repeats
 * it at a rate set by ContinuedPressCheck. Each Upgrade spends gold into CurrentUse and raises the
 * level once the cost is met. OnCurrentUsed then animates the gem icon onto the row's bar, and
 * OnSelectedChange rebuilds the side panel with the current and next level text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class Page_StrengthenDetail : ContentPage
{
    /// <summary>
    /// Rows are bound through this list; PressToMove supplies the selected row and reports
    /// selection changes.
    /// </summary>
    public ListViewControl UpgradeList;
    public Control_PressToMove PressToMove;
    public GameObject ItemInfoPanel;
    public Text InfoName;
    public Text InfoCurrentText;
    public Text InfoNextText;
    /// <summary>
    /// Hidden templates cloned by BindAttrs, once per attribute line; their parent objects hold the
    /// clones and are hidden when there is nothing to show.
    /// </summary>
    public GameObject CurrentItemTemplate;
    public GameObject NextItemTemplate;


    public Text Title;

    //进度
    public Text BFB;
    //钻石
    public Text DiamonText;
    public Image DiamonIcon;

    /// <summary>
    /// Repeat delay used by ContinuedPressCheck: each repeat rewinds the hold timer to this value,
    /// and the value grows from 0.2 toward a 0.3 cap, so held repeats speed up.
    /// </summary>
    private float pressEnterCheckTime = 0.2f;

    /// <summary>
    /// Divisor for the gold spent per held repeat: cost / 50, so filling a level takes about 50
    /// ticks when gold allows.
    /// </summary>
    private int CumulativeNumberStep = 50;

    //玩家长按upEnter的时间：
    private float lastPressEnterTime;

    /// <summary>
    /// True only for the tick produced by the initial Enter press, which forces a step of 1 gold;
    /// held repeats clear it and use the larger step.
    /// </summary>
    private bool IsEnterKeyDown;

    /// <summary>
    /// Category key from the page parameter; it must be exactly "general", "skills", "equipmen" or
    /// "mchip", otherwise no rows are bound.
    /// </summary>
    private string type = "";

    /// <summary>
    /// Kept so Cancel can return the level-up glow to the effect pool before the page closes.
    /// </summary>
    private GameObject upgradeEffObj;
    /// <summary>
    /// Set on the first Enter press and cleared only in Free, so hold detection starts only after a
    /// fresh press on this page.
    /// </summary>
    private bool isEnterPressed = false;

    protected override void Init()
    {
        base.Init();
        

        // Selection changes go to OnMenuItemChanged, which fills the info panel.
        PressToMove.PlayEnterDownSound = false;
        PressToMove.OnSelectedChanged = OnMenuItemChanged;

        // The category must be read before LoadData, which branches on it.
        type = GetPar<string>(0);
        LoadData();

        LGame.Run();
        
        gameObject.SetActive(true);
    }

    protected override void Free()
    {
        // Clearing isEnterPressed keeps a reopened page from repeating upgrades until Enter is
        // pressed again.
        base.Free();
        UpgradeList.Clear();
        isEnterPressed = false;
    }

    private void Update()
    {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down))
        {
            // The glow is pooled, so it is handed back before the page closes rather than left on
            // the destroyed row.
            if (upgradeEffObj != null)
            {
                EffectPoolManager.DestroyEffect(upgradeEffObj.transform);
            }
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }


        if (InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Down, false))
        {
            // The first press zeroes the hold timer and spends one step right away. Later frames
            // go through ContinuedPressCheck, which fires only after Enter has been held past 0.32
            // s.
            isEnterPressed = true;
            IsEnterKeyDown = true;
            lastPressEnterTime = 0;
            OnMenuItemClicked(PressToMove.GetSelectedItem());
        }
        if (isEnterPressed && ContinuedPressCheck(InputCode.UIEnter, ref lastPressEnterTime))
        {
            // Repeat ticks clear IsEnterKeyDown, so Upgrade uses cost / CumulativeNumberStep
            // instead of 1.
            IsEnterKeyDown = false;
            OnMenuItemClicked(PressToMove.GetSelectedItem());
        }
    }

    void OpenThreeJump()
    {
        // Only the general list contains functional rows, so other categories skip the scan.
        if (type != "general")
        {
            return;
        }

        for (int i = 0; i < UpgradeList.Content.transform.childCount; i++)
        {
            Transform go = UpgradeList.Content.transform.GetChild(i);
            // The cast assumes every bound row holds an IMRoleFunctional, which holds only for the
            // general list.
            if (((IMRoleFunctional)go.GetComponent<Control_UpgradeItem>().Data).EntityID==7)//二段跳  
            {
                // Re-shows the row that LoadData hid while double jump was unavailable; it is
                // called after the EntityID 6 entry levels up.
                go.gameObject.SetActive(true);
            }
        }
    }

    private void LoadData()
    {
        var roleStatus = LPlayerStatus.GetCurrentPlayerStatus();

        // Existing rows are cleared before rebinding, so calling this again rebuilds the list
        // instead of appending.
        UpgradeList.Clear();

        if (type == "general") //基本属性增加 
        {
            Title.text = LLanguageInfo.GetValue("ui_89");

            
            // Works on a copy, so filtering out Recharge does not touch the player's own
            // FunctionalList.
            var mdata = new List<IMRoleFunctional>(roleStatus.FunctionaList);
            mdata = mdata.Where(c => c.EntityID!=(int)FunctionalEnhancementType.Recharge).ToList();//隐藏充能
            
            UpgradeList.BindData("UpgradeItem", mdata, (g, d) =>
            {
                g.GetComponent<Control_UpgradeItem>().LoadData(d);
                g.GetComponent<Control_UpgradeItem>().UpdateProcess();
                // Rows stay bound but inactive: double jump is hidden until the player can double
                // jump, which keeps its data for OpenThreeJump to re-show.
                if ((d.EntityID == (int)FunctionalEnhancementType.DoubleJump && !roleStatus.CanTwiceJump) || d.EntityID == (int)FunctionalEnhancementType.Recharge)
                {
                    g.SetActive(false);
                }
                else
                {
                    g.SetActive(true);
                }
            });

        }
        else if (type == "skills") //技能升级 
        {
            Title.text = LLanguageInfo.GetValue("ui_12");// "技能升级";
            // 天赋技能
            var inherentSkillsList = roleStatus.SkillCastList.Where(c => c.IsInherentSkills).ToList();
            // 升级技能
            List<IMRoleSkillCast> mdata = inherentSkillsList.OrderBy(c => c.InherentSkillsOrder).ToList();
          
            UpgradeList.BindData("UpgradeItem", mdata, (g, d) =>
            {
                g.GetComponent<Control_UpgradeItem>().LoadData(d);
                g.GetComponent<Control_UpgradeItem>().UpdateProcess();
            });
        }
        else if (type == "equipmen") //装备
        {
            Title.text = LLanguageInfo.GetValue("ui_11");// "装备升级";
            //装备升级
            var mdata = roleStatus.EquipmentUpgradeList.Where(c => c.Type == EquipmentType.Weapon).ToList();

            // Weapons are ordered by SubType; chips below keep the order of EquipmentUpgradeList.
            UpgradeList.BindData("UpgradeItem", mdata.OrderBy(c=>c.SubType).ToList(), (g, d) =>
            {
                g.GetComponent<Control_UpgradeItem>().LoadData(d);
                g.GetComponent<Control_UpgradeItem>().UpdateProcess();
            });

        }
        else if (type == "mchip") //芯片
        {
            Title.text = LLanguageInfo.GetValue("ui_10");
            //芯片
            var mdata = roleStatus.EquipmentUpgradeList.Where(c => c.Type == EquipmentType.MChip).ToList();
            UpgradeList.BindData("UpgradeItem", mdata, (g, d) =>
            {
                g.GetComponent<Control_UpgradeItem>().LoadData(d);
                g.GetComponent<Control_UpgradeItem>().UpdateProcess();
            });
        }

        // Resets the selection and gives the list input focus after every rebuild.
        PressToMove.ClearCurrentSelectedItem();
        PressToMove.SetFocus(true);

        UpdateUI();
    }

    private void UpdateUI()
    {
        var status = LPlayerStatus.GetCurrentPlayerStatus();

        DiamonText.text = status.Gold.ToString();

        if (type == "general")
        {
            // Progress is a 0–1 fraction shown as a two-decimal percentage, e.g. 0.4567 →
            // "45.67%".
            BFB.text = (LPlayerStatus.GetFunctionalUpgradeProcess()*100).ToString("0.00")+"%";
        }

        else if (type == "skills")
        {
            BFB.text = (LPlayerStatus.GetSkillUpgradeProcess() * 100).ToString("0.00") + "%";
        }

        else if (type == "equipmen")
        {
            BFB.text = (LPlayerStatus.GetEquipmentUpgradeProcess() * 100).ToString("0.00") + "%";
        }

        else if (type == "mchip")
        {
            BFB.text = (LPlayerStatus.GetMChipUpgradeProcess() * 100).ToString("0.00") + "%";
        }
    }

    private void OnMenuItemChanged(GameObject sender, GameObject to)
    {
        // The new row's data decides which tables are read for the panel text.
        OnSelectedChange(to.GetComponent<Control_UpgradeItem>());
    }
    private void OnSelectedChange(Control_UpgradeItem upgradeItem)
    {
        var data = upgradeItem.Data;
        var currentText = "";
        var nextText = "";

        List<string> currentAttrs = null;
        List<string> nextAttrs = null;

        // Each branch fills the description for the current level and for level + 1. Text stays
        // empty when no table row exists, for example at max level, and ShowInfo then blanks that
        // line.
        if (data is IMRoleFunctional)
        {
            var functionStatus = (IMRoleFunctional)data;
            var functionData = LBase.Get<EFunctionalEnhancement>(functionStatus.EntityID);
            currentText = LUpgradeFunctional.GetFunctionalLevelDescription(functionStatus.Level,functionData);
            nextText = LUpgradeFunctional.GetFunctionalLevelDescription(functionStatus.Level+1, functionData);
        }
        else if (data is IMRoleSkillCast)
        {
            var statusData = (IMRoleSkillCast)data;
            var skillData = LBase.Get<ESkills>(statusData.SkillID);
            // Level 0 has no emphasis record, so the base skill description is shown instead.
            if (statusData.Level == 0)
            {
                currentText = LLanguageInfo.GetValue(skillData.Description);
            }
            else
            {
                var entityData = LBase.ListAll<ESkillEmphasis>().FirstOrDefault(c => c.SkillID == statusData.SkillID && c.Level == statusData.Level);
                if (entityData != null)
                {
                    currentText = LLanguageInfo.GetValue(entityData.Description);
                }
            }
            var nextEntityData = LBase.ListAll<ESkillEmphasis>().FirstOrDefault(c => c.SkillID == statusData.SkillID && c.Level == statusData.Level+1);
            if (nextEntityData != null)
            {
                nextText = LLanguageInfo.GetValue(nextEntityData.Description);
            }
        }
        else if (data is IMRoleEquipmentUpgrade)
        {
            var statusData = (IMRoleEquipmentUpgrade)data;
            // Weapon levels are keyed by PropsSignal, while chips are keyed by the SignName of
            // their base props.
            if (statusData.Type == EquipmentType.Weapon)
            {
                var entityData = LBase.ListAll<EWeaponUpgrade>().FirstOrDefault(c => c.PropsSignal == statusData.PropsSignal && c.Level == statusData.Level);
                if (entityData != null)
                {
                    currentText = LLanguageInfo.GetValue(entityData.Description);
                }
                
                var nextEntityData = LBase.ListAll<EWeaponUpgrade>().FirstOrDefault(c => c.PropsSignal == statusData.PropsSignal && c.Level == statusData.Level+1);
                if (nextEntityData != null)
                {
                    nextText = LLanguageInfo.GetValue(nextEntityData.Description);
                }
            }
            else
            {

                var entityData = LBase.Get<EProps>(statusData.PropsID);
                // At level 0 the chip's own props record is shown; higher levels look up the
                // record with the same SignName at that level.
                if (statusData.Level == 0)
                {
                    currentText = LLanguageInfo.GetValue(LBase.Get<EProps>(statusData.PropsID).Description);
                    currentAttrs = GetPropsAttrs(entityData.ID);
                }
                else
                {
                    var currentEntityData = LBase.ListAll<EProps>().FirstOrDefault(c => c.SignName == entityData.SignName && c.Level == statusData.Level+0);
                    if (currentEntityData != null)
                    {
                        currentText = LLanguageInfo.GetValue(currentEntityData.Description);
                        currentAttrs = GetPropsAttrs(currentEntityData.ID);
                    }
                }
                var nextEntityData = LBase.ListAll<EProps>().FirstOrDefault(c => c.SignName == entityData.SignName && c.Level == statusData.Level+1);
                if (nextEntityData != null)
                {
                    nextText = LLanguageInfo.GetValue(nextEntityData.Description);
                    nextAttrs = GetPropsAttrs(nextEntityData.ID);
                }
            }
        }
        // The row's first child Text is used as the display name.
        ShowInfo(upgradeItem.GetComponentInChildren<Text>().text,currentText,currentAttrs,nextText,nextAttrs);
    }

    private List<string> GetPropsAttrs(int propsid)
    {

        // Attributes are the first fight-attribute record owned by this props ID with type Props.
        var fatAttr = LBase.ListAll<EPropsFightAttribute>().FirstOrDefault(c => c.OwnerID == propsid && c.Type == ModelType.Props);

        List<string> attrs = null;
        if (fatAttr != null)
        {
            attrs = fatAttr.ListAttrValue();
        }
        else
        {
            // An empty list rather than null, so BindAttrs hides the group either way.
            attrs = new List<string>();
        }

        return attrs;
    }

    private void ShowInfo(string name, string currentText, List<string> currentAttrs, string nextText, List<string> nextAttrs)
    {
        InfoName.text = name;
        // Each line gets a localized label prefix only when it has text; otherwise it is blanked
        // so old text does not linger.
        if (!string.IsNullOrEmpty(currentText))
        {
            InfoCurrentText.text = LLanguageInfo.GetValue("ui_1427") + ":" + currentText;
        }
        else
        {
            InfoCurrentText.text = "";
        }
        if (!string.IsNullOrEmpty(nextText))
        {
            InfoNextText.text = LLanguageInfo.GetValue("ui_1428") + ":" + nextText;
        }
        else
        {
            InfoNextText.text = "";
        }

        BindAttrs(currentAttrs, CurrentItemTemplate);
        BindAttrs(nextAttrs, NextItemTemplate);

        // The panel pops in from scale 0 to 1 over 0.15 s. SetUpdate(true) makes the tween ignore
        // Time.timeScale.
        ItemInfoPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        ItemInfoPanel.GetComponent<RectTransform>().DOScale(1,0.15f).SetUpdate(true);
    }

    private void BindAttrs(List<string> attrs, GameObject template)
    {

        // Every sibling except the template is destroyed first, so the earlier selection's lines
        // do not pile up.
        for (int i = 0; i < template.transform.parent.childCount; i++)
        {
            var child = template.transform.parent.GetChild(i);
            if (child.gameObject != template)
            {
                Assets.Scripts.Utility.Destroy(child.gameObject);
            }
        }
        if (attrs == null || attrs.Count == 0)
        {
            template.transform.parent.gameObject.SetActive(false);
            return;
        }

        foreach (var item in attrs)
        {
            // Clones go under the template's parent and are activated, while the template itself
            // is left as it is.
            var itemView = GameObject.Instantiate(template, template.transform.parent);
            itemView.SetActive(true);
            itemView.GetComponent<Text>().text = item;
        }

        template.transform.parent.gameObject.SetActive(true);
    }
  
    void OnMenuItemClicked(Transform sender)
    {
        // Nothing happens when no row is selected.
        if (sender == null)
        {
            return;
        }

        var item = sender.GetComponent<Control_UpgradeItem>();

       
        Upgrade(item);
    }
    private void Upgrade(Control_UpgradeItem upgradeItem)
    {
        // Every branch follows the same pattern: check the max level, work out the step, clamp it
        // to gold, spend it into CurrentUse, then on reaching the cost reset CurrentUse and apply
        // the level.
        var data = upgradeItem.Data;
        var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();

        bool isDone = false;

        if (data is IMRoleFunctional)
        {
            var functionStatus = (IMRoleFunctional)data;
            var functionData = LBase.Get<EFunctionalEnhancement>(functionStatus.EntityID);

            //判断处于最大等级
            if (functionStatus.Level >= functionData.MaxLevel)
            {
                OnContinuedPressInterrupted();
                AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_100"), true);
                return;
            }

            // Cost of reaching the next level; it is also the threshold CurrentUse must reach.
            var totalUse = LUpgradeFunctional.GetFunctionalLevelUse(functionStatus.Level + 1,functionData);

            // Integer division, e.g. cost 1000 → step 20, while cost 30 → 0, which the next check
            // raises to 1.
            var upstep = totalUse/CumulativeNumberStep;

            if (upstep < 1 || IsEnterKeyDown)
            {
                upstep = 1;
            }

            // A short balance is spent in full, e.g. gold 7 with a step of 20 spends 7. Only zero
            // gold reaches the rejection below.
            if (playerStatus.Gold < upstep && playerStatus.Gold>0)
            {
                upstep = (int) playerStatus.Gold;
            }

            if (playerStatus.Gold < upstep)
            {
                OnContinuedPressInterrupted();
                AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_102"), true);
                //提示钻石不足
                return;
            }
            // This check comes after the gold checks but before any deduction, so a blocked
            // double-jump upgrade spends nothing.
            if (functionStatus.EntityID == (int) FunctionalEnhancementType.DoubleJump&&!playerStatus.CanTwiceJump)
            {
                AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_1180"), true);
                return;
            }

            LPlayerStatus.ChangeGold(-upstep);
            //扣除消耗
            functionStatus.CurrentUse += upstep;

            // Overflow past the cost is dropped because CurrentUse is reset to 0, not carried into
            // the next level.
            if (functionStatus.CurrentUse >= totalUse)
            {
                functionStatus.Level++;
                functionStatus.CurrentUse = 0;
                isDone = true;

                LUpgradeFunctional.Upgrade(functionData,functionStatus.Level);
                upgradeItem.LoadData(functionStatus);
            }
            else
            {
                upgradeItem.LoadData(functionStatus);
            }

            // ProcessVal, IsDone and TotalUse are read after LoadData, so the animation shows the
            // updated state.
            OnCurrentUsed(upgradeItem.gameObject, upgradeItem, upgradeItem.ProcessVal, isDone, upgradeItem.IsDone, upgradeItem.TotalUse);
            
            //成就技能
            if (LPlayerStatus.GetFunctionalUpgradeProcess() == 1)
            {
                LAchievement.DoAchievement(AchievementType.Strengthen, "base", 0);
            }
        }
        else if (data is IMRoleSkillCast)
        {
            var statusData = (IMRoleSkillCast)data;
            var entity = LBase.Get<ESkills>(statusData.SkillID);

            //判断处于最大等级
            if (statusData.Level >= 5)
            {
                OnContinuedPressInterrupted();
                AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_100"), true);
                return;
            }
           
            //强化等级
            var entityData = LBase.ListAll<ESkillEmphasis>().FirstOrDefault(c => c.SkillID == statusData.SkillID && c.Level == statusData.Level + 1);
            // A missing emphasis row for the next level is reported with its own hint.
            if (entityData == null)
            {
                OnContinuedPressInterrupted();
                AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_101"), true);
                return;
            }
            var upstep = entityData.UpgradeUse/CumulativeNumberStep;

            if (upstep < 1 || IsEnterKeyDown)
            {
                upstep = 1;
            }

            if (playerStatus.Gold < upstep && playerStatus.Gold > 0)
            {
                upstep = (int)playerStatus.Gold;
            }

            if (playerStatus.Gold < upstep)
            {
                OnContinuedPressInterrupted();
                AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_102"), true);
                //提示钻石不足
                return;
            }

            LPlayerStatus.ChangeGold(-upstep);
            //扣除消耗
            statusData.CurrentUse += upstep;

            // On completion the skill switches to the new emphasis record and is enabled. Level is
            // not assigned here directly.
            if (statusData.CurrentUse >= entityData.UpgradeUse)
            {
                statusData.EmphasisID = entityData.ID;
                statusData.IsEnable = true;
                statusData.CurrentUse = 0;
                upgradeItem.LoadData(statusData);
                isDone = true;
            }
            else
            {
                upgradeItem.LoadData(statusData);
            }

            OnCurrentUsed(upgradeItem.gameObject, upgradeItem, upgradeItem.ProcessVal, isDone, upgradeItem.IsDone, upgradeItem.TotalUse);
            //成就技能
            if (LPlayerStatus.GetSkillUpgradeProcess() == 1)
            {
                LAchievement.DoAchievement(AchievementType.Strengthen, "skill", 0);
            }
        }
        else if (data is IMRoleEquipmentUpgrade)
        {
            var statusData = (IMRoleEquipmentUpgrade)data;
            if (statusData.Type == EquipmentType.Weapon)
            {
                // The weapon's max level is the highest Level among upgrade rows sharing its
                // PropsSignal.
                var maxLevel = LBase.ListAll<EWeaponUpgrade>().Where(c => c.PropsSignal == statusData.PropsSignal).Max(c => c.Level);
                //判断处于最大等级
                if (statusData.Level >= maxLevel)
                {
                    OnContinuedPressInterrupted();
                    AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_100"), true);
                    return;
                }

                //强化等级
                var entityData = LBase.ListAll<EWeaponUpgrade>().FirstOrDefault(c => c.PropsSignal == statusData.PropsSignal && c.Level == statusData.Level + 1);
                if (entityData == null)
                {
                    OnContinuedPressInterrupted();
                    AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_101"), true);
                    return;
                }
                var upstep = entityData.UpgradeUse/CumulativeNumberStep;

                if (upstep < 1 || IsEnterKeyDown)
                {
                    upstep = 1;
                }

                if (playerStatus.Gold < upstep && playerStatus.Gold > 0)
                {
                    upstep = (int)playerStatus.Gold;
                }

                if (playerStatus.Gold < upstep)
                {
                    OnContinuedPressInterrupted();
                    AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_102"), true);
                    //提示钻石不足
                    return;
                }

                LPlayerStatus.ChangeGold(-upstep);
                //扣除消耗
                statusData.CurrentUse += upstep;
                
                if (statusData.CurrentUse >= entityData.UpgradeUse)
                {
                    statusData.CurrentUse = 0;
                    // The weapon takes Level and AttackAddition from the reached row, and then the
                    // fight attributes are recomputed so the bonus applies.
                    statusData.AttackAddition = entityData.AttackAddition;
                    statusData.Level = entityData.Level;
                    isDone = true;
                    
                    //重算属性
                    playerStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(playerStatus, LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>(), 0);

                    upgradeItem.LoadData(statusData);
                }
                else
                {
                    upgradeItem.LoadData(statusData);
                }

                OnCurrentUsed(upgradeItem.gameObject, upgradeItem, upgradeItem.ProcessVal, isDone, upgradeItem.IsDone, upgradeItem.TotalUse);
                //成就技能
                if (LPlayerStatus.GetEquipmentUpgradeProcess() == 1)
                {
                    LAchievement.DoAchievement(AchievementType.Strengthen, "equipment", 0);
                }
            }
            else
            {
                //芯片

                var entityData = LBase.Get<EProps>(statusData.PropsID);
                // The chip's max level is the highest Level among props sharing its base record's
                // SignName.
                var maxLevel = LBase.ListAll<EProps>().Where(c => c.SignName == entityData.SignName).Max(c => c.Level);
                //判断处于最大等级
                if (statusData.Level >= maxLevel)
                {
                    OnContinuedPressInterrupted();
                    AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_100"), true);
                    return;
                }

                //强化等级
                var nextEntityData = LBase.ListAll<EProps>().FirstOrDefault(c => c.SignName == entityData.SignName && c.Level == statusData.Level + 1);
                if (nextEntityData == null)
                {
                    OnContinuedPressInterrupted();
                    AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_101"), true);
                    return;
                }
                var upstep = nextEntityData.UpgradeUse/CumulativeNumberStep;

                if (upstep < 1 || IsEnterKeyDown)
                {
                    upstep = 1;
                }

                if (playerStatus.Gold < upstep && playerStatus.Gold > 0)
                {
                    upstep = (int)playerStatus.Gold;
                }

                if (playerStatus.Gold < upstep)
                {
                    OnContinuedPressInterrupted();
                    AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_102"), true);
                    //提示钻石不足
                    return;
                }

                LPlayerStatus.ChangeGold(-upstep);
                //扣除消耗
                statusData.CurrentUse += upstep;
                
                if (statusData.CurrentUse >= nextEntityData.UpgradeUse)
                {
                    statusData.CurrentUse = 0;
                    statusData.Level = nextEntityData.Level;
                    isDone = true;

                    // Applies the next-level props to the chip status after Level is set.
                    LPlayerPropsStatus.UpgradeEquipment(statusData, nextEntityData);
                    upgradeItem.LoadData(statusData);
                }
                else
                {
                    upgradeItem.LoadData(statusData);
                }

                OnCurrentUsed(upgradeItem.gameObject, upgradeItem, upgradeItem.ProcessVal, isDone, upgradeItem.IsDone, upgradeItem.TotalUse);
                //成就技能
                if (LPlayerStatus.GetMChipUpgradeProcess() == 1)
                {
                    LAchievement.DoAchievement(AchievementType.Strengthen, "mchip", 0);
                }
            }
        }

        // Gold and percentage are refreshed after every attempt that spent gold.
        UpdateUI();

        //一级或者装备进化后，会更换内容
        if (isDone)
        {
            OnSelectedChange(upgradeItem);
            OnContinuedPressInterrupted();
        }
    }

    private void OnContinuedPressInterrupted()
    {
        // A hold timer of -100000 cannot climb past 0.32 s while the key stays held. Repeats stop
        // until release resets it to 0, and the delay returns to 0.2.
        lastPressEnterTime = -100000f;
        pressEnterCheckTime = 0.2f;
    }

    /// <summary>
    /// 显示损耗钻石动画，并更新进度
    /// </summary>
    /// <param name="upgraded">是否升级过</param>
    private void OnCurrentUsed(GameObject sender, Control_UpgradeItem upgradeItem, float bfb, bool upgraded, bool isdone, int totalUse)
    {
        // The fly target moves linearly with the progress fraction: the x offset is -131.25 at bfb
        // 0, 47.75 at 0.5 and 226.75 at 1; y is 25 below the row.
        var targetPos = new Vector3(sender.transform.position.x - 249.25f + 118 + 358 * bfb
            , sender.transform.position.y - 25, sender.transform.position.z);

        Sound.PlayUISoundClip("UI_upgrade_crystal");
        // The bar update and the level-up effects wait for the 0.5 s flight to finish.
        Assets.Scripts.Utility.GameObjectFlyTo(DiamonIcon.gameObject, targetPos, delegate
        {
            upgradeItem.UpdateProcessFlashing(bfb, isdone, totalUse);
            if (upgraded)
            {
                Sound.PlayUISoundClip("UI_upgrade_lvup");
                // The effect is kept so Cancel can release it; it is pushed to z = -10.
                upgradeEffObj = Effect.PlayEffectByBindObj("UI_bar_glow1", upgradeItem.gameObject, true);
                upgradeEffObj.transform.position= new Vector3(upgradeEffObj.transform.position.x, upgradeEffObj.transform.position.y, -10); 
                // Reaching a level on the EntityID 6 entry triggers OpenThreeJump.
                if (upgradeItem.Data is IMRoleFunctional && ((IMRoleFunctional) upgradeItem.Data).EntityID == 6)
                {
                    OpenThreeJump();
                }
            }
        }, 0.5f);
    }

    /// <summary>
    /// 长按按键判断
    /// </summary>
    /// <param name="code">按键</param>
    /// <param name="time">持续按下的时间</param>
    /// <returns>ture/false</returns>
    private bool ContinuedPressCheck(InputCode code, ref float time)
    {
        bool result = false;
        // Trace at 60 fps (delta ≈ 0.0167): the first repeat fires after about 20 frames. The
        // timer then rewinds to about 0.217, so the next repeat comes about 7 frames later. After
        // about 6 repeats the delay reaches its 0.3 cap, and from then on a repeat fires every 2
        // frames.
        if (InputManager.HaveInput(code, KeyPressType.Press, false))
        {
            time += Time.unscaledDeltaTime;
            if (time > 0.32f)
            {
                result = true;
                pressEnterCheckTime += Time.unscaledDeltaTime;
                if (pressEnterCheckTime > 0.3f)
                {
                    pressEnterCheckTime = 0.3f;
                }
                time = pressEnterCheckTime;
            }
        }
        else
        {
            // Releasing the key resets both the timer and the delay, so the next hold starts slow
            // again.
            time = 0f;
            pressEnterCheckTime = 0.2f;
        }

        return result;
    }

    private void UpgradeFunctional1()//一段跳
    {

    }

    private void OnDisable()
    {
        
    }
}
