/*
 * Drives the in-battle HUD: each frame it reads the current player status from LPlayerStatus and
 * mirrors gold, shortcut item, main and side weapons, keys, magic cores and installed chips into
 * the assigned UI objects. Init captures the gold widgets' rest positions and does one full
 * refresh. Update then animates gold changes, opens the full map on input, and re-runs the refresh
 * methods on frame-count throttles. Every refresh method fetches the player status itself and
 * returns early when it is null, except UpdataChip and UpdateInstallChips. The weapon and shortcut
 * refreshers are static, so other pages can reuse them on their own objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
/// <summary>
/// 游戏战斗UI页面
/// </summary>
public class Page_BattleUI : ContentPage
{
    /// <summary>
    /// 安装记忆碎片团体的数量
    /// </summary>
    private Dictionary<int, int> InstallChipsNum = new Dictionary<int, int>();
    /// <summary>
    /// Gold icon and gold count; both bounce when the gold value changes.
    /// </summary>
    public Image ImageMagic;
    public Text TextMagic;

    public GameObject ShortcutBarObj;
    public GameObject MainWeapon;
    public GameObject OtherWeapon1;
    public GameObject OtherWeapon2;
    public ListViewControl KeyList;
    public Control_BossHP BossHP;
    public Control_SplitPropsProcess SplitPropsProcess;
    public Transform InstallChipsGroupObj;
    public Text RedMagicText, GreenMagicText, PuperMagicText;

    /// <summary>
    /// boss战开始控制器
    /// </summary>
    public Control_BossBattleBegin BossBattleBegin;
    /// <summary>
    /// boss战结束控制器
    /// </summary>
    public Control_BossBattleEnd BossBattleEnd;

    /// <summary>
    /// Gold value seen on the previous frame; -1 means no frame has been read yet, so the first
    /// read never animates.
    /// </summary>
    private double PreMagic = -1f;

    /// <summary>
    /// Rest positions of the gold icon and text. The bounce tweens return to these values rather
    /// than to the current position, so an interrupted bounce cannot leave the widgets drifted.
    /// </summary>
    private Vector3 ImageMagicPos = Vector3.zero, TextMagicPos = Vector3.zero;

    // Use this for initialization
    protected override void Init()
    {
        base.Init();
        // Must run before Update can animate; Update skips all work while ImageMagicPos is still
        // zero.
        ImageMagicPos = ImageMagic.rectTransform.localPosition;
        TextMagicPos = TextMagic.rectTransform.localPosition;
        UpdateShortcutBarUI(ShortcutBarObj);
        UpdateMainWeaponUI(MainWeapon);
        UpdateOtherWeaponUI(1, OtherWeapon1);
        UpdateOtherWeaponUI(2, OtherWeapon2);
        UpdateMagicCoreUI();
    }
    private void OnEnable()
    {
        // Hides the shared UIBack object while the battle HUD is active; OnDisable shows it again.
        // The Unity bool check skips this when AppUI has not been created or was destroyed.
        if (AppUI.Instance)
        {
            AppUI.Instance.UIBack.SetActive(false);
        }
    }
    private void OnDisable()
    {
        if (AppUI.Instance)
        {
            AppUI.Instance.UIBack.SetActive(true);
        }
    }
    protected override void Free()
    {
        base.Free();

    }
    /// <summary>
    /// Countdown between gold bounces. It starts at 0, so the first change bounces immediately;
    /// later changes wait until 0.5 s have passed.
    /// </summary>
    private float MagicJumpTime;//金币弹跳时间
    // Update is called once per frame
    void Update()
    {
        IMRole CurrentPlayerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        if (CurrentPlayerStatus == null)
        {
            return;
        }

        if (ImageMagicPos == Vector3.zero)
            return;

        // Only counts down on frames where gold differs from the previous frame. For a single
        // change the first bounce fires on that frame, because the countdown is already at or
        // below zero.
        if (PreMagic != -1 && PreMagic != CurrentPlayerStatus.Gold)
        {
            MagicJumpTime -= Time.unscaledDeltaTime;
            if (MagicJumpTime <= 0f)
            {
                MagicJumpTime = 0.5f;
                Sequence gotMagicAni = DOTween.Sequence();
                // Each bounce rises 10 units over 0.2 s and falls back over 0.2 s, 0.4 s in total,
                // which fits inside the 0.5 s reset. SetUpdate(true) makes the tweens use unscaled
                // time, so they still play when Time.timeScale is 0.
                gotMagicAni.Append(TextMagic.rectTransform.DOLocalMoveY(TextMagicPos.y + 10f, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true));
                gotMagicAni.Append(TextMagic.rectTransform.DOLocalMoveY(TextMagicPos.y, 0.2f).SetEase(Ease.InQuart).SetUpdate(true));

                Sequence gotMagicAniBg = DOTween.Sequence();
                gotMagicAniBg.Append(ImageMagic.rectTransform.DOLocalMoveY(ImageMagicPos.y + 10f, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true));
                gotMagicAniBg.Append(ImageMagic.rectTransform.DOLocalMoveY(ImageMagicPos.y, 0.2f).SetEase(Ease.InQuart).SetUpdate(true));
            }
        }

        TextMagic.text = CurrentPlayerStatus.Gold.ToString();
        PreMagic = CurrentPlayerStatus.Gold;

        // Opens the full map only when no drama is playing and the map page is not already shown.
        if (!LGame.InDrama && !Page_MaxMap.IsShow && InputManager.HaveInput(InputCode.MiniMap, KeyPressType.Down, true))
        {
            AppUI.GetWindow<PagesWindow>("").ShowPage(typeof(Page_MaxMap).Name, false, false);
        }
        // Heavier refreshes run once every 30 frames, about twice a second at 60 fps.
        if (Time.frameCount % 30 == 0)
        {
            UpdataChip();
            UpdateMainWeaponUI(MainWeapon);
            UpdateShortcutBarUI(ShortcutBarObj);
            UpdateKeyList();
            UpdateMagicCoreUI();
        }

        //攻击间隔时间要小
        if (Time.frameCount % 5 == 0)
        {
            // Side weapons refresh every 5 frames so that the cooldown fill and countdown stay
            // smooth.
            UpdateOtherWeaponUI(1, OtherWeapon1);
            UpdateOtherWeaponUI(2, OtherWeapon2);
        }
    }

    /// <summary>
    /// 消耗品UI
    /// </summary>
    /// <param name="shortcutBarObj"></param>
    public static void UpdateShortcutBarUI(GameObject shortcutBarObj)
    {
        IMRole CurrentPlayerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        if (CurrentPlayerStatus == null)
        {
            return;
        }
        // Only the first shortcut entry is shown. With no entry, the fill is cleared and the count
        // shows 0.
        var shortcutKey = CurrentPlayerStatus.ShortcutKeyList.FirstOrDefault();
        if (shortcutKey == null)
        {
            shortcutBarObj.transform.Find("Image (4)").GetComponent<Image>().fillAmount = 0;
            shortcutBarObj.transform.Find("Image").Find("Text").GetComponent<Text>().text = "0";
        }
        else
        {
            // The fill works as an on/off indicator: 0 when none are left, 1 otherwise.
            if (shortcutKey.Num == 0)
                shortcutBarObj.transform.Find("Image (4)").GetComponent<Image>().fillAmount = 0;
            else
                shortcutBarObj.transform.Find("Image (4)").GetComponent<Image>().fillAmount = 1;
            shortcutBarObj.transform.Find("Image").Find("Text").GetComponent<Text>().text = shortcutKey.Num.ToString();
        }
    }

    /// <summary>
    /// 主武器
    /// </summary>
    /// <param name="mainWeaponObj"></param>
    public static void UpdateMainWeaponUI(GameObject mainWeaponObj)
    {
        IMRole CurrentPlayerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        if (CurrentPlayerStatus == null)
        {
            return;
        }
        // The icon appears only when an equipment entry sits in the Weapon slot; otherwise the
        // icon object is hidden.
        var weapon = CurrentPlayerStatus.EquipmentList.FirstOrDefault(p => p.Slot == EquipmentSlot.Weapon);
        if (weapon == null)
        {
            mainWeaponObj.transform.Find("Image (2)").gameObject.SetActive(false);
        }
        else
        {
            EProps weaponDB = LBase.Get<EProps>(weapon.PropsID);
            mainWeaponObj.transform.Find("Image (2)").gameObject.SetActive(true);
            mainWeaponObj.transform.Find("Image (2)").GetComponent<Image>().sprite = Resources.Load<Sprite>("PropsIcon/" + weaponDB.Icon);
        }
    }
    /// <summary>
    /// Last cast count for which the ready effect played, per side-weapon slot. These are static,
    /// so every caller of UpdateOtherWeaponUI shares them. -1 means nothing has been recorded.
    /// </summary>
    private static int OtherWeapon1CastCount = -1;
    private static int OtherWeapon2CastCount = -1;
    /// <summary>
    /// 副武器
    /// </summary>
    /// <param name="otherWeaponObj"></param>
    public static void UpdateOtherWeaponUI(int location, GameObject otherWeaponObj)
    {
        IMRole CurrentPlayerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        if (CurrentPlayerStatus == null)
        {
            return;
        }
        IMRoleOtherWeapon otherWeapon = null;
        // location 1 reads OtherWeaponList[0]; any other value reads OtherWeaponList[1].
        if (location == 1)
        {
            otherWeapon = CurrentPlayerStatus.OtherWeaponList[0];
        }
        else
        {
            otherWeapon = CurrentPlayerStatus.OtherWeaponList[1];
        }
        Transform coolDownTime = otherWeaponObj.transform.Find("Text (1)");
        
        // A PropsID of 0 means the slot is empty, and icon, charge count, cooldown fill and
        // countdown are all hidden.
        if (otherWeapon.PropsID == 0)
        {
            otherWeaponObj.transform.Find("Image (2)").gameObject.SetActive(false);
            otherWeaponObj.transform.Find("Image (3)").gameObject.SetActive(false);
            otherWeaponObj.transform.Find("Image").gameObject.SetActive(false);
            if (coolDownTime != null)
            {
                coolDownTime.gameObject.SetActive(false);
            }

        }
        else
        {
            EProps weaponDB = LBase.Get<EProps>(otherWeapon.PropsID);
            otherWeaponObj.transform.Find("Image (2)").gameObject.SetActive(true);
            otherWeaponObj.transform.Find("Image (2)").GetComponent<Image>().sprite = Resources.Load<Sprite>("PropsIcon/" + weaponDB.Icon);

            otherWeaponObj.transform.Find("Image").gameObject.SetActive(true);
            otherWeaponObj.transform.Find("Image").Find("Text").GetComponent<Text>().text = otherWeapon.CastCount.ToString();
            // The cooldown display appears only while charges are below the maximum.
            if (otherWeapon.CastCount < weaponDB.GetMaxCastCount())
            {
                otherWeaponObj.transform.Find("Image (3)").gameObject.SetActive(true);
                // Fill is the remaining cooldown fraction. For example, with a 10 s max and
                // CurrentCastTime 4, it is (10 - 4) / 10 = 0.6. A max of 0 gives a fill of 0
                // instead of dividing by zero.
                otherWeaponObj.transform.Find("Image (3)").GetComponent<Image>().fillAmount = weaponDB.GetMaxCastCoolTime() == 0 ? 0f : (weaponDB.GetMaxCastCoolTime() - otherWeapon.CurrentCastTime) / weaponDB.GetMaxCastCoolTime();
                // The countdown rounds up. With 6.0 s remaining it shows 6, and with 0.3 s
                // remaining it shows 1.
                int num = (int)Mathf.Ceil(weaponDB.GetMaxCastCoolTime() - otherWeapon.CurrentCastTime);
                if (coolDownTime != null)
                {
                    coolDownTime.gameObject.SetActive(true);
                    coolDownTime.GetComponent<Text>().text = num.ToString();
                }

                // Near the end of the recharge, with under 0.2 s left, the ready effect plays once
                // per cast count. A new count plays it again on the next recharge.
                if (weaponDB.GetMaxCastCoolTime() - otherWeapon.CurrentCastTime < 0.2f)
                {
                    if (location == 1 && OtherWeapon1CastCount != otherWeapon.CastCount)
                    {
                        OtherWeapon1CastCount = otherWeapon.CastCount;
                        Effect.PlayEffectByBindObj("UI_CD_01", otherWeaponObj);
                    }
                    else if (location == 2 && OtherWeapon2CastCount != otherWeapon.CastCount)
                    {
                        OtherWeapon2CastCount = otherWeapon.CastCount;
                        Effect.PlayEffectByBindObj("UI_CD_01", otherWeaponObj);
                    }
                }
            }
            else
            {
                // At full charges the current count is recorded, so reaching full does not trigger
                // the effect.
                if (location == 1)
                {
                    OtherWeapon1CastCount = otherWeapon.CastCount;
                }
                else if (location == 2)
                {
                    OtherWeapon2CastCount = otherWeapon.CastCount;
                }
                otherWeaponObj.transform.Find("Image (3)").gameObject.SetActive(false);
                if (coolDownTime != null)
                {
                    otherWeaponObj.transform.Find("Text (1)").gameObject.SetActive(false);
                }
            }
        }


    }

    /// <summary>
    /// buff list
    /// </summary>
    /// <param name="bufferListCtr"></param>
    public static void UpdateBufferList(Control_ListView bufferListCtr)
    {
        // Binds the player's status list directly to the "BufferItem" template. Unlike the other
        // refreshers, this method has no null check on the player.
        List<CharStatusRes> BufferList = LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>().m_CharStatusResList;
        bufferListCtr.BindData("BufferItem", BufferList);
    }

    /// <summary>
    /// 更新魔力核心UI
    /// </summary>
    public void UpdateMagicCoreUI()
    {
        IMRole CurrentPlayerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        if (CurrentPlayerStatus == null)
        {
            return;
        }
        // Sums the Num of every prop with ID 401 into RedMagicText. The parent object is hidden
        // when the total is 0. IDs 402 and 403 below feed PuperMagicText and GreenMagicText in the
        // same way.
        var redMagic = CurrentPlayerStatus.PropsList.Where(p => p.PropID == 401).ToList();
        if (redMagic != null)
        {
            if (redMagic.Sum(c => c.Num) > 0)
            {
                RedMagicText.text = redMagic.Sum(c => c.Num).ToString();
                RedMagicText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                RedMagicText.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            RedMagicText.transform.parent.gameObject.SetActive(false);
        }
        var PuperMagic = CurrentPlayerStatus.PropsList.Where(p => p.PropID == 402).ToList();
        if (PuperMagic != null)
        {
            if (PuperMagic.Sum(c => c.Num) > 0)
            {
                PuperMagicText.text = PuperMagic.Sum(c => c.Num).ToString();
                PuperMagicText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                PuperMagicText.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            PuperMagicText.transform.parent.gameObject.SetActive(false);
        }
        var GreenMagic = CurrentPlayerStatus.PropsList.Where(p => p.PropID == 403).ToList();
        if (GreenMagic != null)
        {
            if (GreenMagic.Sum(c => c.Num) > 0)
            {
                GreenMagicText.text = GreenMagic.Sum(c => c.Num).ToString();
                GreenMagicText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                GreenMagicText.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            GreenMagicText.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 更新钥匙显示
    /// </summary>
    public void UpdateKeyList()
    {
        IMRole CurrentPlayerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        if (CurrentPlayerStatus == null)
        {
            return;
        }
        // Shows every prop of type Key, one "KeyItem" per entry, each with its icon and count.
        var allKeys = CurrentPlayerStatus.PropsList.Where(p => p.Type == PropsType.Key).ToList();
        KeyList.BindData("KeyItem", allKeys, (transform, param) =>
        {
            EProps propsDB = LBase.Get<EProps>(param.PropID);
            transform.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("PropsIcon/" + propsDB.Icon);
            transform.transform.Find("Text").GetComponent<Text>().text = param.Num.ToString();
        }, true, false);

    }

    /// <summary>
    /// Despawns every chip item and rebuilds the whole chip group on each call, which happens every
    /// 30 frames from Update.
    /// </summary>
    public void UpdataChip()
    {
        IMRole CurrentPlayerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        var currentChip = CurrentPlayerStatus.PropsList.Where(p => p.Type == PropsType.Equipment && p.EquippedPart == EquipmentType.MChip && p.Num> 0).ToList();
        //清空之前的记忆碎片列表
        ClearInstallChips();
        UpdateInstallChips();
    }

    /// <summary>
    /// 清空安装记忆碎片列表
    /// </summary>
    private void ClearInstallChips()
    {
        // Iterates backwards so that children still to be visited keep their indices if Despawn
        // detaches each one from the group.
        for (int i = InstallChipsGroupObj.transform.childCount - 1; i >= 0; i--)
        {
            MultiObjectManager.Despawn(InstallChipsGroupObj.transform.GetChild(i));
        }
    }

    /// <summary>
    /// 更新已安装的记忆碎片列表
    /// </summary>
    private void UpdateInstallChips()
    {
        IMRole CurrentPlayerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        // Even rows start at x 85 and odd rows at x 58.2, so alternate rows are offset by 26.8 and
        // form a staggered grid.
        Vector2 initalLeftPos = new Vector2(85f, -65.7f);
        Vector2 initalRightPos = new Vector2(58.2f, -65.7f);
        int index = 0;
        //间隔X
        float spaceX = 54f;

        //间隔Y
        float spaceY = 60f;
        List<int> currentEquipChips = new List<int>();
        // One item per distinct chip PropsID, showing how many of that chip are installed.
        foreach (var item in CurrentPlayerStatus.ListMChips().GroupBy(c => c.PropsID))
        {
            currentEquipChips.Add(item.Key);
            bool isChange = false;
            // InstallChipsNum remembers each chip's count from the previous rebuild. isChange is
            // true when the chip is new or its count differs, and Show receives this flag.
            if (InstallChipsNum.ContainsKey(item.Key))
            {
                if (InstallChipsNum[item.Key] != item.Count())
                {
                    InstallChipsNum[item.Key] = item.Count();
                    isChange = true;
                }
            }
            else
            {
                InstallChipsNum.Add(item.Key, item.Count());
                isChange = true;
            }
            // There are 8 items per row. index / 8 is integer division, so the Ceil has no effect.
            // For example, index 9 gives col 1 and row 1 (an odd row), so x = 1 * 53 + 58.2 =
            // 111.2 and y = 1 * -46.3 - 65.7 = -112.
            int col = index % 8;
            int row = (int)Mathf.Ceil(index / 8);
            Vector2 R1 = Vector2.zero;
            //第一三五行
            if (row % 2 == 0) { R1 = new Vector2(col * 53 + initalLeftPos.x, row * -46.3f + initalLeftPos.y); }
            //第二四行
            else { R1 = new Vector2(col * 53 + initalRightPos.x, row * -46.3f + initalRightPos.y); }
            Transform go = MultiObjectManager.Spawn("InstallChipShrinkItem", InstallChipsGroupObj.transform);
            // The item is named after its PropsID.
            go.name = item.Key.ToString();
            EProps chipDB = LBase.Get<EProps>(item.Key);
            go.GetComponent<Control_InstallChipShrinkItem>().Show(chipDB.Icon, item.Count(), isChange);
            go.GetComponent<RectTransform>().anchoredPosition = R1;
            // Each item is sized to the spacing values, 54 x 60.
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(spaceX, spaceY);
            index++;
        }
        // Removes counts for chips no longer installed, so a chip installed again later is flagged
        // as changed. Keys are copied first because removing entries while enumerating a
        // Dictionary throws.
        foreach (var item in new List<int>(InstallChipsNum.Keys))
        {
            if (!currentEquipChips.Contains(item))
            {
                InstallChipsNum.Remove(item);
            }
        }
    }

}

public class ChipsNumItem
{
    public int Num { get; set; }
    public bool IsChange { get; set; }
}
