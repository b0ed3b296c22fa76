/*
 * A settings page that uses a tab strip to switch between four tables: general settings, graphics,
 * handle and keyboard. Init sets up the tab strip and binds each row of SetTable and GraphicsTable
 * to the current GameSettingManager values. It also turns off the gate camera's
 * AmplifyOcclusionEffect while the page is open. Each row control reports a change through
 * OnNumberChanged or OnTextChanged, passing itself as sender. The sender's GameObject name selects
 * the setting, which is written and saved at once. Cancel closes the page, calls
 * LGameSetting.ReadSetting and turns the occlusion effect back on.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using Lemon;

public class Page_System : ContentPage
{ 
    /// <summary>
    /// The tab strip; whenever its selection changes, OnTabItemChanged shows the matching table.
    /// </summary>
    public Control_PressToMove SystemTab;

    public Control_PressToMove SetTable;

    public Control_PressToMove GraphicsTable;

    public Control_PressToMove KeyboardTable;

    public Control_PressToMove HandleTable;
 	/// <summary>
 	/// Enter and key-move sounds are switched off on the tab strip because OnTabItemChanged plays
 	/// its own cursor sound on every change. The strip starts with focus.
 	/// </summary>
 	protected override void Init()
	{
	    base.Init();
        SystemTab.PlayEnterDownSound = false;
        SystemTab.PlayKeyMoveDownSound = false;
        SystemTab.ContinuedPress = false;
        SystemTab.SetFocus(true);
        SystemTab.OnSelectedChanged = this.OnTabItemChanged;
        this.BindSetTable();
        this.BindGraphicsTable();
        // This stays off while the page is open and is re-enabled in Update when the page is
        // cancelled.
        LWeather.GetGateCamera().GetComponent<AmplifyOcclusionEffect>().enabled = false;
    }

	protected override void Free()
	{
		base.Free();
	}

    void Update()
    {
        // Cancel is honoured only while Control_PressToMove.CanPressMove is true. The row handlers
        // have already saved every change before ReadSetting is called here.
        if ( Control_PressToMove.CanPressMove && InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down) )
        {
            AppUI.GetWindow<PagesWindow>().ClosePage();
            LGameSetting.ReadSetting();
            LWeather.GetGateCamera().GetComponent<AmplifyOcclusionEffect>().enabled = true;
        }
            
    }




    /// <summary>
    /// Each row is found by child name under SetTable, and the handlers use the same name to pick
    /// the setting. Renaming a child therefore breaks both the lookup here and the dispatch there.
    /// </summary>
    private void BindSetTable()
    {
        // The volume rows report back through OnNumberChanged, which saves each value and re-reads
        // the settings straight away.
        this.SetTable.transform.Find("mainvolume").GetComponent<Control_SetTableRowFloat>().SetData(
            (float)GameSettingManager.Instance.GameSetting.MainVolume,
                         OnNumberChanged);
        this.SetTable.transform.Find("musicvolume").GetComponent<Control_SetTableRowFloat>().SetData(
            (float)GameSettingManager.Instance.GameSetting.MusicVolume,
                       OnNumberChanged);
        this.SetTable.transform.Find("effectvolume").GetComponent<Control_SetTableRowFloat>().SetData(
            (float)GameSettingManager.Instance.GameSetting.EffetVolume,
                         OnNumberChanged);

        // Boolean settings are shown as two-option rows. true maps to "ui_yes" and false to
        // "ui_no", and OnTextChanged treats any text other than "ui_yes" as false.
        List<string> voidObjlist_true_false = new List<string> { "ui_yes", "ui_no" };
        string handleshakingStr = (GameSettingManager.Instance.GameSetting.ShakeTheHandle ? "ui_yes" : "ui_no");
        this.SetTable.transform.Find("handleshaking").GetComponent<Control_SetTableRowEnum>().SetData(
            handleshakingStr,
                        voidObjlist_true_false,
                         this.OnTextChanged);

        // The language options come from LLanguageInfo.ListAllLanguage, and the stored Language
        // string is passed as the current choice.
        List<string> languagelist = LLanguageInfo.ListAllLanguage();
        this.SetTable.transform.Find("language").GetComponent<Control_SetTableRowEnum>().SetData(
            GameSettingManager.Instance.GameSetting.Language,
            languagelist, this.OnTextChanged);

        // The voice language is offered only the two codes in this list; the current value comes
        // from GetLanguageSound().
        List<string> languageSoundList = new List<string> { "en", "ja" };
        this.SetTable.transform.Find("languageSound").GetComponent<Control_SetTableRowEnum>().SetData(
            GameSettingManager.Instance.GameSetting.GetLanguageSound(),
            languageSoundList, this.OnTextChanged);
    }

    private void BindGraphicsTable()
    {
        // The options are "W*H" strings. The current value is built the same way, so a width of
        // 1920 and a height of 1080 give "1920*1080".
        List<string> voidObjlist_1080p4k = new List<string>
        {
            "3840*2160", "2560*1440", "1920*1080",
            "1600*900", "1366*768", "1280*720", "1024*576"
        };
        string resolutionStr = GameSettingManager.Instance.GameSetting.ResolutionRatioW + "*" + GameSettingManager.Instance.GameSetting.ResolutionRatioH;
        this.GraphicsTable.transform.Find("resolution").GetComponent<Control_SetTableRowEnum>().SetData(resolutionStr, voidObjlist_1080p4k, this.OnTextChanged);

        List<string> voidObjlist_Yes_false = new List<string> { "ui_full", "ui_window" };
        string displaymodeStr = (GameSettingManager.Instance.GameSetting.FullScreen ? "ui_full" : "ui_window");
        this.GraphicsTable.transform.Find("displaymode").GetComponent<Control_SetTableRowEnum>().SetData(displaymodeStr, voidObjlist_Yes_false, this.OnTextChanged);

        List<string> voidObjlist_quality = new List<string> {
            "ui_Fastest","ui_Fast","ui_Simple","ui_Good","ui_Beautiful","ui_Fantastic"
        };
        // Quality keys are "ui_" plus the QualityLevel name, so Good becomes "ui_Good".
        // OnTextChanged strips the prefix and parses the name back.
        string qualityStr = "ui_"+GameSettingManager.Instance.GameSetting.GraphicsQuality.ToString();
        this.GraphicsTable.transform.Find("quality").GetComponent<Control_SetTableRowEnum>().SetData(qualityStr, voidObjlist_quality, this.OnTextChanged);

        List<string> voidObjlist_true_false = new List<string> { "ui_yes", "ui_no" };
        // The row named "ssao" is bound to the SSHO field.
        string ssaoStr = (GameSettingManager.Instance.GameSetting.SSHO ? "ui_yes" : "ui_no");
        this.GraphicsTable.transform.Find("ssao").GetComponent<Control_SetTableRowEnum>().SetData(ssaoStr, voidObjlist_true_false, this.OnTextChanged);

        string syncStr = (GameSettingManager.Instance.GameSetting.isVBlank ? "ui_yes" : "ui_no");
        this.GraphicsTable.transform.Find("sync").GetComponent<Control_SetTableRowEnum>().SetData(syncStr, voidObjlist_true_false, this.OnTextChanged);

        List<string> voidObjlist_antialiasing = new List<string> {
            "0x","2x","4x","8x"
        };
        // Antialiasing is shown as the integer plus "x", so 4 becomes "4x". The handler removes
        // the "x" to get 4 back.
        this.GraphicsTable.transform.Find("antialiasing").GetComponent<Control_SetTableRowEnum>().SetData(GameSettingManager.Instance.GameSetting.AntiAliasing.ToString()+"x", voidObjlist_antialiasing, this.OnTextChanged);
    }

    /// <summary>
    /// Exactly one of the four tables ends up active and focused. An item name other than the four
    /// checked here changes nothing except playing the sound.
    /// </summary>
    void OnTabItemChanged(GameObject tab,GameObject item)
    {
        Sound.PlayUISoundClip("UI_Cursor_move", 0, "SoundClips/UISoundClips/");
        if (item.name == "set")
        {
            // Tables are activated by child-name lookup but focused through the serialized fields,
            // so both must refer to the same objects.
            this.transform.Find("SetTable").gameObject.SetActive(true);
            this.transform.Find("GraphicsTable").gameObject.SetActive(false);
            this.transform.Find("HandleTable").gameObject.SetActive(false);
            this.transform.Find("KeyboardTable").gameObject.SetActive(false);

            GraphicsTable.SetFocus(false);
            SetTable.SetFocus(true);
            KeyboardTable.SetFocus(false);
            HandleTable.SetFocus(false);

        }
        else if (item.name == "graphice")
        {
            this.transform.Find("SetTable").gameObject.SetActive(false);
            this.transform.Find("GraphicsTable").gameObject.SetActive(true);
            this.transform.Find("HandleTable").gameObject.SetActive(false);
            this.transform.Find("KeyboardTable").gameObject.SetActive(false);

            GraphicsTable.SetFocus(true);
            SetTable.SetFocus(false);
            KeyboardTable.SetFocus(false);
            HandleTable.SetFocus(false);
        }else if (item.name == "handle")
        {
            this.transform.Find("SetTable").gameObject.SetActive(false);
            this.transform.Find("GraphicsTable").gameObject.SetActive(false);
            this.transform.Find("HandleTable").gameObject.SetActive(true);
            this.transform.Find("KeyboardTable").gameObject.SetActive(false);

            GraphicsTable.SetFocus(false);
            SetTable.SetFocus(false);
            KeyboardTable.SetFocus(false);
            HandleTable.SetFocus(true);
        }
        else if (item.name == "keyboard")
        {
            this.transform.Find("SetTable").gameObject.SetActive(false);
            this.transform.Find("GraphicsTable").gameObject.SetActive(false);
            this.transform.Find("HandleTable").gameObject.SetActive(false);
            this.transform.Find("KeyboardTable").gameObject.SetActive(true);

            GraphicsTable.SetFocus(false);
            SetTable.SetFocus(false);
            KeyboardTable.SetFocus(true);
            HandleTable.SetFocus(false);
        }
    }

    /// <summary>
    /// Unlike most text rows, each volume change is followed by LGameSetting.ReadSetting as well as
    /// Save.
    /// </summary>
    void OnNumberChanged(GameObject sender, float num)
    {
        if (sender.name == "mainvolume")
        {
            GameSettingManager.Instance.GameSetting.MainVolume = num;
            GameSettingManager.Instance.Save();
            LGameSetting.ReadSetting();
        }else if (sender.name == "musicvolume")
        {
            GameSettingManager.Instance.GameSetting.MusicVolume = num;
            GameSettingManager.Instance.Save();
            LGameSetting.ReadSetting();
        }
        else if (sender.name == "effectvolume")
        {
            GameSettingManager.Instance.GameSetting.EffetVolume = num;
            GameSettingManager.Instance.Save();
            LGameSetting.ReadSetting();
        }
    }

    /// <summary>
    /// Unlike volume changes, most of these branches only save; language and voice changes also
    /// reload the texts and rerun Init.
    /// </summary>
    void OnTextChanged(GameObject sender,string text)
    {
        if (sender.name == "handleshaking")
        {
            if (text == "ui_yes")
                GameSettingManager.Instance.GameSetting.ShakeTheHandle = true;
            else
                GameSettingManager.Instance.GameSetting.ShakeTheHandle = false;
            GameSettingManager.Instance.Save();
        }else if(sender.name == "language")
        {
            // Changing the language reloads every Control_TextLanguage. Init then runs again,
            // which rebinds both tables and the tab handler to the saved values.
            GameSettingManager.Instance.GameSetting.Language = text;
            Control_TextLanguage.ReloadAll();
            GameSettingManager.Instance.Save();
            this.Init();
        }
        else if (sender.name == "languageSound")
        {
            GameSettingManager.Instance.GameSetting.LanguageSound =text;
            Control_TextLanguage.ReloadAll();
            GameSettingManager.Instance.Save();
            this.Init();
        }else if (sender.name == "resolution")
        {
            // "2560*1440" splits into a width of 2560 and a height of 1440; the values are only
            // saved, not applied here.
            GameSettingManager.Instance.GameSetting.ResolutionRatioW = (text.Split('*')[0]).ToInt();
            GameSettingManager.Instance.GameSetting.ResolutionRatioH = (text.Split('*')[1]).ToInt();
            GameSettingManager.Instance.Save();
        }else if (sender.name == "displaymode")
        {
            if (text == "ui_full")
                GameSettingManager.Instance.GameSetting.FullScreen = true;
            else
                GameSettingManager.Instance.GameSetting.FullScreen = false;
            GameSettingManager.Instance.Save();
        }else if (sender.name == "quality")
        {
            // Enum.Parse throws on a name QualityLevel does not define. The options bound in
            // BindGraphicsTable are all "ui_" plus a defined name.
            GameSettingManager.Instance.GameSetting.GraphicsQuality = (QualityLevel)(System.Enum.Parse(typeof(QualityLevel), text.Replace("ui_","")));
            
            GameSettingManager.Instance.Save();
        }else if (sender.name == "ssao")
        {
            if (text == "ui_yes")
                GameSettingManager.Instance.GameSetting.SSHO = true;
            else
                GameSettingManager.Instance.GameSetting.SSHO = false;
            GameSettingManager.Instance.Save();
        }
        else if (sender.name == "sync")
        {
            if (text == "ui_yes")
                GameSettingManager.Instance.GameSetting.isVBlank = true;
            else
                GameSettingManager.Instance.GameSetting.isVBlank = false;
            GameSettingManager.Instance.Save();
        }
        else if (sender.name == "antialiasing")
        {
            // "8x" becomes 8 once the "x" is removed.
            GameSettingManager.Instance.GameSetting.AntiAliasing = (text.Replace("x", "")).ToInt();
            GameSettingManager.Instance.Save();
        }
    }
}
