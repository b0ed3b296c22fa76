/*
 * Shows one upgradeable entry, which may be a functional enhancement, a skill or a piece of
 * equipment, with its icon, name, level against the maximum and progress toward the next level.
 * LoadData works out three values from the record and the game tables: ProcessVal, the fraction
 * done; TotalUse, the next level's cost; and IsDone, whether the entry is at max level.
 * UpdateProcess draws those stored values, and UpdateProcessFlashing draws a value passed in and
 * flashes a light mark. Call LoadData before UpdateProcess.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class Control_UpgradeItem : Control_ListViewItem
{
    public Image Icon;

    public Text Name;

    public Text Level;

    public Image UpgradeBG;

    public Image UpgradeVal;

    public Text UpgradeValText;

    public Image SelectedImage;

    public Image ProcessFlashing;

    public Image LightMark;

    /// <summary>
    /// Fraction of the next level's cost already spent, so 30 used of 120 gives 0.25.
    /// </summary>
    public float ProcessVal;

    public bool IsDone;

    /// <summary>
    /// Cost of the next level, used as the denominator of ProcessVal.
    /// </summary>
    public int TotalUse;

    public override void LoadData(object data)
    {
        base.LoadData(data);

        // The bar background is shown again on each load; UpdateProcess hides it for finished
        // entries.
        UpgradeBG.gameObject.SetActive(true);
        if (data is IMRoleFunctional)
        {
            var functionalData = (IMRoleFunctional)data;
            var functionalentityData = LBase.Get<EFunctionalEnhancement>(functionalData.EntityID);
            Icon.sprite = Resources.Load<Sprite>("FunctionalIcon/" + functionalentityData.Icon);
            Name.text = LLanguageInfo.GetValue(functionalentityData.Name);

            Level.text = "LV" + functionalData.Level.ToString() + "/" + functionalentityData.MaxLevel;
            // The cost is looked up for the level after the current one, and a zero cost is
            // divided as 1 so the fraction stays finite.
            TotalUse = LUpgradeFunctional.GetFunctionalLevelUse(functionalData.Level + 1, functionalentityData);
            ProcessVal = (float)functionalData.CurrentUse / (TotalUse == 0 ? 1 : TotalUse);
            if (functionalData.Level >= functionalentityData.MaxLevel)
            {
                IsDone = true;
            }
            else
            {
                IsDone = false;
            }

            // Zero offsets make the icon fill its frame; the chip branch insets it instead.
            Icon.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            Icon.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        }
        else if (data is IMRoleSkillCast)
        {
            var statusData = (IMRoleSkillCast)data;
            var skillentityData = LBase.Get<ESkills>(statusData.SkillID);

            // Locked skills show the shared lock icon instead of their own.
            if (statusData.IsEnable)
            {
                Icon.sprite = Resources.Load<Sprite>("SkillIcon/" + skillentityData.Icon);
            }
            else
            {
                Icon.sprite = Resources.Load<Sprite>("SkillIcon/lock");
            }
            Name.text = LLanguageInfo.GetValue(skillentityData.Name);

            // Skills have a fixed maximum level of 5, used here and again for IsDone.
            Level.text = "LV" + statusData.Level.ToString() + "/5";

            var emphasibody= LBase.ListAll<ESkillEmphasis>().FirstOrDefault(c => c.SkillID == statusData.SkillID && c.Level == statusData.Level + 1);

            if (emphasibody== null)
            {
                // With no entry for the next level, the cost is made so large that progress reads
                // as near zero.
                TotalUse = 10000000;
            }
            else
            {
                TotalUse = emphasibody.UpgradeUse == 0 ? 1 : emphasibody.UpgradeUse;
            }

            ProcessVal = (float)statusData.CurrentUse / TotalUse;
            
            if (statusData.Level >= 5)
            {
                IsDone = true;
            }
            else
            {
                IsDone = false;
            }

            Icon.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            Icon.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        }
          else if (data is IMRoleEquipmentUpgrade)
        {
            var statusData = (IMRoleEquipmentUpgrade)data;

            // maxLevel stays -1 and totalUse stays 1 when no table rows match, or for equipment
            // types other than weapon and chip.
            int maxLevel = -1;
            int totalUse = 1;

            if (statusData.Type == EquipmentType.Weapon)
            {

                // A weapon's maximum is the highest Level among its upgrade rows that share its
                // PropsSignal.
                IEnumerable<EWeaponUpgrade> emaxbody= LBase.ListAll<EWeaponUpgrade>().Where(c => c.PropsSignal == statusData.PropsSignal);
                if (emaxbody.Count() > 0)
                {
                    maxLevel =  emaxbody.Max(c => c.Level);
                }


                var eweaponbody = LBase.ListAll<EWeaponUpgrade>().FirstOrDefault(c => c.PropsSignal == statusData.PropsSignal && c.Level == statusData.Level + 1);
                if (eweaponbody != null)
                {
                    totalUse = eweaponbody.UpgradeUse;
                }
               
                var entityData = LBase.ListAll<EProps>().FirstOrDefault(c => c.SignName == statusData.PropsSignal);
                Icon.sprite =  Resources.Load<Sprite>("PropsIcon/" + entityData.Icon);
                // The weapon name carries its level in brackets, so level 3 appends (lv3).
                Name.text = LLanguageInfo.GetValue(entityData.Name)+"("+"lv"+ statusData.Level +")";

                Icon.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                Icon.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            }
            else if (statusData.Type == EquipmentType.MChip)
            {
                var entityData = LBase.Get<EProps>(statusData.PropsID);
                Icon.sprite = Resources.Load<Sprite>("PropsIcon/" + entityData.Icon);

                // Chips store each level as its own props row sharing a SignName. The highest such
                // Level is the cap, and the row one level up supplies the cost.
                IEnumerable<EProps> emaxbody = LBase.ListAll<EProps>().Where(c => c.SignName == entityData.SignName);
                if (emaxbody.Count() > 0)
                {
                    maxLevel = emaxbody.Max(c => c.Level);
                }

                var epropsbody = LBase.ListAll<EProps>().FirstOrDefault(c => c.SignName == entityData.SignName && c.Level == statusData.Level + 1);
                if (epropsbody != null)
                {
                    totalUse = epropsbody.UpgradeUse;
                }

                Name.text = entityData.GetName();


                // Chip icons are inset by 11.5 by 8.5 units on each side instead of filling the
                // frame.
                Icon.GetComponent<RectTransform>().offsetMin = new Vector2(11.5f, 8.5f);
                Icon.GetComponent<RectTransform>().offsetMax = new Vector2(-11.5f, -8.5f);
            }


            Level.text = "LV" + (statusData.Level).ToString() + "/" + maxLevel;
            TotalUse = totalUse;
            ProcessVal = (float)statusData.CurrentUse / TotalUse;

            // With maxLevel left at -1, any level counts as done.
            if (statusData.Level >= maxLevel)
            {
                IsDone = true;
            }
            else
            {
                IsDone = false;
            }
        }
    }

    public void UpdateProcess()
    {
        UpgradeVal.fillAmount = ProcessVal;
        // The used count is recomputed from the fraction, so 0.25 of 120 shows 30/120.
        UpgradeValText.text = (ProcessVal * TotalUse) + "/" + TotalUse;
        if (IsDone)
        {
            UpgradeBG.gameObject.SetActive(false);
        }
        else
        {
            UpgradeBG.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Draws a value passed in rather than the stored fields, so a caller can step the bar through
    /// intermediate values while ProcessVal stays unchanged.
    /// </summary>
    public void UpdateProcessFlashing(float val, bool isdone, int totalUse)
    {
        UpgradeVal.fillAmount = val;
        UpgradeValText.text = (val * totalUse) + "/" + totalUse;
        if (isdone)
        {
            UpgradeBG.gameObject.SetActive(false);
        }
        else
        {
            UpgradeBG.gameObject.SetActive(true);
        }

        // The light mark tracks the end of the bar: x is 113 when empty and 471 when full, and 0.5
        // gives 292.
        LightMark.GetComponent<RectTransform>().anchoredPosition = new Vector3(358 * val + 113, -30, 0);

        // The mark fades in over 0.03 seconds and out over 0.1, so each call gives one short
        // flash.
        Sequence sq = DOTween.Sequence();
        sq.Append(LightMark.DOFade(1, 0.03f)).SetUpdate(true);
        sq.Append(LightMark.DOFade(0, 0.1f)).SetUpdate(true);
    }

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);

        if (IsSelected)
        {
            this.SelectedImage.gameObject.SetActive(true);
            this.SelectedImage.transform.localScale = Vector3.zero;
            // The highlight restarts at zero scale and reaches full size over 0.05 seconds,
            // independent of time scale.
            this.SelectedImage.transform.DOScale(1, 0.05f).SetUpdate(true).SetEase(Ease.InQuad);
        }
        else
        {
            this.SelectedImage.gameObject.SetActive(false);
        }
    }
}
