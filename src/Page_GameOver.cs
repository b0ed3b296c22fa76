/*
 * Shows the game-over summary from a GameOverData page parameter and mutes all audio while it is
 * open. Cancel restores the volume, closes the gate and returns to the main menu by loading the
 * "main" scene. Enter restores the volume and re-enters play: Roguelike mode goes to "StarRiver
 * town", and Story mode goes to the saved map. Four of the Story maps are replaced by another map
 * and entered with needToBornPosition set to true.
 */
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 页面
/// </summary>
public class Page_GameOver : ContentPage
{

    public Text ArrivalsAddress;        // 到达地区
    public Text UseTime;                // 关卡用时
    public Text KilledNum;              // 击杀总计
    public Text CurrentGold;            // 战金
    public Text LicenseName;            // 特许证类型
    public Image LicenseIcon;         // 特许证奖杯
    public Text LoseInfo;             // 为了扭转局势而损失的次数

    protected override void Init()
    {
        base.Init();
        // The volume stays at 0 until Cancel or Enter sets it back to 1, whatever it was before.
        AudioListener.volume = 0f;
        UIUtility.OpenWindow(true);
        // The caller must pass a GameOverData as the page parameter; each field fills one text.
        var data = GetPar<GameOverData>();
        ArrivalsAddress.text = data.ArrivalsAddress;
        UseTime.text = data.UseTime;
        KilledNum.text = data.KilledNum.ToString();
        CurrentGold.text = data.CurrentGold.ToString();

        LicenseName.text = LLanguageInfo.GetValue(data.LicenseName);
        // An Unknown cup hides the icon. Any other type loads the sprite "License/<type>Cup".
        if (data.LicenseCupType != LicenseCupType.Unknown)
        {
            // 显示特许证奖杯
            LicenseIcon.sprite = Resources.Load<Sprite>("License/" + data.LicenseCupType + "Cup");
        }
        else
        {
            LicenseIcon.gameObject.SetActive(false);
        }
        // The localized "ui_1172" string receives LoseGold as {0} and LoseChip as {1}. The text is
        // hidden in Story mode.
        LoseInfo.text = string.Format(LLanguageInfo.GetValue("ui_1172"), data.LoseGold, data.LoseChip);
        if (StatusManager.Instance.GStatus.GameModel == GameModelType.Story)
        {
            LoseInfo.gameObject.SetActive(false);
        }
        else
        {
            LoseInfo.gameObject.SetActive(true);
        }
    }
    protected override void Free()
    {
        base.Free();
    }
    private void Update()
    {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down))
        {
            AudioListener.volume = 1f;
            // 强制关闭界面
            LGateShare.Instance.CloseGate();
            UIUtility.CloseWindow(true);
            AppUI.Instance.UIBack.SetActive(true);//打开白色背景
            // Setting IsNewOpen makes Page_Main schedule its four-second delay before the menu
            // accepts a key.
            AppUI.GetPage<Page_Main>().IsNewOpen = true;
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_Main");
            SceneManager.LoadSceneAsync("main");
        }
        // This is checked independently of Cancel, so both can run in the same frame. In modes
        // other than Roguelike and Story, Enter closes the window but enters no gate.
        if (InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Down))
        {
            AudioListener.volume = 1f;
            // 强制关闭界面
            UIUtility.CloseWindow(true);
            AppUI.Instance.UIBack.SetActive(true);//打开白色背景
            var gameStatusId = StatusManager.Instance.GStatus.ID;
            if (StatusManager.Instance.GStatus.GameModel == GameModelType.Roguelike)
                LMapStatus.EnterGate("StarRiver town",statusID: gameStatusId);//传送到原地
            else if (StatusManager.Instance.GStatus.GameModel == GameModelType.Story)
            {

                // The current save ID must exist in the game list, or FirstOrDefault gives null
                // and this line throws.
                var mapName = StatusManager.Instance.GetGameList().FirstOrDefault(c => c.ID == gameStatusId).MapName;
                bool isBoss = false;

                // Each of these four map names is swapped for another map and also sets isBoss,
                // which is passed as needToBornPosition.
                if (mapName == "Shadowland")
                {
                    mapName = "Desperateplace_sewer";
                    isBoss = true;
                }
                if (mapName == ("Devil\'s room"))
                {
                    mapName = "Distant_capital";
                    isBoss = true;
                }
                if (mapName == ("Death Purgatory"))
                {
                    mapName = "Burning battlefield";
                    isBoss = true;
                }
                if (mapName == ("another dimension"))
                {
                    mapName = "Giant baby\'s home";
                    isBoss = true;
                }

                //穿越到原地
                LMapStatus.EnterGate(mapName, statusID: gameStatusId, needToBornPosition: isBoss);

            }
        }
    }
}

/// <summary>
/// Holds the values the page shows; it is filled by the caller and read only in Init.
/// </summary>
public class GameOverData
{
    // 到达星区
    public string ArrivalsAddress { get; set; }
    // 关卡用时
    public string UseTime { get; set; }
    // 击杀总数
    public int KilledNum { get; set; }
    // 战金
    public int CurrentGold { get; set; }
    // 特许证
    public string LicenseName { get; set; }
    // 特许证奖杯类型
    public LicenseCupType LicenseCupType { get; set; }
    // 穿越扭转局势损失的战金
    public int LoseGold { get; set; }
    // 穿越扭转局势损失的筹码
    public int LoseChip { get; set; }
}
