/*
 * List row for an owned chip on Page_MChips. LoadData fills icon, name, level and power from the
 * chip record and its EProps definition. Selecting the row pops its highlight in and shows the
 * chip in the page's PropInfo panel. Clicking equips it to the MChip slot and, after a short
 * delay, reloads the page and focuses the returned equipment.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Control_MChipItem : Control_ListViewItem
{
    public Image Icon;
    public Text Name;
    public Text Level;
    public Text Pow;
    public Image SelectedImage;

    private string newEquipmentID = "";

    public override void LoadData(object data)
    {
        base.LoadData(data);

        IMRoleProps mchip = (IMRoleProps)data;
        EProps mchipInfo = LBase.Get<EProps>(mchip.PropID);

        this.gameObject.name = mchip.ID;

        Icon.sprite = Resources.Load<Sprite>("PropsIcon/" + mchipInfo.Icon);
        Name.text = mchipInfo.GetName();
        Level.text = mchip.Level.ToString();
        Pow.text = mchipInfo.Pow.ToString();
    }

    public override void SetSelected(bool isSelected)
    {
        base.SetSelected(isSelected);

        //选中了
        if (IsSelected)
        {
            SelectedImage.gameObject.SetActive(true);

            // Scaling from zero to one over 0.05 seconds of unscaled time gives the highlight a
            // pop-in that also plays while the game is paused.
            SelectedImage.transform.localScale = Vector3.zero;
            SelectedImage.transform.DOScale(1f, 0.05f).SetEase(Ease.InQuad).SetUpdate(true);

            IMRoleProps mchip = (IMRoleProps)this.Data;

            AppUI.GetPage<Page_MChips>().PropInfo.gameObject.SetActive(true);
            AppUI.GetPage<Page_MChips>().PropInfo.ShowProps(mchip.PropID);
        }
        else
        {
            SelectedImage.gameObject.SetActive(false);
        }
    }

    public override void OnClicked()
    {
        IMRoleProps roleProps = (IMRoleProps)Data;

        IMRoleEquipment equipment = LPlayerStatus.ChangeEquipment(roleProps.ID, EquipmentSlot.MChip);
        // Kept in a field because the delayed callback runs after this method returns and needs
        // the ID for SetFocus.
        newEquipmentID = equipment.ID;

        // The page refresh is deferred by 0.2 seconds of unscaled time instead of running inside
        // the click.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.2f);
        seq.AppendCallback(UpdataPageUI);
        seq.SetUpdate(true);
    }

    public void UpdataPageUI()
    {
        AppUI.GetPage<Page_MChips>().UpdataAllData();
        AppUI.GetPage<Page_MChips>().InstallChipsGroupObj.GetComponent<Control_PressToMove>().SetFocus(true, newEquipmentID);
    }
}
