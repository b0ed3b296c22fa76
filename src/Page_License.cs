/*
 * Lists every ELicense record and shows the selected one's description and three cup reward texts,
 * fading the info box in on each change. Init turns off the enter sound, hooks selection and binds
 * the list before focusing it. Cancel closes the page.
 */
using System.Linq;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 页面
/// </summary>
public class Page_License : ContentPage
{
    public Control_PressToMove LicenseList;
    public ListViewControl LicenseListView;
    public Image InfoBox;
    public Text InfoText;

    // 三种奖杯特许证奖励说明
    public Text TextCopperDescription;
    public Text TextSilverDescription;
    public Text TextGoldDescription;

    protected override void Init()
    {
        base.Init();
        LicenseList.PlayEnterDownSound = false;
        LicenseList.OnSelectedChanged = OnLicenseItemSelectedChange;
        BindLicenseData();
        LicenseList.SetFocus(true);
    }

    private void BindLicenseData()
    {
        var list = LBase.ListAll<ELicense>().ToList();
        // Each "LicenseItem" element loads its record, and the selection handler casts that Data
        // back to ELicense.
        LicenseListView.BindData("LicenseItem", list, (g, d) =>
        {
            g.GetComponent<Control_LicenseItem>().LoadData(d);
        });

        //初始化
        ShowInfo(list.FirstOrDefault());
    }

    private void OnLicenseItemSelectedChange(UnityEngine.GameObject sender, UnityEngine.GameObject to)
    {
        ShowInfo((ELicense)to.GetComponent<Control_LicenseItem>().Data);
    }

    private void ShowInfo(ELicense data)
    {
        if (data == null)
            return;
        InfoText.text = LLanguageInfo.GetValue(data.Description);
        // Alpha is reset to 0 and then faded to 1 over 0.06 s. SetUpdate(true) runs the tween on
        // unscaled time, so it still plays while time is scaled down.
        InfoBox.color = new UnityEngine.Color(1, 1, 1, 0);
        InfoBox.DOFade(1, 0.06f).SetUpdate(true);

        TextCopperDescription.text = LLanguageInfo.GetValue(data.CopperDescription);
        // A non-zero time is inserted into {0} of the localized text; a zero time shows the text
        // unformatted.
        if (data.SilverSlayTime != 0)
            TextSilverDescription.text = string.Format(LLanguageInfo.GetValue(data.SilverDescription), data.SilverSlayTime);
        else
            TextSilverDescription.text = LLanguageInfo.GetValue(data.SilverDescription);

        if (data.GoldSlayTime != 0)
            TextGoldDescription.text = string.Format(LLanguageInfo.GetValue(data.GoldDescription), data.GoldSlayTime) + "," + LLanguageInfo.GetValue("findallmagic");
        else
            TextGoldDescription.text = LLanguageInfo.GetValue(data.GoldDescription);
    }

    private void Update()
    {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down))
        {
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }
    }
}
