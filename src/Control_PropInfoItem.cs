/*
 * A list view row showing one prop's details from an equipment slot, a secondary weapon slot or a
 * plain EProps. LoadData resolves the data to an EProps, gathers its attribute lines and passive
 * skill description and hands them to ShowInfo; SetSelected toggles the highlight image. A slot
 * with PropsID 0 hides ContentPanel and stops there. Unlike Control_PropInfo, ShowInfo here
 * neither reactivates children nor fades in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Control_PropInfoItem : Control_ListViewItem
{
    public Image ImageIcon;    
    public Text TextName;
    public Text TextIntroduction;
    public Text PassiveSkillIntroduction;
    public Text TextCost;
    public GameObject AttrObjTemplate;
    public Image SelectedImage;
    public GameObject ContentPanel;

    /// <summary>
    /// The base call updates IsSelected first, so the highlight follows the stored state.
    /// </summary>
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

    public override void LoadData(object data)
    {
        base.LoadData(data);

        EProps props = null;
        // Slots carry a PropsID: 0 is an empty slot and hides the content; any other id is looked
        // up in LBase and reactivates content hidden by an earlier empty slot.
        if (data is IMRoleOtherWeapon)
        {
            IMRoleOtherWeapon rd = (IMRoleOtherWeapon)data;
            if (rd.PropsID == 0)
            {
                ContentPanel.SetActive(false);
                return;
            }
            else
            {
                ContentPanel.SetActive(true);
                props = LBase.Get<EProps>(rd.PropsID);
            }
        }
        else if (data is IMRoleEquipment)
        {
            IMRoleEquipment rd = (IMRoleEquipment)data;
            if (rd.PropsID == 0)
            {
                ContentPanel.SetActive(false);
                return;
            }
            else
            {
                ContentPanel.SetActive(true);
                props = LBase.Get<EProps>(rd.PropsID);
            }
        }
        else
        {
            // Any other object must be an EProps, as the cast throws otherwise; this branch leaves
            // ContentPanel's active state unchanged.
            props = (EProps)data;
        }

        // Lines come from the first fight attribute record owned by this prop with type Props, or
        // are empty, which hides the attribute block.
        EPropsFightAttribute p = LBase.ListAll<EPropsFightAttribute>().FirstOrDefault(c => c.OwnerID == props.ID && c.Type == ModelType.Props);
        List<string> attrs = null;
        if (p != null)
        {
            attrs = p.ListAttrValue();
        }
        else
        {
            attrs = new List<string>();
        }

        string skillDesc = "";
        if (!string.IsNullOrEmpty(props.SkillIDs))
        {
            // SkillIDs is parsed as one id; an unknown skill leaves the text empty and hidden.
            EPassiveSkills ps = LBase.Get<EPassiveSkills>(Utility.ToInt(props.SkillIDs));
            if (ps != null)
            {
                skillDesc = LLanguageInfo.GetValue(ps.Description);
            }
        }

        ShowInfo(props.Icon, props.GetName(), attrs, LLanguageInfo.GetValue(props.Description), skillDesc, (int)props.Pow);
    }

    public void ShowInfo(string icon, string name, List<string> attrs, string introduction, string passiveSkill, int cost)
    {
        this.gameObject.SetActive(true);
        // Clearing first keeps lines from the previously loaded prop out of the row.
        ClearAttrItems();

        // Only the file name is used: "icons/sword.png" loads "PropsIcon/sword"; a null ImageIcon
        // skips the icon.
        if (ImageIcon != null)
            ImageIcon.sprite = Resources.Load<Sprite>("PropsIcon/" + Path.GetFileNameWithoutExtension(icon));

        TextName.text = name;
        if (string.IsNullOrWhiteSpace(introduction))
        {
            TextIntroduction.transform.gameObject.SetActive(false);
        }
        else
        {
            TextIntroduction.text = introduction;
            TextIntroduction.transform.gameObject.SetActive(true);
        }

        if (string.IsNullOrWhiteSpace(passiveSkill))
        {
            PassiveSkillIntroduction.transform.gameObject.SetActive(false);
        }
        else
        {
            PassiveSkillIntroduction.transform.gameObject.SetActive(true);
            PassiveSkillIntroduction.text = passiveSkill;
        }

        // attrs must not be null. Lines are clones of the template under its parent; the
        // template's grandparent is the block shown or hidden.
        if (attrs.Count == 0)
        {
            AttrObjTemplate.transform.parent.parent.gameObject.SetActive(false);
        }
        else
        {

            foreach (string s in attrs)
            {
                GameObject o = GameObject.Instantiate(AttrObjTemplate, AttrObjTemplate.transform.parent);
                o.SetActive(true);
                o.GetComponent<Text>().text = s;
            }
            AttrObjTemplate.transform.parent.parent.gameObject.SetActive(true);
        }
        // Cost 0 hides the text; otherwise it shows the localized "ui_22" label, a colon and the
        // number.
        if (cost == 0)
        {
            TextCost.transform.gameObject.SetActive(false);
        }
        else
        {
            TextCost.transform.gameObject.SetActive(true);
            TextCost.text = LLanguageInfo.GetValue("ui_22") + ":" + cost.ToString();
        }
    }

    /// <summary>
    /// Destroys every sibling of the template, keeping the template itself for cloning.
    /// </summary>
    private void ClearAttrItems()
    {
        for (int i = 0; i < AttrObjTemplate.transform.parent.childCount; i++)
        {
            Transform child = AttrObjTemplate.transform.parent.GetChild(i);
            if (child.gameObject != AttrObjTemplate)
            {
                Utility.Destroy(child.gameObject);
            }
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
