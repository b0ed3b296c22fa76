/*
 * Builds a text label on the UI that shows either combat figures for an attack (when ShowType is
 * 1) or the drop props for a character's current level (any other ShowType). Update runs
 * ShowStatusInfo every frame while charObj is active in the hierarchy and has a CharInstanceModel,
 * so the text follows live values such as current HP. In every other case Update hides the label.
 * The label is instantiated from a prefab under "UI Root" the first time it is needed, and
 * OnDestroy destroys it. For ShowType 1, AttackCharObj and the three attack fields must be set
 * before the target is shown.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CharAttributeCtr : MonoBehaviour
{
   
    /// <summary>
    /// Read only in the ShowType 1 branch, where it must carry a CharInstanceModel.
    /// </summary>
    public GameObject AttackCharObj;
    public GameObject charObj;
    /// <summary>
    /// Label instance that ShowStatusInfo creates on first use; this component owns it and destroys
    /// it in OnDestroy.
    /// </summary>
    private GameObject lab;
    public float attackScale;//攻击系数
    public int attackValue;//攻击力
    public string attackType;//攻击类型
    public int ShowType = 0;  //1:角色战斗属性   其他:角色掉落信息

    void Start () {
  
	}
	
	// Update is called once per frame
	void Update () {
        if (charObj != null)
        {
            if (charObj != null && charObj.activeInHierarchy && //如果人物AI被禁用了,就不显示状态信息
                charObj.GetComponent<CharInstanceModel>() != null)
            {
                ShowStatusInfo(charObj);
            }
            else if (lab != null)
            {
                lab.SetActive(false);
            }
        }
        else if (lab != null)
        {
            lab.SetActive(false);
        }
    }


    ///展示角色受到的攻击信息
    public void ShowStatusInfo(GameObject charObj)
    {

        if (lab == null)
        {
            // Setting transform.parent keeps the world position, so the local position and scale
            // are set again afterwards to match the prefab's own layout.
            GameObject labs = RENNETIXResource.Load("Prefabs/UI/UIStatusLable") as GameObject;
            lab = GameObject.Instantiate(labs) as GameObject;
            GameObject Parent = GameObject.Find("UI Root");
            lab.transform.parent = Parent.transform;
            lab.transform.localPosition = labs.transform.localPosition;
            lab.transform.localScale = new Vector3(1, 1, 1);
            // ShowType 2 goes through the drop-info branch below, but its label sits 500 units to
            // the right of the prefab position.
            if (ShowType == 2)
            {
                lab.transform.localPosition = lab.transform.localPosition + new Vector3(500, 0, 0);
            }

        }


        lab.SetActive(true);
        string txt = "";
        CharInstanceModel model = charObj.GetComponent<CharInstanceModel>();
        if (ShowType == 1)
        {
            CharInstanceModel AttackCharMode = AttackCharObj.GetComponent<CharInstanceModel>();
            txt = "攻击方技能信息:  攻击比例:" + attackScale + "攻击力:" + attackValue + "攻击类型:" + attackType
                                              + "\n攻击方基础信息:  攻击力:" + (AttackCharMode.RoleStatus.FightAttribute.Attack) + "穿透:" + (AttackCharMode.RoleStatus.FightAttribute.Penetrate) + "暴击率:" + (AttackCharMode.RoleStatus.FightAttribute.CriticalStrikeOdds.ToString("F2")) + "暴击:" + (AttackCharMode.RoleStatus.FightAttribute.Critical) + "\n利加:" + (AttackCharMode.RoleStatus.FightAttribute.SwordDamageAdd.ToString("F2")) + "混加:" + (AttackCharMode.RoleStatus.FightAttribute.ChaosDamageAdd.ToString("F2")) + "能加:" + (AttackCharMode.RoleStatus.FightAttribute.EnergyDamageAdd.ToString("F2")) + "技加" + (AttackCharMode.RoleStatus.FightAttribute.BlowDamageAdd.ToString("F2"))
                                              + "\n\n防御方:" + charObj.name + "(HPlimit:" + model.RoleStatus.FightAttribute.LifeLimit + " -" + model.RoleStatus.CurHP + ")" + model.RoleStatus.Level;
            // The three difficulty multipliers come from the current gate controller, which is
            // looked up once per value.
            txt += "    攻击系数：" + Assets.Scripts.Model.Logic.LMapStatus.GetCurrentGateController().MyGate.AttackDifficulty;
            txt += "    防御系数：" + Assets.Scripts.Model.Logic.LMapStatus.GetCurrentGateController().MyGate.DefendDifficulty;
            txt += "    生命系数：" + Assets.Scripts.Model.Logic.LMapStatus.GetCurrentGateController().MyGate.LifeDifficulty;

            txt += "\n攻击力:" + model.RoleStatus.FightAttribute.Attack + "\n防御:" + model.RoleStatus.FightAttribute.Defend + "\n耐性:" + model.RoleStatus.FightAttribute.Tolerance + "\n破环:" + model.RoleStatus.FightAttribute.Sunder + "\n护甲:" + model.RoleStatus.FightAttribute.ArmorType + "\n利抗:" + (model.RoleStatus.FightAttribute.SwordDamageDerate.ToString("F2")) + "混抗:" + (AttackCharMode.RoleStatus.FightAttribute.ChaosDamageDerate.ToString("F2")) + "能抗:" + (AttackCharMode.RoleStatus.FightAttribute.EnergyDamageDerate.ToString("F2")) + "技抗" + (AttackCharMode.RoleStatus.FightAttribute.BlowDamageDerate.ToString("F2")) + "\n死亡经验:" + charObj.GetComponent<CharCtr>().roleEntity.DeadExperience;

        }
        else 
        {
            //掉落信息
            txt = charObj.name + "\n掉落信息:";
            // A non-blank GrowthModel on the AIContorller takes precedence over the LevelModelList
            // from the role's base info.
            ERole eRole1 = LPlayerStatus.GetBaseInfo(model.RoleStatus.RoleID);

            var contorller = model.gameObject.GetComponent<AIContorller>();
            List<ERoleLevel> list = null;
            if (contorller!=null&&!string.IsNullOrWhiteSpace(contorller.GrowthModel))
            {
                list = LObjectIndex.ListRoleLevelByModelName(contorller.GrowthModel);
            }
            else
            {
                list = eRole1.LevelModelList;
            }

            // FirstOrDefault yields null when no entry matches the current level; no drop info
            // is appended then.
            var curLevelObj = list.FirstOrDefault(c => c.Level == model.RoleStatus.Level);
            if (curLevelObj != null && !string.IsNullOrEmpty(curLevelObj.DropModel))
            {
                List<EDropModel> drop = LObjectIndex.ListDropModelByModelName(curLevelObj.DropModel);
                // Joins the PropsIDs with commas and appends them after the heading; for example,
                // drop entries with props 3 and 7 add "3,7".
                string content = drop[0].PropsID + "";
                for (int i = 1; i < drop.Count; i++)
                {
                    content = content + "," + drop[i].PropsID;
                }
                
                txt = txt + content;

            }


        }
        // The label prefab must carry a Text component.
        lab.GetComponent<Text>().text = txt;

    }

    void OnDestroy()
    {
        if (lab != null)
        {
            Utility.Destroy(lab);
        }

        lab = null;
    }
}
