/*
 * Draws the player's head panel: name and license badge, an HP bar that flashes below 40 percent,
 * a mana bar with dividers, plus the shortcut bar and weapon slots. Each OnEnable runs Init, which
 * reads the current status once, passes it to UpdatePlayer, UpdateHP and UpdateMagic, then lets
 * Page_BattleUI fill the shortcut and weapon objects. The three Update methods are public and can
 * also be called alone with a newer status.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Control_PlayerHead : ObjectBase
{
    public Text PlayerName;             //玩家英雄名称
    public Image ImageStar;           //玩家英雄名称5边上的证书等级标志
    public Text TextLicenseName;        //爬塔英雄等级名称
    public Text TextBoold;              //血量
    public Image ImageBloodGreen;      //血量
    public Image ImageBloodLight;      //血量上的白亮
    public Image ImageMagic;           //法力值
    public Image ImageMagicFull;       //法力值满额
    public GameObject ShortcutBarObj;
    public GameObject MainWeapon;
    public GameObject OtherWeapon1;
    public GameObject OtherWeapon2;
    public Sprite SpriteGoldStar;      //金星
    public Sprite SpriteSilverStar;    //银星
    public Sprite SpriteCopperStar;    //铜星

    public GameObject PowSplitTemplated;    //魔法值等分模板

    private void OnEnable()
    {
        Init();
    }

    /// <summary>
    /// Runs on every enable, so the panel is redrawn from the latest status each time it is shown.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        UpdatePlayer(playerStatus);
        UpdateHP(playerStatus);
        UpdateMagic(playerStatus);

        Page_BattleUI.UpdateShortcutBarUI(ShortcutBarObj);
        Page_BattleUI.UpdateMainWeaponUI(MainWeapon);
        Page_BattleUI.UpdateOtherWeaponUI(1, OtherWeapon1);
        Page_BattleUI.UpdateOtherWeaponUI(2, OtherWeapon2);
    }

    public void UpdatePlayer(IMRole playerStatus)
    {
        PlayerName.text = playerStatus.NickName;
        IMRoleLicense roleLicense = playerStatus.GetLastLicense();
        // Without a license the star and license name are hidden and nothing else is set.
        if (roleLicense == null)
        {
            ImageStar.gameObject.SetActive(false);
            TextLicenseName.gameObject.SetActive(false);
            return;
        }

            ImageStar.gameObject.SetActive(true);
            TextLicenseName.gameObject.SetActive(true);
            // Only Copper, Silver and Gold set a sprite; any other cup type keeps the star's
            // earlier sprite.
            if (roleLicense.CupType == LicenseCupType.Copper)
            {
                ImageStar.sprite = SpriteCopperStar;
            }
            else if (roleLicense.CupType == LicenseCupType.Silver)
            {
                ImageStar.sprite = SpriteSilverStar;
            }
            else if (roleLicense.CupType == LicenseCupType.Gold)
            {
                ImageStar.sprite = SpriteGoldStar;
            }
            TextLicenseName.text = LLanguageInfo.GetValue(roleLicense.Entity().Name);
    }

    public void UpdateHP(IMRole playerStatus)
    {
        TextBoold.text = playerStatus.CurHP + "/" + playerStatus.FightAttribute.LifeLimit;
        // The float cast makes the division fractional: 30 HP of 100 gives 0.3, which is under 0.4
        // and starts the flash.
        ImageBloodGreen.fillAmount = (float)playerStatus.CurHP / playerStatus.FightAttribute.LifeLimit;
        if (ImageBloodGreen.fillAmount < 0.4f)
        {
            // The flash starts only while the light is hidden, so repeated calls at low HP do not
            // stack looping fades.
            if (ImageBloodLight.gameObject.activeInHierarchy == false)
            {
                ImageBloodLight.gameObject.SetActive(true);
                ImageBloodLight.color = new Color(ImageBloodLight.color.r, ImageBloodLight.color.g, ImageBloodLight.color.b, 1);

                ImageBloodLight.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
            }
        }
        else
        {
            // Killing the tween ends the endless yoyo loop before the light is hidden.
            ImageBloodLight.DOKill();
            ImageBloodLight.gameObject.SetActive(false);
        }
    }

    public void UpdateMagic(IMRole playerStatus)
    {
        ImageMagic.fillAmount = (float)playerStatus.CurMP / playerStatus.FightAttribute.EnergyLimit;
        if (playerStatus.CurMP >= playerStatus.FightAttribute.EnergyLimit)
        {
            ImageMagicFull.gameObject.SetActive(true);
        }
        else
        {
            ImageMagicFull.gameObject.SetActive(false);
        }

        // Dividers from earlier calls are the template's siblings; all but the template are
        // destroyed before rebuilding.
        for (int i = 0; i < PowSplitTemplated.transform.parent.childCount; i++)
        {
            Transform child = PowSplitTemplated.transform.parent.GetChild(i);
            if (child != PowSplitTemplated.transform)
            {
                Utility.Destroy(child.gameObject);
            }
        }

        // Segments are 60 energy each and dividers sit between them: a limit of 180 makes 3
        // segments and 2 dividers, 150 truncates to 2 segments and 1 divider.
        int powSplitCount = (int)(playerStatus.FightAttribute.EnergyLimit / 60);
        for (int n = 0; n < powSplitCount - 1; n++)
        {
            GameObject powSplit = GameObject.Instantiate(PowSplitTemplated);
            powSplit.SetActive(true);
            powSplit.transform.SetParent(PowSplitTemplated.transform.parent);
            powSplit.transform.Find("Image (1)").gameObject.SetActive(true);
        }
    }

}
