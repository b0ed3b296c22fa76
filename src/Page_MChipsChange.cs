/*
 * Page for putting a chosen prop in as a chip. Init reads a prop id from parameter 0 and a sale
 * flag from parameter 2. It stores the prop and the PropInfoBoxWindow's target object, and shows
 * the prop's info. It then rebuilds a staggered grid of the installed chips followed by one
 * placeholder item with ID "new", and selects the last child of the grid control's content.
 * OnChangeFinished is a callback that Page_MchipSelectOne assigns after opening this page. Free
 * resets the sale flag, despawns the grid and takes focus away.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Page_MChipsChange : ContentPage
{
    public Image ImagePowTJ;
    public Text TextPowTJ;
    public Image PropsIcon;
    public Control_PropInfo DropPropInfo;
    public Control_PropInfo SelectPropInfo;
    public Transform InstallChipsGroupObj;
    public Transform InstallChipSelectedObj;
    public EProps TheProps = null;
    public GameObject PropsTriggerObj = null;
    public Action OnChangeFinished = null;
    public bool IsItForSale = false;

    protected override void Init()
    {
        var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        base.Init();

        int pid = GetPar<int>(0);
        IsItForSale = GetPar<bool>(2);

        // The trigger object comes from whatever target PropInfoBoxWindow holds when this page
        // opens.
        ChangeProp(pid, AppUI.GetWindow<PropInfoBoxWindow>().TargetObj);

        // Paired with UIUtility.CloseWindow in Update when the page is cancelled.
        UIUtility.OpenWindow();
        UpdataAllData();

        InstallChipsGroupObj.GetComponent<Control_PressToMove>().SetFocus(true);

        // Counts children under the control's ContentObj. If that holds the spawned grid, then
        // with 3 installed chips there are 4 items and index 3 is the trailing "new" slot.
        int lastIndex = InstallChipsGroupObj.GetComponent<Control_PressToMove>().ContentObj.transform.childCount - 1;
        InstallChipsGroupObj.GetComponent<Control_PressToMove>().SetSelectedItemIndex(lastIndex);
    }

    //更换已装备的道具
    public void ChangeProp(int pid, GameObject propsTriggerObj)
    {
        //更换
        PropsTriggerObj = propsTriggerObj;
        // TheProps must be set before ShowPropInfo, which reads its ID.
        TheProps = LBase.Get<EProps>(pid);
        //打开界面
        ShowPropInfo(TheProps.ID);
    }

    public void UpdataAllData()
    {
        var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        playerStatus.PropsList.Where(e => e.Type == PropsType.Equipment && e.EquippedPart == EquipmentType.MChip && e.Num > 0).ToList();

        InstallChipSelectedObj.gameObject.SetActive(false);

        ClearInstallChips();
        UpdateInstallChips();

        //更新右下角面板
        var allMChips = playerStatus.ListMChips();
        int curPow = 0;
        if (allMChips.Count > 0)
        {
            curPow = allMChips.Sum(e => e.Pow);
        }
        // Same used/MaxPow text and fill ratio as on the chip overview page.
        TextPowTJ.text = LUpgradeFunctional.GetCurUsePow(curPow) + "/" + playerStatus.MaxPow;
        ImagePowTJ.fillAmount = LUpgradeFunctional.GetCurUsePow(curPow) / (float)playerStatus.MaxPow;
    }

    protected override void Free()
    {
        // The sale flag is cleared before base.Free, so the next Init starts from false until
        // parameter 2 sets it.
        IsItForSale = false;

        base.Free();

        ClearInstallChips();

        InstallChipsGroupObj.GetComponent<Control_PressToMove>().SetFocus(false);
    }

    private void Update()
    {
        //关闭页面
        if (InstallChipsGroupObj.GetComponent<Control_PressToMove>().enabled && InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down, true))
        {
            UIUtility.CloseWindow();
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }
    }

    public void UpdateInstallChips()
    {
        var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        var firstP1 = new Vector2(85, -65.7f);   //第一行
        var firstP2 = new Vector2(58.2f, -65.7f);
        int i = 0;
        float width = 54;
        float height = 60;
        foreach (var OneChip in playerStatus.ListMChips())
        {
            CreateItem(firstP1, firstP2, width, height, i, OneChip);
            i++;
        }
        // The placeholder takes the index just after the last chip, so it fills the next grid
        // cell. With 8 chips, i = 8 gives x = 0 and y = 1, which puts it at the start of the odd
        // row, (58.2, -112).
        CreateItem(firstP1, firstP2, width, height, i, new IMRoleEquipment { ID="new" });
    }

    void CreateItem(Vector2 firstP1, Vector2 firstP2, float width, float height, int i, IMRoleEquipment chip)
    {
        var x = i % 8;
        // Integer division again: y is the row index, and even or odd rows pick their start
        // offset.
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
        // Uses the "InstallChipChangeItem" prefab rather than the overview page's
        // "InstallChipItem".
        var Obj = MultiObjectManager.Spawn("InstallChipChangeItem", InstallChipsGroupObj.transform);
        Obj.name = chip.ID;
        Obj.GetComponent<Control_ListViewItem>().LoadData(chip);
        (Obj.GetComponent(typeof(RectTransform)) as RectTransform).anchoredPosition = corner;
        (Obj.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta = new Vector2(width, height);
    }

    public void ClearInstallChips()
    {
        for (int i = InstallChipsGroupObj.transform.childCount - 1; i >= 0; i--)
        {
            MultiObjectManager.Despawn(InstallChipsGroupObj.transform.GetChild(i));
        }
    }

    public void ShowPropInfo(int propsid)
    {
        DropPropInfo.ShowProps(propsid);
    }

    public void HidePropInfo()
    {
        DropPropInfo.Hide();
        // Hiding also clears TheProps, so a new ChangeProp call is needed before the prop is shown
        // again.
        TheProps = null;
    }
}
