/*
 * Fills a detail panel for one prop: icon, name, description, passive skill text, attribute lines
 * and cost. ShowProps looks the prop up by id, gathers its attribute strings and skill
 * description, and passes them to ShowInfo, which can also be called directly with ready values.
 * An unknown id shows the panel with its children hidden; Hide turns the whole panel off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Control_PropInfo : ObjectBase
{
    public Image ImageIcon;
    public Text TextName;
    public Text TextIntroduction;
    public Text PassiveSkillIntroduction;
    public Text TextCost;
    public GameObject AttrObjTemplate;

    void Start()
    {

    }

    public void ShowProps(int propsid)
    {
        EProps props = LBase.Get<EProps>(propsid);
        if (props == null)
        {
            SetEmpty();
            return;
        }

        // The first fight attribute record owned by this prop with type Props supplies the lines;
        // without one the list is empty and the attribute block is hidden later.
        EPropsFightAttribute p = LBase.ListAll<EPropsFightAttribute>().FirstOrDefault(c => c.OwnerID == propsid && c.Type == ModelType.Props);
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
            // SkillIDs is read as a single id; a missing skill leaves the description empty, which
            // hides that text.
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
        ShowAllChild(true);
        // Old attribute lines go first, or lines from the previous prop would stay beside the new
        // ones.
        ClearAttrItems();

        // Only the icon's file name is used: "icons/sword.png" loads "PropsIcon/sword" from
        // Resources.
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
        // attrs must not be null. Lines are cloned from the template into its parent; the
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
        // A cost of 0 hides the cost text; otherwise it shows the localized label, a colon and the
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

        // The background is reset to transparent and faded in over 0.06 s on unscaled time on
        // every call.
        GetComponent<Image>().color = new Color(1, 1, 1, 0);
        GetComponent<Image>().DOFade(1, 0.06f).SetUpdate(true);
    }

    /// <summary>
    /// Keeps the panel active but empty by hiding every direct child.
    /// </summary>
    public void SetEmpty()
    {
        this.gameObject.SetActive(true);
        ShowAllChild(false);
    }

    private void ShowAllChild(bool show)
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(show);
        }
    }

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
