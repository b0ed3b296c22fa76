/*
 * Shows a read-only summary when the page opens: the first shortcut item, the item in the weapon
 * slot, and the first two other weapons, each in its own info control or blank when absent. Cancel
 * closes the page.
 */
using System.Linq;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;

/// <summary>
/// 页面
/// </summary>
public class Page_Equipment : ContentPage
{
    public Control_PropInfo Prop1Info;
    public Control_PropInfo Prop2Info;
    public Control_PropInfo Prop3Info;
    public Control_PropInfo Prop4Info;

    protected override void Init()
    {
        base.Init();

        var player = LPlayerStatus.GetCurrentPlayerStatus();
        // When there is no current player status, the four controls keep whatever they showed
        // before.
        if (player == null)
            return;
        //显示快捷栏
        var shortcut = player.ShortcutKeyList.FirstOrDefault();
        if (shortcut == null)
            Prop1Info.SetEmpty();
        else
            Prop1Info.ShowProps(shortcut.PropsID);

        var equ = player.EquipmentList.FirstOrDefault(c => c.Slot == EquipmentSlot.Weapon);
        if (equ == null)
            Prop2Info.SetEmpty();
        else
            Prop2Info.ShowProps(equ.PropsID);

        // The count checks keep the list indexing in range, so a list of one entry fills Prop3Info
        // and blanks Prop4Info.
        if (player.OtherWeaponList.Count > 0)
            Prop3Info.ShowProps(player.OtherWeaponList[0].PropsID);
        else
            Prop3Info.SetEmpty();

        if (player.OtherWeaponList.Count > 1)
            Prop4Info.ShowProps(player.OtherWeaponList[1].PropsID);
        else
            Prop4Info.SetEmpty();
    }

    protected override void Free()
    {
        base.Free();
    }

    private void Update()
    {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down))
        {
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }
    }
}
