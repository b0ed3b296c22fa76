/*
 * Fills one row of a skill list from a skill-cast record. The record and its skill entity supply
 * the tag, localized name, level, damage bar and energy cost. The record's combo string becomes up
 * to three direction icons plus a key hint for the attack button. When the row is selected, it
 * pops in a highlight and asks the skill page to show the description of the skill-emphasis entry
 * for that skill and level. LoadData must run before SetSelected, because selection reads the
 * record back from Data.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Control_SkillItem : Control_ListViewItem
{
    public Text IndexNum;

    public Text Name;

    public Text Level;

    public Image Command1;

    public Image Command2;

    public Image Command3;

    public Control_KeyHints Command4;

    public Image Damage;

    public Text SPConsume;

    public GameObject Space;

    public Image SelectedImage;

    public override void LoadData(object data)
    {
        base.LoadData(data);

        // The data is cast without a check, so every item bound to this control must be an
        // IMRoleSkillCast.
        IMRoleSkillCast magicChip = (IMRoleSkillCast)data;
        ESkills eSkill= LBase.Get<ESkills>(magicChip.SkillID);
        IndexNum.text = magicChip.Tag.ToString();
        Name.text = LLanguageInfo.GetValue(eSkill.Name);
        Level.text = magicChip.Level.ToString();
       
        // DamageStrength goes straight into an image fill, which Unity clamps to the 0..1 range.
        Damage.fillAmount =eSkill.DamageStrength;
        SPConsume.text = eSkill.EnergyValue.ToString();

        // Only the piece after the first colon is kept as the key sequence, so "Air:↓→J" leaves
        // "↓→J" for the loop below; with several colons, just the second piece is used.
        string comboType = "";
        if (magicChip.ComboType.IndexOf(':') != -1)
        {
            comboType = magicChip.ComboType.Split(':')[1];
        }
        else
        {
            comboType = magicChip.ComboType;
        }

        // opcal counts the characters read so far, which makes it the slot a direction would take.
        // All three direction slots start hidden so a shorter combo leaves no icons from an
        // earlier binding.
        int opcal = 0;
        Command1.gameObject.SetActive(false);
        Command2.gameObject.SetActive(false);
        Command3.gameObject.SetActive(false);

        // The Air prefix is checked on the raw string, so the Space marker shows for airborne
        // combos while the prefix itself never reaches the icon loop.
        if (magicChip.ComboType.StartsWith("Air:"))
        {
            Space.SetActive(true);
        }
        else
        {
            Space.SetActive(false);
        }

        foreach (char dir in comboType)
        {
            // J and K set the button hint, and the hides below keep later slots off when the
            // button comes early; for "↓J", opcal is 1 at J, so Command2 and Command3 are hidden.
            if (dir == 'J')
            {
                Command4.SetInputCode(InputCode.Attack1);
                if (opcal <= 1)
                {
                    Command2.gameObject.SetActive(false);
                }
                if (opcal <= 2)
                {
                    Command3.gameObject.SetActive(false);
                }
            }
            else if (dir == 'K')
            {
                Command4.SetInputCode(InputCode.Attack2);
                if (opcal <= 1)
                {
                    Command2.gameObject.SetActive(false);
                }
                if (opcal <= 2)
                {
                    Command3.gameObject.SetActive(false);
                }
            }
            else
            {
                // Direction characters fill Command1 to Command3 in order. From the fourth
                // character on there is no slot, so they are skipped, although opcal still counts
                // them.
                if (opcal == 0)
                {
                    Command1.sprite = GetSprite(dir);
                    Command1.gameObject.SetActive(true);
                }
                else if (opcal == 1)
                {
                    Command2.sprite = GetSprite(dir);
                    Command2.gameObject.SetActive(true);
                }
                else if (opcal == 2)
                {
                    Command3.sprite = GetSprite(dir);
                    Command3.gameObject.SetActive(true);
                }
            }
            opcal++;
        }
    }

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);

        if (IsSelected)
        {
            this.SelectedImage.gameObject.SetActive(true);
            this.SelectedImage.transform.localScale = Vector3.zero;
            // The highlight restarts at zero scale and grows to full size over 0.05 seconds;
            // SetUpdate(true) keeps it running while Time.timeScale is zero.
            this.SelectedImage.transform.DOScale(1, 0.05f).SetUpdate(true).SetEase(Ease.InQuad);


            IMRoleSkillCast magicChip = (IMRoleSkillCast)Data;
            ESkills eSkill = LBase.Get<ESkills>(magicChip.SkillID);

            // The emphasis row must match both the skill and its current level; if none matches,
            // the info panel is left unchanged.
            ESkillEmphasis eemphasis = LBase.ListAll<ESkillEmphasis>().FirstOrDefault(c => c.SkillID == magicChip.SkillID && c.Level == magicChip.Level);
            if (eemphasis != null)
            {
                AppUI.GetPage<Page_Skill>().ShowSkillInfo(LLanguageInfo.GetValue(eemphasis.Description));
            }
        }
        else
        {
            this.SelectedImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clicks do nothing here; the row reacts only through selection.
    /// </summary>
    public override void OnClicked()
    {

    }

    /// <summary>
    /// Maps each of the eight arrow characters to a sprite name under the DirectionIcon resources
    /// folder; any other character falls through with an empty name.
    /// </summary>
    public Sprite GetSprite(char dir)
    {
        string spriteName = "";
        if (dir == '↑')
        {
            spriteName = "up";
        }
        else if (dir == '↓')
        {
            spriteName = "down";
        }
        else if (dir == '←')
        {
            spriteName = "left";
        }
        else if (dir == '→')
        {
            spriteName = "right";
        }
        else if (dir == '↗')
        {
            spriteName = "rightup";
        }
        else if (dir == '↘')
        {
            spriteName = "rightdown";
        }
        else if (dir == '↖')
        {
            spriteName = "leftup";
        }
        else if (dir == '↙')
        {
            spriteName = "leftdown";
        }
        return Resources.Load<Sprite>("DirectionIcon/" + spriteName);
    }

}
