/*
 * Shows the player's gold, play time, nickname, chip count and chip Pow summary. The menu's
 * press-to-move control is enabled in Init and disabled in Free. Focus is set only the first time
 * the page opens, because isFirst stays on the instance. Either the open or the cancel input
 * closes the page, but only while Control_PressToMove.CanPressMove is true.
 */
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家实力
/// </summary>
public class Page_PlayerInfo : ContentPage
{
    public Control_ListView Menu;
    public Text TextDiamon;
    public Text TextTime;
    public Text PlayerName;
    public Text MagicChipCount;
    public Text MagicChipTotalPow;

    /// <summary>
    /// 是否首次进入
    /// </summary>
    private bool isFirst = true;

    protected override void Init()
    {
        base.Init();

        var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();

        LoadInfo(playerStatus);

        Menu.GetComponent<Control_PressToMove>().enabled = true;
        if (isFirst)
        {
            Menu.GetComponent<Control_PressToMove>().SetFocus(true);
            isFirst = false;
        }
    }

    protected override void Free()
    {
        base.Free();

        Menu.GetComponent<Control_PressToMove>().enabled = false;
    }

    private void Update()
    {
        if (InputManager.HaveInput(InputCode.UIOpen, KeyPressType.Down, true)
            || InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down, true))
        {
            if (Control_PressToMove.CanPressMove)
            {
                // Closes the window as well as the page.
                UIUtility.CloseWindow(true);
                AppUI.GetWindow<PagesWindow>().ClosePage();
            }
        }
    }

    private void LoadInfo(IMRole playerStatus)
    {
        TextDiamon.text = playerStatus.Gold.ToString();
        // CurTime is split into hours, minutes and seconds with no zero padding. For example, 3725
        // gives 3725/3600 = 1, 125/60 = 2 and 125%60 = 5, which shows as "1:2:5".
        TextTime.text = (int)(playerStatus.CurTime / 3600) + ":" + (int)((playerStatus.CurTime % 3600) / 60) + ":" + (playerStatus.CurTime % 3600) % 60;
        PlayerName.text = playerStatus.NickName;
        int curPow = 0;
        var allMChips = playerStatus.ListMChips();
        if (allMChips.Count > 0)
        {
            curPow = allMChips.Sum(e => e.Pow);
        }
        MagicChipCount.text = allMChips.Count.ToString();
        // Same used/MaxPow text as on the chip pages.
        MagicChipTotalPow.text = LUpgradeFunctional.GetCurUsePow(curPow) + "/" + playerStatus.MaxPow;
    }
}
