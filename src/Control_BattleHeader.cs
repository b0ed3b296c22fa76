/*
 * Drives the battle HUD from the current player status every frame. Health uses two bars: the
 * green one shows the exact ratio, and the red one trails it by stepping a cached value 0.5 per
 * frame. Low health starts a looping flash and turns on the camera's red effect. The same pass
 * refreshes energy, the full-energy marker, the magic core counter for the current gate and the
 * energy limit sprite. Cached previous values let text labels be rebuilt only when their numbers
 * change.
 */
using DG.Tweening;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Control_BattleHeader : ObjectBase
{
    public Image ImageBloodRed;
    public Image ImageBloodGreen;
    public Image ImageBloodLight;
    public Image ImageMagic;
    public Image ImageMagicFull;
    public Image ImageMagicLimit;

    public Text TextBoold;
    public Text TextMagic;
    public Text TextTime;
    public Text KilledNum;
    public Image KilledIcon;
    public Image TimeIcon;

    public Sprite MagicLimit2;
    public Sprite MagicLimit3;
    public Sprite MagicLimit4;
    public Sprite MagicLimit5;
    public Sprite MagicLimit6;

    /// <summary>
    /// PreHP and PreHPLimit hold the values the red bar currently shows. They start at -1 and are
    /// filled on the first frame that has a player.
    /// </summary>
    private float PreHP = -1f, PreHPLimit = -1f, TotalTime = 2f;
    private bool IsInit = false;
    private double preMp;
    private int preMPLimit;
    private int preMagicCoreNum;
    private int preNeedMagicCoreNum;

    private void Update()
    {
        var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();

        if (playerStatus == null)
            return;

        // On the first frame the real values are copied, so the red bar starts accurate instead of
        // easing up from -1.
        if (!IsInit)
        {
            IsInit = true;
            PreHP = playerStatus.CurHP;
            PreHPLimit = playerStatus.FightAttribute.LifeLimit;
            ImageBloodRed.fillAmount = PreHP / PreHPLimit;
            TextBoold.text = playerStatus.CurHP + "/" + playerStatus.FightAttribute.LifeLimit;
        }
        else
        {
            if (PreHP != playerStatus.CurHP || PreHPLimit != playerStatus.FightAttribute.LifeLimit)
            {
                // Each frame moves the shown values 0.5 toward the real ones. For example, HP
                // falling from 100 to 90 takes 20 frames, and during that time the red bar shrinks
                // while the green bar already shows 0.9.
                if (PreHP < playerStatus.CurHP)//返回新血量
                    PreHP += 0.5f;
                else if (PreHP > playerStatus.CurHP)
                    PreHP -= 0.5f;

                if (PreHPLimit < playerStatus.FightAttribute.LifeLimit)
                    PreHPLimit += 0.5f;
                else if (PreHPLimit > playerStatus.FightAttribute.LifeLimit)
                    PreHPLimit -= 0.5f;

                ImageBloodRed.fillAmount = PreHP / PreHPLimit;
                TextBoold.text = playerStatus.CurHP + "/" + playerStatus.FightAttribute.LifeLimit;
            }
        }
        // The energy bar is drawn at half scale: CurMP 60 with a limit of 120 fills 60 * 0.5 / 120
        // = 0.25.
        ImageMagic.fillAmount = (float)playerStatus.CurMP * 0.5F / playerStatus.FightAttribute.EnergyLimit;

        //绿色
        ImageBloodGreen.fillAmount = (float)playerStatus.CurHP / playerStatus.FightAttribute.LifeLimit;

        //血量徐低于30时发红
        if (ImageBloodGreen.fillAmount < 0.3f)
        {
            //执行一次
            if (!ImageBloodLight.gameObject.activeInHierarchy)
            {
                // The activeInHierarchy check lets the infinite tween start only once per
                // low-health spell. Alpha is reset to 1 so the fade always runs from opaque, and
                // SetUpdate(true) makes DOTween ignore Time.timeScale.
                ImageBloodLight.gameObject.SetActive(true);
                // 闪烁
                ImageBloodLight.color = new Color(ImageBloodLight.color.r, ImageBloodLight.color.g,
                    ImageBloodLight.color.b, 1);
                //控制血量的时候屏幕会闪红屏
                ImageBloodLight.DOFade(0, 0.1f).SetUpdate(true).SetLoops(-1, LoopType.Yoyo);
            }
            //播放屏幕 红色的全屏特效

            GamePlayCameraCtr cameraControl = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>();//主相机

            // The camera may lack a GamePlayCameraCtr, so the red effect is toggled only when the
            // component is found.
            if (cameraControl)
            {
                cameraControl.RedEffect.SetActive(true);
            }
        }
        else
        {
            // DOKill stops the looping fade before the light is hidden, so the next low-health
            // spell starts a fresh tween.
            ImageBloodLight.DOKill();
            ImageBloodLight.gameObject.SetActive(false);
            GamePlayCameraCtr cameraControl = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>();//主相机
            if (cameraControl)
            {
                cameraControl.RedEffect.SetActive(false);
            }
        }

        // The SP label is rebuilt only when current MP or its limit changes, with MP truncated to
        // an int for display.
        if (preMp != playerStatus.CurMP || preMPLimit != playerStatus.FightAttribute.EnergyLimit)
        {
            preMp = playerStatus.CurMP;
            preMPLimit = playerStatus.FightAttribute.EnergyLimit;
            //竖条百分比是变化的，所以外圈的数字是当前的最大 又是显示的
            TextMagic.text = "SP:" + (int)playerStatus.CurMP + "/" + playerStatus.FightAttribute.EnergyLimit;
        }

        if (playerStatus.CurMP >= playerStatus.FightAttribute.EnergyLimit)
        {
            ImageMagicFull.gameObject.SetActive(true);
        }
        else
        {
            ImageMagicFull.gameObject.SetActive(false);
        }

        // The timer text and icon are hidden on every frame, whatever the gate type.
        TextTime.gameObject.SetActive(false);
        TimeIcon.gameObject.SetActive(false);
        if (LMapStatus.GetCurrentGate().IsMagicTower && !LMapStatus.GetCurrentGate().IsBoosGate)
        {
            KilledIcon.gameObject.SetActive(true);
            KilledNum.gameObject.SetActive(true);

            // Only cores tied to this gate are counted: props of type MagicCore whose GateID
            // equals the gate's ID, summed by Num. Cores belonging to other gates are ignored.
            var mCoreNum = playerStatus.PropsList
                .Where(c => c.Type == PropsType.MagicCore && c.GateID == LMapStatus.GetCurrentGate().ID)
                .Sum(c => c.Num);

            // The text is rewritten only when the count or the requirement changes; for example, 3
            // of 5 shows "3/5".
            if (this.preMagicCoreNum != mCoreNum || preNeedMagicCoreNum != LMapStatus.GetCurrentGate().NeedMagicCore)
            {
                preMagicCoreNum = mCoreNum;
                preNeedMagicCoreNum = LMapStatus.GetCurrentGate().NeedMagicCore;

                KilledNum.text = mCoreNum + "/" + LMapStatus.GetCurrentGate().NeedMagicCore;
                KilledNum.color = Color.white;
            }
        }
        else
        {
            KilledIcon.gameObject.SetActive(false);
            KilledNum.gameObject.SetActive(false);
        }

        // A limit of 1 hides the overlay. Limits of 120, 180, 240 and 300 pick MagicLimit2 to
        // MagicLimit5, and any other value picks MagicLimit6.
        if (playerStatus.FightAttribute.EnergyLimit == 1)
        {
            ImageMagicLimit.gameObject.SetActive(false);
        }
        else
        {
            ImageMagicLimit.gameObject.SetActive(true);

            //竖条最大能量出现分割线
            if (playerStatus.FightAttribute.EnergyLimit == 120)
            {
                ImageMagicLimit.sprite = MagicLimit2;
            }
            else if (playerStatus.FightAttribute.EnergyLimit == 180)
            {
                ImageMagicLimit.sprite = MagicLimit3;
            }
            else if (playerStatus.FightAttribute.EnergyLimit == 240)
            {
                ImageMagicLimit.sprite = MagicLimit4;
            }
            else if (playerStatus.FightAttribute.EnergyLimit == 300)
            {
                ImageMagicLimit.sprite = MagicLimit5;
            }
            else
            {
                ImageMagicLimit.sprite = MagicLimit6;
            }
        }
    }

    private void Init(IMRole playerStatus)
    {
        // Unlike Update, this fills the energy bar at full scale rather than half.
        ImageBloodRed.fillAmount = (float)playerStatus.CurHP / playerStatus.FightAttribute.LifeLimit;
        ImageMagic.fillAmount = (float)playerStatus.CurMP / playerStatus.FightAttribute.EnergyLimit;
    }

    private void UpdateChange(IMRole playerStatus)
    {
    }
}
