/*
 * Shows the current player's fight stats as text, filling the labels on Start and again every
 * tenth frame from LPlayerStatus.GetCurrentPlayerStatus.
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

public class Control_PlayerAttr : ObjectBase 
{
    public Text ATKValue;               //攻击
    public Text DEFValue;               //防御
    public Text ARPValue;               //护盾穿透
    public Text POWValue;               //法力值
    public Text CritValue;              //暴击
    public Text CHDValue;               //暴击伤害
    public Text SATKValue;              //技能攻击

    private void Start()
    {
        IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        UpdatePlayerAttr(playerStatus);
    }

    private void Update()
    {
        // A refresh on every tenth frame rebuilds the label strings a tenth as often as a
        // per-frame refresh would.
        if (Time.frameCount % 10 == 0)
        {
            IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
            UpdatePlayerAttr(playerStatus);
        }
    }

    public void UpdatePlayerAttr(IMRole playerStatus)
    {
        // A null status leaves the labels as they were.
        if (playerStatus == null)
        {
            return;
        }

        ATKValue.text = playerStatus.FightAttribute.Attack.ToString();
        DEFValue.text = playerStatus.FightAttribute.Defend.ToString();
        // Ratios become rounded-up percentages: a PenetrateScale of 0.125 gives 12.5, ceiled to
        // "13%".
        ARPValue.text = (Mathf.Ceil((float)(playerStatus.FightAttribute.PenetrateScale * 100))).ToString() + "%";
        POWValue.text = playerStatus.MaxPow.ToString();
        CritValue.text = (Mathf.Ceil((float)(playerStatus.FightAttribute.CriticalStrikeOdds * 100))).ToString() + "%";
        // Crit damage keeps two decimals, e.g. 1.5 shows as "1.50".
        CHDValue.text = playerStatus.FightAttribute.Critical.ToString("f2");
        SATKValue.text = playerStatus.FightAttribute.SATK.ToString();
    }
}
