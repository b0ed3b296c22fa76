/*
 * Shows the player's installed chips: a count, the chip Pow total against MaxPow, and one pooled
 * item per chip laid out in a staggered grid. Init reads the current player status, hides the prop
 * info panel, fills the header texts, rebuilds the grid through UpdataAllData and then gives focus
 * to the grid's Control_PressToMove. UpdataAllData always despawns the old items before spawning
 * new ones, so calling it again does not pile up copies. Free despawns the items and takes focus
 * away, and the cancel input closes the page.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Page_MChips : ContentPage
{
    public Text MagicChipCount;
    public Text MagicChipTotalPow;
    public Text TextInstallChipsCount;
    public Image ImagePowTJ;
    public Text TextPowTJ;
    public Control_PropInfo PropInfo;
    public Transform InstallChipsGroupObj;
    public Transform InstallChipSelectedObj;

    protected override void Init()
    {
        var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();

        base.Init();

        //初始化
        PropInfo.gameObject.SetActive(false);

        LoadInfo(playerStatus);
        UpdataAllData();

        InstallChipsGroupObj.GetComponent<Control_PressToMove>().SetFocus(true);
    }

    private void LoadInfo(IMRole playerStatus)
    {
        int curPow = 0;
        var allMChips = playerStatus.ListMChips();
        // With no chips, the sum is skipped and curPow stays 0.
        if (allMChips.Count > 0)
        {
            curPow = allMChips.Sum(e => e.Pow);
        }
        MagicChipCount.text = allMChips.Count.ToString();
        // The text reads as the value returned by GetCurUsePow for the summed Pow, a slash, then
        // MaxPow.
        MagicChipTotalPow.text = LUpgradeFunctional.GetCurUsePow(curPow) + "/" + playerStatus.MaxPow;
    }

    public void UpdataAllData()
    {
        var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();

        playerStatus.PropsList.Where(e => e.Type == PropsType.Equipment && e.EquippedPart == EquipmentType.MChip && e.Num > 0).ToList();

        // The grid is cleared before it is refilled, so a second call replaces the items rather
        // than adding to them.
        InstallChipSelectedObj.gameObject.SetActive(false);
        ClearInstallChips();
        UpdateInstallChips();

        //更新右下角面板
        var allMChips = playerStatus.ListMChips();
        TextInstallChipsCount.text = allMChips.Count.ToString();
        int curPow = 0;
        if (allMChips.Count > 0)
        {
            curPow = allMChips.Sum(e => e.Pow);
        }
        TextPowTJ.text = LUpgradeFunctional.GetCurUsePow(curPow) + "/" + playerStatus.MaxPow;
        // The bar fill is the same used value divided by MaxPow as a float. For example, 30 used
        // of a MaxPow of 120 gives 0.25.
        ImagePowTJ.fillAmount = LUpgradeFunctional.GetCurUsePow(curPow) / (float)playerStatus.MaxPow;
    }

    protected override void Free()
    {
        base.Free();

        ClearInstallChips();

        InstallChipsGroupObj.GetComponent<Control_PressToMove>().SetFocus(false);
    }

    private void Update()
    {
        //关闭页面
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down, true))
        {
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }
    }

    public void UpdateInstallChips()
    {
        var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();

        // Even rows start at firstP1 and odd rows at firstP2, 26.8 units further left, which
        // staggers the grid.
        var firstP1 = new Vector2(85, -65.7f);   //第一行
        var firstP2 = new Vector2(58.2f, -65.7f);
        int i = 0;
        float width = 54;
        float height = 60;
        foreach (var OneChip in playerStatus.ListMChips())
        {
            // Eight items per row. i / 8 is integer division, so Mathf.Ceil gets a whole number
            // and y is just the row index. For example, i = 10 gives x = 2 and y = 1, an odd row,
            // so the corner is (2*53+58.2, -46.3-65.7) = (164.2, -112).
            var x = i % 8;
            var y = (int)Mathf.Ceil(i / 8);
            Vector2 corner = Vector2.zero;
            if (y % 2 == 0)
            {
                corner = new Vector2(x * 53 + firstP1.x, y * -46.3f + firstP1.y);
            }
            else
            {
                corner = new Vector2(x * 53 + firstP2.x, y * -46.3f + firstP2.y);
            }
            var Obj = MultiObjectManager.Spawn("InstallChipItem", InstallChipsGroupObj.transform);
            // Each spawned item is named after the chip's ID.
            Obj.name = OneChip.ID;
            Obj.GetComponent<Control_ListViewItem>().LoadData(OneChip);
            (Obj.GetComponent(typeof(RectTransform)) as RectTransform).anchoredPosition = corner;
            (Obj.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta = new Vector2(width, height);
            i++;
        }
    }

    public void ClearInstallChips()
    {
        // Walks the children from last to first, so the indices still to visit stay valid if
        // Despawn takes a child out of the group.
        for (int i = InstallChipsGroupObj.transform.childCount - 1; i >= 0; i--)
        {
            MultiObjectManager.Despawn(InstallChipsGroupObj.transform.GetChild(i));
        }
    }
}
