/*
 * Shows an info panel over a world prop and maps the interaction key to tap-to-take and
 * hold-to-sell. ShowProps binds the panel to a target that carries a PropsTrigger, fills the info
 * control and posts a key hint in the tips window. FixedUpdate keeps the panel placed over the
 * target on screen. While the game runs, Update reads the key each frame: a short release takes,
 * buys or swaps the prop, and a hold past 1.3 s sells it for a fifth of its price. Hide clears the
 * target, which stops both updates from acting.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PropInfoBoxWindow : WindowBase
{
    public Control_PropInfo CtrPropInfo;

    public Transform ContentObj;

    public Transform OtherObj;

    public Transform JtObj;

    /// <summary>
    /// The prop the panel follows. When it is null or inactive, FixedUpdate, Update and ShowContent
    /// do nothing.
    /// </summary>
    public GameObject TargetObj = null;

    /// <summary>
    /// Set once this window has put the not-enough-gold tip up, so HideNotEnoughDiamon hides only a
    /// tip it showed.
    /// </summary>
    private bool isShowTipsBox = false;

    /// <summary>
    /// Seconds the interaction key has been held. It is reset to zero on release frames.
    /// </summary>
    private float pressTime = 0f;

    private void FixedUpdate()
    {
        if (!TargetObj)
        {
            return;
        }
        if (!TargetObj.activeInHierarchy)
        {
            return;
        }
        UpdatePosition();
    }

    private void Update()
    {
        if (!base.gameObject.activeInHierarchy)
        {
            return;
        }
        if (LGame.IsStop || LGame.IsPaused)
        {
            return;
        }
        if (!TargetObj)
        {
            return;
        }
        if (!TargetObj.activeInHierarchy)
        {
            return;
        }
        EGate myGate = LMapStatus.GetCurrentGateController().MyGate;
        PropsTrigger ptrigger = TargetObj.GetComponent<PropsTrigger>();
        // Under 0.3 s the hold counts as a tap and no bar shows. From 0.3 to 1.3 s the sell bar
        // shows if the prop is sellable and not a shop item. Past 1.3 s the prop is sold. In a
        // teach gate this branch is never entered, so only the release path runs.
        if (InputManager.HaveInput(InputCode.GameInteraction, KeyPressType.Press) && !myGate.IsTeachGate)
        {
            pressTime += Time.deltaTime;
            if ((double)pressTime < 0.3)
            {
                AppUI.GetPage<Page_BattleUI>().SplitPropsProcess.Hide();
            }
            else if ((double)pressTime > 1.3)
            {
                AppUI.GetPage<Page_BattleUI>().SplitPropsProcess.Hide();
                PropToGold();
                ptrigger.TriggerSaveStatus();
                // Returning here skips the tip refresh on the frame of the sale.
                return;
            }
            else if (ptrigger.Props.AllowSell && !ptrigger.IsItForSale)
            {
                AppUI.GetPage<Page_BattleUI>().SplitPropsProcess.Show(1.3f);
            }
        }
        else
        {
            // A release acts only if the hold stayed under 0.3 s. The cast checks that the target
            // really has a PropsTrigger.
            if (pressTime < 0.3f && InputManager.HaveInput(InputCode.GameInteraction, KeyPressType.Up) && (bool)ptrigger)
            {
                IMRole currentRoleInfo = LPlayerStatus.GetCurrentPlayerStatus();
                // If the player can't afford a shop item, the hint shows and the return skips the
                // bar hide and pressTime reset for this frame.
                if (ptrigger.IsItForSale && (double)currentRoleInfo.Gold < (double)ptrigger.Props.SellPrice)
                {
                    AppUI.GetWindow<HintBoxWindow>().Show(LLanguageInfo.GetValue("ui_1181"));
                    return;
                }
                // Chips and other weapons open a swap page, passing this window and the shop flag;
                // other props are picked up directly. When the chip page finishes, it closes the
                // window, resumes the game and closes the page.
                if (ptrigger.Props.EquippedPart == EquipmentType.MChip)
                {
                    AppUI.GetWindow<PagesWindow>().ShowPage("Page_MchipChage", false, ptrigger.Props.ID, this, ptrigger.IsItForSale);
                    AppUI.GetPage<Page_MChipsChange>().OnChangeFinished = delegate
                    {
                        UIUtility.CloseWindow(false);
                        LGame.Run();
                        AppUI.GetWindow<PagesWindow>().ClosePage();
                    };
                }
                else if (ptrigger.Props.Type == PropsType.OtherWeapon)
                {
                    AppUI.GetWindow<PagesWindow>().ShowPage("Page_WeaponChage", false, ptrigger.Props.ID, this, ptrigger.IsItForSale);
                }
                else
                {
                    ptrigger.PickProps(ptrigger.IsItForSale);
                }
            }
            AppUI.GetPage<Page_BattleUI>().SplitPropsProcess.Hide();
            pressTime = 0f;
        }
        ShowNotEnoughDiamon();
    }

    /// <summary>
    /// Puts up the red tip while the target is a shop item priced above the player's gold, and
    /// hides it once the player can pay. Targets that are not for sale leave the tip as it is.
    /// </summary>
    private void ShowNotEnoughDiamon()
    {
        if (!TargetObj)
        {
            return;
        }
        PropsTrigger ptrigger = TargetObj.GetComponent<PropsTrigger>();
        IMRole currentRoleInfo = LPlayerStatus.GetCurrentPlayerStatus();
        if (ptrigger != null && ptrigger.IsItForSale)
        {
            if ((double)currentRoleInfo.Gold < (double)ptrigger.Props.SellPrice)
            {
                AppUI.GetWindow<TipsBoxWindow>().Show(InputCode.None, LLanguageInfo.GetValue("ui_1181"), Color.red);
                isShowTipsBox = true;
            }
            else
            {
                HideNotEnoughDiamon();
            }
        }
    }

    private void HideNotEnoughDiamon()
    {
        if (isShowTipsBox)
        {
            AppUI.GetWindow<TipsBoxWindow>().Hide();
            isShowTipsBox = false;
        }
    }

    public void ShowProps(GameObject target, int propsid)
    {
        // Repeating the current target, or any call while a UI is open, does nothing. The target
        // is stored before the null and active checks, so a null target still replaces the old
        // one.
        if (TargetObj == target)
        {
            return;
        }
        if (LGame.IsUIOpen)
        {
            return;
        }
        TargetObj = target;
        if (!TargetObj)
        {
            return;
        }
        if (!TargetObj.activeInHierarchy)
        {
            return;
        }
        base.gameObject.SetActive(value: true);
        UpdatePosition();
        ShowContent(isshow: true);
        CtrPropInfo.ShowProps(propsid);
        EProps props = LBase.Get<EProps>(propsid);
        PropsTrigger ptrigger = TargetObj.GetComponent<PropsTrigger>();
        if (props.AllowSell && !ptrigger.IsItForSale && !LMapStatus.GetCurrentGateController().MyGate.IsTeachGate)
        {
            // The sale value is a fifth of SellPrice rounded down; for example, 47 gives
            // floor(9.4) = 9. PropToGold uses the same formula, so the hint matches the gold paid.
            float sellgold = Mathf.Floor((float)((double)props.SellPrice * 0.2));
            AppUI.GetWindow<TipsBoxWindow>().Show(InputCode.GameInteraction, LLanguageInfo.GetValue("Tips_46000001_Content"), Color.white, null, LLanguageInfo.GetValue("ui_12964") + " +" + sellgold);
        }
        else
        {
            AppUI.GetWindow<TipsBoxWindow>().Show(InputCode.GameInteraction, LLanguageInfo.GetValue("Tips_46000001_Content"), Color.white);
        }
    }

    /// <summary>
    /// Toggles the panel and its pointer and fades their images over 0.2 s. The fade uses
    /// independent update, so it runs at any time scale.
    /// </summary>
    public void ShowContent(bool isshow)
    {
        if (!TargetObj)
        {
            return;
        }
        if (!TargetObj.activeInHierarchy)
        {
            return;
        }
        if (isshow)
        {
            ContentObj.gameObject.SetActive(value: true);
            JtObj.gameObject.SetActive(value: true);
            ContentObj.Find("PropInfo").GetComponent<Image>().DOFade(1f, 0.2f).SetUpdate(isIndependentUpdate: true);
            JtObj.GetComponent<Image>().DOFade(1f, 0.2f).SetUpdate(isIndependentUpdate: true);
        }
        else
        {
            ContentObj.gameObject.SetActive(value: false);
            JtObj.gameObject.SetActive(value: false);
            ContentObj.Find("PropInfo").GetComponent<Image>().DOFade(0f, 0.2f).SetUpdate(isIndependentUpdate: true);
            JtObj.GetComponent<Image>().DOFade(0f, 0.2f).SetUpdate(isIndependentUpdate: true);
        }
    }

    public void Hide()
    {
        TargetObj = null;
        base.gameObject.SetActive(value: false);
        HideNotEnoughDiamon();
    }

    /// <summary>
    /// Sells only a sellable prop that is not a shop item. It adds the fifth-of-price gold to the
    /// current player, destroys the prop, plays an effect at its position and posts the amount in
    /// the bottom notification.
    /// </summary>
    private void PropToGold()
    {
        PropsTrigger ptrigger = TargetObj.GetComponent<PropsTrigger>();
        if (!ptrigger.Props.AllowSell)
        {
            return;
        }
        if (ptrigger.IsItForSale)
        {
            return;
        }
        float gold = Mathf.Floor((float)((double)ptrigger.Props.SellPrice * 0.2));
        LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer).Gold += gold;
        Utility.Destroy(ptrigger.gameObject);
        // The hold goes on past this sale: it is no tap for the next item, which needs its own
        // hold.
        pressTime = 0.3f;
        Effect.PlayEffectByWorldPos("Hold_crystal", ptrigger.gameObject.transform.position, ptrigger.gameObject);
        AppUI.GetWindow<NotificationBoxWindow>("BottomNotificationBox").Show("PropsModel_crystal", LLanguageInfo.GetValue("item_1") + " +" + gold);
    }

    /// <summary>
    /// Maps the target through the gate camera into 1920x1080 reference units, raised 13 units. The
    /// pointer sits exactly there. The panel's x is kept 250 units from each edge, then pulled back
    /// to within 200 of the target's x. For example, a target at x=30 gives 250, then 230; a target
    /// at 1900 gives 1670, then 1700.
    /// </summary>
    private void UpdatePosition()
    {
        if (TargetObj == null)
        {
            return;
        }
        Vector3 worldPos = TargetObj.transform.position + new Vector3(0f, 0f);
        Vector3 screenPoint = LWeather.GetGateCamera().GetComponent<Camera>().WorldToScreenPoint(worldPos);
        Vector2 copyPos = new Vector2(screenPoint.x * 1920f / (float)Screen.width, screenPoint.y * 1080f / (float)Screen.height + 13f);
        float dy = copyPos.x;
        if (dy - 250f < 0f)
        {
            dy = 250f;
        }
        if (dy + 250f > 1920f)
        {
            dy = 1920f - 250f;
        }
        if (dy - copyPos.x > 200f)
        {
            dy = copyPos.x + 200f;
        }
        if (copyPos.x - dy > 200f)
        {
            dy = copyPos.x - 200f;
        }
        OtherObj.GetComponent<RectTransform>().anchoredPosition = copyPos;
        ContentObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(dy, copyPos.y);
    }
}
