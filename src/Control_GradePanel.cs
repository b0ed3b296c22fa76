/*
 * Fills the player's record panel from the achievement data: farthest gate reached, total kills
 * and deaths, and the best license with its cup icon. Start fills the texts first and then forces
 * an immediate layout rebuild, so the horizontal group sizes to the new text widths within the
 * same frame instead of a later layout pass.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;
using DAL = Lemon;

public class Control_GradePanel : ObjectBase
{
	public Text Name;
	public Text FarthestArrival;
	public Text KilledTotalNum;
	public Text DeadTotalNum;
	public Text MaxLicenseTitle;
	public Text MaxLicense;
	public Image CupImage;
	public HorizontalLayoutGroup HorizontalLayoutGroup;
	private void Start()
	{
		UpdateText();
		HorizontalLayoutGroup.SetLayoutHorizontal();
		LayoutRebuilder.ForceRebuildLayoutImmediate(HorizontalLayoutGroup.GetComponent<RectTransform>());
    }

	private void UpdateText()
	{
		Name.text = LLanguageInfo.GetValue("ui_1452");
		var dataid = Lemon.SingletonBase<DAL.AchievementManager>.Instance.AchievementData.FarthestArrivalGate;
		// Gate ID 0 means nothing is recorded, so only the label and a space are shown.
		if (dataid!=0)
		{
			var gate = LBase.Get<EGate>(dataid);
			var str = LLanguageInfo.GetValue("ui_1449")+" " + LLanguageInfo.GetValue(gate.Description);
            // Block name is appended in parentheses only when non-empty, for example "label
            // gate(block)".
            if (!string.IsNullOrEmpty(Lemon.SingletonBase<DAL.AchievementManager>.Instance.AchievementData.FarthestArrivalBlock))
				str += "(" + Lemon.SingletonBase<DAL.AchievementManager>.Instance.AchievementData.FarthestArrivalBlock + ")";
            FarthestArrival.text = str;
        }
		else
        {
            FarthestArrival.text = LLanguageInfo.GetValue("ui_1449")+" ";
        }
		KilledTotalNum.text = LLanguageInfo.GetValue("ui_1450") + " " + Lemon.SingletonBase<DAL.AchievementManager>.Instance.AchievementData.KilledTotalNum;
		DeadTotalNum.text = LLanguageInfo.GetValue("ui_1451") +" " + Lemon.SingletonBase<DAL.AchievementManager>.Instance.AchievementData.DeadTotalNum;
		MaxLicenseTitle.text = LLanguageInfo.GetValue("ui_1453");
		// With no best license the cup is hidden and both the title and the value are blanked, so
		// the row shows nothing.
		if(Lemon.SingletonBase<DAL.AchievementManager>.Instance.AchievementData.MaxLicense!=null)
		{
			CupImage.gameObject.SetActive(true);
            // Cup sprite path uses the CupType name, matching the license cup sprites loaded
            // elsewhere.
            CupImage.sprite = Resources.Load<Sprite>("License/"+Lemon.SingletonBase<DAL.AchievementManager>.Instance.AchievementData.MaxLicense.CupType+"Cup");
            MaxLicense.text = LLanguageInfo.GetValue(Lemon.SingletonBase<DAL.AchievementManager>.Instance.AchievementData.MaxLicense.Entity().Name);
        }
		else
        {
            CupImage.gameObject.SetActive(false);
            MaxLicense.text = "";
            MaxLicenseTitle.text = "";
        }
	}

}
