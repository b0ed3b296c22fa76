/*
 * Presents one save slot in a list and acts on it when clicked. HaveRecord or NoRecord fills the
 * labels and stores ArchiveID and StageName, and OnClicked later branches on those two fields. An
 * empty StageName means a fresh slot: the slot either wipes progress and reloads the opening scene
 * or opens the mode selection page. A filled StageName enters the saved stage. Both fill methods
 * reuse the same NewFileObj label, so each one sets its own font size and text.
 */
using System;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Control_ArchiveItem : Control_ListViewItem
{
    //选中状态
    public Image SelectedImage;
    //存档名称
    public Text RecordName;
    //时间
    public Text TimeObj;
    //钻石数量
    public Text DiamonObj;
    //强化成功率
    public Text UpgradeObj;
    //称号
    public Text JobtitleText;
    public UnityEngine.UI.Image JobtitleImage;
    //新存档
    public Text NewFileObj;

    public GameObject HaveRecordPanel;

    public Text GameModel;
    /// <summary>
    /// 存档路径ID
    /// </summary>
    public string ArchiveID;
    /// <summary>
    /// Empty means the slot holds no save, and OnClicked uses that to choose between starting and
    /// continuing.
    /// </summary>
    private string StageName;

    /// <summary>
    /// 选择当前项
    /// </summary>
    /// <param name="isSelected"></param>
    public override void SetSelected(bool isSelected)
    {
        // The base call runs first so that IsSelected already holds the new state when the
        // highlight is toggled.
        base.SetSelected(isSelected);
        if (IsSelected)
            SelectedImage.gameObject.SetActive(true);
        else
            SelectedImage.gameObject.SetActive(false);
    }

    public override void OnClicked()
    {
        
        if (String.IsNullOrEmpty(StageName))
        {
            //新存档
            StatusManager.Instance.LoadAllStatus(ArchiveID);

            #region 兼任普通1周目新游戏

            // With ReStart set, saved progress is wiped but the current player role is kept.
            if (Lemon.SingletonBase<Assets.Scripts.Model.DAL.StatusManager>.Instance.GStatus.ReStart)
            {
                StatusManager.Instance.GStatus.MapStatusList.Clear();

                // The role is fetched before RoleStatusList is cleared and then added back as its
                // only entry, so it survives the reset.
                var role = LPlayerStatus.GetCurrentPlayerStatus();
                role.TaskList.Clear();

                // Zeroing GateID detaches carried props from any gate. Control_BattleHeader relies
                // on GateID when it counts magic cores for the current gate.
                foreach (var roleProps in role.PropsList)
                    roleProps.GateID = 0;

                StatusManager.Instance.GStatus.RoleStatusList.Clear();
                StatusManager.Instance.GStatus.RoleStatusList.Add(role);
                StatusManager.Instance.GStatus.RandomLockList.Clear();
                StatusManager.Instance.GStatus.IMCampFavorabilityDictionary.Clear();

                //重启游戏 清除 引导信息
                StatusManager.Instance.GStatus.GuideAlreadyList.Clear();

                AudioListener.volume = 1f;
                LMapStatus.WarpActionName = "";
                LMapStatus.IsGameFirstOpened = true;

                AppUI.GetWindow<PagesWindow>("").ClosePage();
                AppUI.GetWindow<PagesWindow>("").ClosePage();

                UIUtility.CloseWindow(true);

                SceneManager.LoadScene("startop");
            }
            else
            {
                AppUI.GetWindow<PagesWindow>("").ShowPage("Page_SelectModel");
            }

            #endregion
        }
        else
        {
            AudioListener.volume = 1f;
            LMapStatus.WarpActionName = "";
            LMapStatus.IsGameFirstOpened = true;
            UIUtility.CloseWindow(true);

           
            #region 屏蔽魔塔

            // Four stage names are replaced by another stage before entering, and for those isHide
            // is passed as true. Any other name is entered unchanged with false.
            bool isHide = false;

            if (StageName == "Shadowland")
            {
                StageName = "Desperateplace_sewer";
                isHide = true;
            }
            else if (StageName == "Devil's room")
            {
                StageName = "Distant_capital";
                isHide = true;
            }
            else if (StageName == "Death Purgatory")
            {
                StageName = "Burning battlefield";
                isHide = true;
            }
            else if (StageName == "another dimension")
            {
                StageName = "Giant baby's home";
                isHide = true;
            }

            // The player enters at Vector3.zero, and the slot's ArchiveID is passed along.
            LMapStatus.EnterGate(StageName, Vector3.zero, ArchiveID, false, isHide);

            #endregion
        }
    }

    /// <summary>
    /// 无存档
    /// </summary>
    /// <param name="name"></param>
    public void NoRecord(string name)
    {
        // Clearing StageName makes a later click take the new-save branch.
        ArchiveID = "";
        StageName = "";
        RecordName.text = name;
        GameModel.text = "";
        HaveRecordPanel.gameObject.SetActive(false);
        NewFileObj.gameObject.SetActive(true);
        (NewFileObj.GetComponent("Text") as Text).fontSize = 30;
        (NewFileObj.GetComponent("Text") as Text).text = LLanguageInfo.GetValue("ui_1467");
    }

    public void HaveRecord(string archiveID, string stageName, string name, string time, int diamon, double upgrade,
        string jobtitle, LicenseCupType cupType, GameModelType gameModel, int zm)
    {
        ArchiveID = archiveID;
        StageName = stageName;

        HaveRecordPanel.gameObject.SetActive(true);

        // The label shows the slot number counted from one: zm 0 reads as the ui_1590 text
        // followed by " 1".
        NewFileObj.gameObject.SetActive(true);
        (NewFileObj.GetComponent("Text") as Text).fontSize = 25;
        (NewFileObj.GetComponent("Text") as Text).text = LLanguageInfo.GetValue("ui_1590") + " " + (zm + 1);

        //存档名称
        RecordName.text = name;
        TimeObj.text = time;
        DiamonObj.text = diamon.ToString();
        // The percentage is truncated, not rounded: an upgrade of 0.456 gives (int)45.6 = 45,
        // shown after the ui_30 text as "45%".
        UpgradeObj.text = LLanguageInfo.GetValue("ui_30") + " " + (int)(upgrade * 100) + "%";
        JobtitleText.text = jobtitle;
        // The language key is "ui_" followed by the name of the enum value.
        GameModel.text = LLanguageInfo.GetValue("ui_" + gameModel);

        // None hides the title icon. Any other cup loads a sprite from Resources at "License/" +
        // name + "Cup", so a value X needs a sprite at License/XCup.
        if (cupType == LicenseCupType.None)
        {
            JobtitleImage.gameObject.SetActive(false);
        }
        else
        {
            JobtitleImage.gameObject.SetActive(true);
            JobtitleImage.sprite = Resources.Load<Sprite>("License/" + cupType + "Cup");
        }
    }
}
