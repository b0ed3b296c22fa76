/*
 * List row for one ELicense. The highlight follows selection, and LoadData shows either an empty
 * card with just the name, when the current player holds no copy of the license, or the full card
 * with face, cup, name and introduction.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Control_LicenseItem : Control_ListViewItem
{
    public Image SelectedBg;//选中时的高亮背景
    public Image CardBg;
    public Image NoneBG;
    public Image CupImage;
    public Text TextName;
    public Text TextIntroduction;
    public Text TextNameNone;

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);

        //选中了
        if (IsSelected)
        {
            SelectedBg.gameObject.SetActive(true);
        }
        else
        {
            SelectedBg.gameObject.SetActive(false);
        }
    }

    public override void LoadData(object data)
    {
        base.LoadData(data);

        ELicense license = data as ELicense;

        // When the player holds the license more than once, the record with the highest CupType
        // wins.
        IMRoleLicense roleLicense = LPlayerStatus.GetCurrentPlayerStatus().LicenseList
            .Where(c => c.LicenseID == license.ID)
            .OrderByDescending(c => c.CupType)
            .FirstOrDefault();

        if (roleLicense == null)
        {
            TextNameNone.text = LLanguageInfo.GetValue(license.Name);
            NoneBG.gameObject.SetActive(true);
            return;
        }

        NoneBG.gameObject.SetActive(false);

        CardBg.sprite = Resources.Load<Sprite>("License/" + license.Face);
        // The cup sprite path is the CupType value followed by "Cup" inside the License resources
        // folder.
        CupImage.sprite = Resources.Load<Sprite>("License/" + roleLicense.CupType + "Cup");
        TextName.text = LLanguageInfo.GetValue(license.Name);
        TextIntroduction.text = LLanguageInfo.GetValue(license.Introduction);
    }
}
