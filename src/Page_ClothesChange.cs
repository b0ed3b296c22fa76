/*
 * Runs the dressing screen, where one press-to-move list shows the hair items, hair colours and
 * fashion items the player owns, and a click equips the item or changes the hair colour. Init
 * wires the list callbacks and fills the slots through BindData, which renames each item slot to
 * "item_<ID>". OnItemClicked later parses that name, or the fixed "HairColorItem_<name>" name of a
 * colour slot, then rebinds so the equipped markers refresh. Every frame, Update either closes the
 * page on cancel or keeps the player paused while the gate camera is pulled towards a point behind
 * them. Free and the cancel path both resume the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 页面
/// </summary>
public class Page_ClothesChange : ContentPage
{
    /// <summary>
    /// Child order is fixed: children 0–9 are hair slots, 10–15 are hair colour slots named
    /// "HairColorItem_&lt;HairColor member&gt;", and 16 onward are fashion slots.
    /// </summary>
    public Control_PressToMove ClothesList;

    protected override void Init()
    {
        base.Init();

        ClothesList.OnItemClicked = OnItemClicked;
        ClothesList.OnSelectedChanged = OnSelectedChanged;
        ClothesList.SetFocus(true);
        BindData();
        UIUtility.OpenWindow(false);
    }

    /// <summary>
    /// Shows the "SelectedImg" child of the selected slot only and hides it on every other child;
    /// each child must have that child object.
    /// </summary>
    public void OnSelectedChanged(GameObject sender, GameObject selectedObj)
    {
        //当前选择的改变
        for (int i = 0; i < ClothesList.transform.childCount; i++)
        {
            Transform fashionItem = ClothesList.transform.GetChild(i);
            Transform fashionSelect = fashionItem.Find("SelectedImg");
            if (fashionItem == selectedObj.transform)
            {
                //选中
                fashionSelect.gameObject.SetActive(true);
            }
            else
            {
                fashionSelect.gameObject.SetActive(false);
            }
        }
    }

    public void OnItemClicked(GameObject sender)
    {
        // Empty slots are renamed "item<i>" by BindOne and have no underscore, so clicking them
        // does nothing.
        if (sender.name.IndexOf('_') == -1)
            return;

        if (sender.name.StartsWith("HairColorItem_"))
        {
            // For "HairColorItem_<name>", the text after the first underscore must be a HairColor
            // member name, otherwise Enum.Parse throws.
            string eventCode = sender.name.Split('_')[1];
            HairColor targetHairColorType = (HairColor)Enum.Parse(typeof(HairColor), eventCode);
            LPlayerStatus.GetCurrentPlayerStatus().HairColor = targetHairColorType;
            //更换发色
            LPlayerPropsStatus.DressUpForHairColor();
        }
        else
        {
            // For an item slot named "item_1203", this parses 1203 and equips that prop.
            int propsID = sender.name.Split('_')[1].ToInt();
            LPlayerPropsStatus.DressUp(propsID);
        }

        LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().PlayAnimator("NPCStory10", 0, 0);
        // The slots are rebound so the equipped markers and the slot names match the new
        // equipment.
        BindData();
    }
    protected override void Free()
    {
        base.Free();
        this.ClothesList.GetComponent<Control_PressToMove>().SetFocus(false);
        this.ResumePlayer();
    }

    /// <summary>
    /// 恢复玩家(动态、运动方式)
    /// </summary>
    private void ResumePlayer()
    {
        // Acts only if the player is paused, so the cancel path and Free can both call it and the
        // player is resumed once.
        var player = LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>();
        if (player.IsPause)
        {
            player.Resume();
            player.IsStatic = false;
            player.PlayStandBy();
        }
    }

    /// <summary>
    /// 暂停玩家(动态、运动方式)
    /// </summary>
    private void PausePlayer()
    {
        // Update calls this every frame, but the IsPause check makes only the first call pause the
        // player and clear the "Moving" animator value.
        var player = LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>();
        if (!player.IsPause)
        {
            player.Pause();
            player.IsStatic = true;
            player.PlayStandBy();
            player.GetComponent<Animator>().SetInteger("Moving", 0);
            // 原因：防止玩家点击Esc键退出换装界面时，玩家到目标点时停下后再开始执行这个消失脚本
            LGame.Run();
        }
    }

    private void Update()
    {

        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down))
        {
            UIUtility.CloseWindow(false);
            // The early return below skips the camera update in the frame that closes the page.
            AppUI.GetWindow<PagesWindow>().ClosePage();
            // 恢复玩家
            this.ResumePlayer();
            return;
        }

        this.UpdateCameraAndPlayer();
    }

    private void UpdateCameraAndPlayer()
    {
        var player = LPlayerStatus.GetCurrentPlayer();
        var cameraObj = LWeather.GetGateCamera();
        // Without a player or a gate camera the frame does nothing, and the player is not paused
        // either.
        if (player == null || cameraObj == null)
            return;

        var playerCtr = player.GetComponent<CharCtr>();
        if (!playerCtr.GetCharStateParams().IsCharForword)
            playerCtr.SetCharForword(true);

        this.PausePlayer();

        playerCtr.GetComponent<Rigidbody>().AddForce(new Vector3(0, -100f, 0));
        // The target sits 2 units above the player and 8.7 units back along z.
        var targetPostion = new Vector3(player.transform.position.x, player.transform.position.y + 2f, player.transform.position.z - 8.7f);
        var distance = Vector3.Distance(cameraObj.transform.position, targetPostion);                           // 获取两方位之间的距离
        var moveTime = 0.1f;                                                                                    // 设定移动的时间
        var tempDistance = distance / moveTime;                                                                 // 计算移动的速度
        // The lerp factor is the distance divided by 0.1, so it is ten times the distance, and
        // Vector3.Lerp clamps it to 1. At any distance of 0.1 or more the camera jumps straight to
        // the target. At 0.05 the factor is 0.5, so the camera covers half the gap.
        var newNpcPosition = Vector3.Lerp(cameraObj.transform.position, targetPostion, tempDistance);           // 获取需要移动到的坐标
        cameraObj.transform.position = newNpcPosition;                                                          // 执行移动操作
    }

    private void BindData()
    {
        var hairList = new List<EProps>();
        var fashionItemList = new List<EProps>();
        // IDs come from both the carried props and the equipment, and are then sorted in ascending
        // order. The slot order therefore follows prop ID, and an ID found in both lists appears
        // twice.
        var allPropIds = LPlayerStatus.GetCurrentPlayerStatus().PropsList.Select(c => c.PropID).ToList();
        allPropIds.AddRange(LPlayerStatus.GetCurrentPlayerStatus().EquipmentList.Select(c => c.PropsID).ToList());

        var playerOwnPropIds = allPropIds.OrderBy(c => c).ToList();
        foreach (var propID in playerOwnPropIds)
        {
            var prop = LBase.Get<EProps>(propID);
            // Props whose part is neither Hair nor Fashion are dropped.
            if (prop.EquippedPart == EquipmentType.Hair)
                hairList.Add(prop);
            else if (prop.EquippedPart == EquipmentType.Fashion)
                fashionItemList.Add(prop);
        }

        for (int i = 0; i < ClothesList.transform.childCount; i++)
        {
            var item = ClothesList.transform.GetChild(i);
            var itemUI = item.Find("clothesitem");
            var iconObj = item.Find("clothesitem/eicon");
            // The equipped marker and the lock icon are hidden first, so each rebind starts from a
            // cleared slot.
            iconObj.gameObject.SetActive(false);
            item.Find("clothesitem/suo").gameObject.SetActive(false);
            // Only the first ten hair props can be shown. Fashion props start at child 16, so
            // child 18 shows fashionItemList[2].
            if (i <= 9)
                BindOne(i, hairList, item, itemUI, iconObj);
            else if (i > 15)
                BindOne(i - 16, fashionItemList, item, itemUI, iconObj);
            else
                BindHairColor(i, item, itemUI, iconObj);
        }
    }

    /// <summary>
    /// 绑定列表
    /// </summary>
    private void BindOne(int i, List<EProps> list, Transform item, Transform itemUI, Transform iconObj)
    {
        // When the list has an entry at index i, the slot is named after the prop ID for
        // OnItemClicked, shows the icon from Resources "PropsIcon/<Icon>", and gets the equipped
        // marker if any equipment entry has that ID. Otherwise the slot is named "item<i>" and
        // hidden.
        if (i < list.Count)
        {
            var prop = list[i];
            item.name = "item_" + prop.ID;
            var imgIcon = itemUI.GetComponent<Image>();
            imgIcon.sprite = Resources.Load<Sprite>("PropsIcon/" + prop.Icon);

            imgIcon.color = Color.white;
            itemUI.gameObject.SetActive(true);
            if (LPlayerStatus.GetCurrentPlayerStatus().EquipmentList.Any(c => c.PropsID == prop.ID))
            {
                //装备了
                iconObj.gameObject.SetActive(true);
            }
        }
        else
        {
            // Here i is the list index, not the child index, so the first empty fashion slot at
            // child 16 becomes "item0".
            item.name = "item" + i;
            itemUI.gameObject.SetActive(false);
        }
    }

    private void BindHairColor(int i, Transform item, Transform itemUI, Transform iconObj)
    {
        // The slot name is never changed here, so it must keep its "HairColorItem_<name>" form.
        // The marker shows only for the colour that is currently chosen.
        string eventCode = item.name.Split('_')[1];
        HairColor targetHairColorType = (HairColor)Enum.Parse(typeof(HairColor), eventCode);
        if (LPlayerStatus.GetCurrentPlayerStatus().HairColor == targetHairColorType)
        {
            //已选中
            iconObj.gameObject.SetActive(true);
        }
        else
        {
            iconObj.gameObject.SetActive(false);
        }
    }
}
