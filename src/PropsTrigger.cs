/*
 * Represents a pickable item in the level. It resolves its item record, which may be drawn at
 * random, and shows the icon and, for shop items, a price label. It removes itself at start if a
 * saved map status says it was already taken. Each frame, Update may pull gold toward the player
 * along an arc, swap a chip item for the player's upgraded level, and auto-pick nearby items.
 * PickProps grants the item, plays feedback, fires the item's events, and records the pickup
 * through TriggerSaveStatus before destroying the object.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;
using Assets.Scripts.Model.InstanceModel;
using System.Linq;
using Assets.Scripts.Model.Entity;
using Assets.Scripts;
using TMPro;
using Assets.Scripts.Model;
using Newtonsoft.Json;
using System;

public class PropsTrigger : MonoBehaviour
{
    /// <summary>
    /// Filled in Start and emptied in OnDestroy, so it only holds triggers whose Start has run.
    /// </summary>
    public static List<PropsTrigger> AllPropsTrigger = new List<PropsTrigger>();
    public int PropsID;
    public int Num = 1;
    public QualityType Quality;
    public bool IsItForSale;
    /// <summary>
    /// When non-empty, the Props getter picks PropsID from this list at random, replacing the
    /// inspector value.
    /// </summary>
    public List<int> RandomPropsList = new List<int>();
    public bool SaveStatus = false;
    public bool SaveGlobalStatus = false;
    public float CheckRange = 2;
    EProps props;
    /// <summary>
    /// Lazily loads and caches the item record. The lookup repeats while the cache is null or has
    /// ID 0, and each repeat may draw a new random PropsID.
    /// </summary>
    public EProps Props
    {
        get
        {
            // 如果道具未获取到先判断随机道具列表在获取一次
            if (props == null || props.ID == 0)
            {
                if (RandomPropsList.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, RandomPropsList.Count);
                    PropsID = RandomPropsList[index];
                }

                props = LBase.Get<EProps>(PropsID);
            }

            return props;
        }
    }

    bool isSetGoldData;
    string equUpgradeSign;
    Transform diamonText;
    /// <summary>
    /// Map-status key built from the GameObject name, so two triggers with the same name share one
    /// saved status.
    /// </summary>
    string ObjID
    {
        get { return "props_" + name; }
    }

    void Start()
    {
        AllPropsTrigger.Add(this);
        var icon = transform.Find("PropIcon");
        if (icon)
        {
            var render = icon.GetComponent<SpriteRenderer>();
            var sprite = Resources.Load<Sprite>("PropsIcon/" + Props.Icon);
            if (sprite != null)
            {
                render.sprite = sprite;
            }
        }
        if (IsItForSale)
        {
            diamonText = transform.Find("StoreUI/DiamonText");
        }
        else
        {
            var storeui = transform.Find("StoreUI");
            if (storeui)
            {
                storeui.gameObject.SetActive(false);
            }

        }

        // A saved status marked as triggered means the item was already picked up, so the object
        // is removed and not registered as a map mark.
        if (LMapStatus.IsHaveObjectStatus(ObjID, SaveStatus))
        {
            var status = LMapStatus.FindObjectStatus<IMObjectBase>(ObjID);
            status.SaveGlobalStatus = SaveGlobalStatus;
            if (status != null && status.IsTrigger)
            {
                Utility.Destroy(this.gameObject);
                return;
            }
        }
        if (!Props.IsAutoPickup)
        {
            GateMapMarkCtr.GetInstance().AddCanPickUpProps(gameObject, Props.Icon);
        }
    }

    private void OnDestroy()
    {
        AllPropsTrigger.Remove(this);

    }
    float bornTime = 0;
    bool IsFllowPlayer = false;
    float startTime = 0;

    void Update()
    {
        if (LGame.IsStop)
            return;
        if (LPlayerStatus.GetCurrentPlayer() == null)
            return;
        if (Props == null)
            return;
        bornTime += Time.deltaTime;

        //跟随角色
        if (Props.Type == PropsType.Gold && bornTime > 0.2f && LPlayerStatus.GetCurrentPlayerStatus().CanAbsorbGold)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);

            GameObject player = LPlayerStatus.GetCurrentPlayer();
            Vector3 playerVec = new Vector3(player.transform.position.x, player.transform.position.y + 0.6f, player.transform.position.z);
            float checkRange = 7;
            float dis = Vector3.Distance(playerVec, transform.position);
            // Following starts once the item is within 7 units, and then stays on even if the
            // player moves away.
            if (!IsFllowPlayer && dis < checkRange)
            {
                IsFllowPlayer = true;
                startTime = Time.time;
            }
            if (IsFllowPlayer)
            {
                GetComponent<Rigidbody>().isKinematic = true;
                // Pivots around a point 2 units below the midpoint of item and player, so the
                // Slerp between the two offsets curves the path into an arc instead of a straight
                // line.
                Vector3 fixVec = (transform.position + playerVec) * 0.5f;
                fixVec = fixVec - new Vector3(0, 2f, 0f);
                Vector3 v1 = transform.position - fixVec;
                Vector3 v2 = playerVec - fixVec;
                // The fraction is elapsed time over 10*dis/7 seconds, with dis re-measured every
                // frame. For example, at dis 3.5 the divisor is 5 s, and it shrinks as the item
                // closes in. Vector3.Slerp clamps the fraction to 1.
                transform.position = Vector3.Slerp(v1, v2, (Time.time - startTime) / (10 * dis / checkRange));
                transform.position += fixVec;
            }
        }
        // For chip items, swaps the cached record for the one with the same SignName at the level
        // in the player's upgrade list. equUpgradeSign makes this lookup run once per sign.
        if (props.EquippedPart == EquipmentType.MChip && equUpgradeSign != props.SignName)
        {
            equUpgradeSign = props.SignName;
            var role = LPlayerStatus.GetCurrentPlayerStatus();
            var equUpgrade = role.EquipmentUpgradeList.FirstOrDefault(c => c.PropsSignal.CompareTo(props.SignName) == 0);
            if (equUpgrade != null)
            {
                props = LBase.ListAll<EProps>().FirstOrDefault(c => c.SignName == props.SignName && c.Level == equUpgrade.Level);
            }
        }

        if (Props.IsAutoPickup)
        {
            // Example with CheckRange 2: an item 1.5 units to the side and 0.5 below the player
            // (highDiff -0.5) is picked up. One 2 units above (highDiff 2 > 1.7) is not.
            var dis = Mathf.Abs(transform.position.x - LPlayerStatus.GetCurrentPlayer().transform.position.x);
            var highDiff = transform.position.y - LPlayerStatus.GetCurrentPlayer().transform.position.y;
            if (dis <= CheckRange && highDiff >= -CheckRange && highDiff <= 1.7f)
            {
                // Called without the purchase flag, so automatic pickups never charge gold.
                PickProps();
            }

        }
        if (diamonText)
        {
            var showText = diamonText.GetComponent<TextMeshPro>();
            if (!isSetGoldData)
            {
                showText.text = Props.SellPrice.ToString();
                isSetGoldData = true;
            }
            var role = LPlayerStatus.GetCurrentPlayerStatus();
            // Red when the player cannot afford the item, otherwise light blue (135, 205, 255).
            if (Props.SellPrice > role.Gold)
            {
                showText.color = Color.red;
            }
            else
            {
                showText.color = new Color(135 / 255f, 205 / 255f, 1);
            }
        }


    }


    /// <summary>
    /// 拾取道具
    /// </summary>
    /// <param name="isItForSale">是否道具以金币购买</param>
    public void PickProps(bool isItForSale = false)
    {
       
        GameObject prop = this.gameObject;
        // The ObjStatus death runs before the item lookup and gold check, so it happens even when
        // the pickup is then refused.
        if (prop.GetComponent<ObjStatus>()!=null)
        {
            prop.GetComponent<ObjStatus>().Die();
        }
        
        if (Props == null)
        {
            Debug.Log("PropsTrigger 找不到道具:" + PropsID);
            return;
        }
        var role = LPlayerStatus.GetCurrentPlayerStatus();
        if (isItForSale)//通过金币购买
        {
            if (role.Gold < Props.SellPrice)
            {
                Debug.Log("金钱不够");
                return;
            }
            role.Gold -= Props.SellPrice;
        }

        Status.TriggerPickProp();
        if (Props.Type == PropsType.Equipment)
        {
            if (Props.EquippedPart == EquipmentType.Weapon)//拾取的是武器
            {
                TeachSystem.Instance.IsPickedUpWeapon = true;
                LPlayerPropsStatus.PickWeapon(PropsID);
                //拾取武器后更新当前关卡的可激活物体
                LMapStatus.GetCurrentGateController().UpdateActiveObjects();
                //执行拾取武器的任务
                LPlayerTaskStatus.TaskExcuteSweep(new TaskContext(),TaskExcuteType.PickedUpWeapon);
            }
            else
            {
                LPlayerPropsStatus.PickEquipment(PropsID, Quality.ToString(), Num);
            }
        }
        else
        {
            LPlayerPropsStatus.GetProps(PropsID, Num);
        }

        // Feedback and events use a fresh lookup by PropsID rather than the cached record.
        var prop1 = LBase.Get<EProps>(PropsID);
        if (prop1.Type == PropsType.Key)
        {
            Sound.PlayUISoundClip("UI_Pickup_key");
        }
        else if (prop1.Type == PropsType.MagicCore)
        {
            Sound.PlayUISoundClip("UI_Pickup_magiccore");
        }
        else if (prop1.Type == PropsType.Gold)
        {
            Effect.PlayEffectByWorldPos("Pick_crystal", transform.position);
        }

        //使用事件
        foreach (var eve in prop1.GetEventList)
        {
            var oneEvent = new OneEvent
            {
                Name = eve.EventName,
                Params = eve.GetAllParamet(),
                Sender = LPlayerStatus.GetCurrentPlayer()
            };

            EventManager.ExcuteEvent(oneEvent);
        }
        // The status is recorded before the object is destroyed, so when the map loads again Start
        // finds it and removes the item.
        TriggerSaveStatus();
        Utility.Destroy(gameObject);




    }
    /// <summary>
    /// 记录拾取道具的状态
    /// </summary>
    public void TriggerSaveStatus()
    {
        if (SaveStatus)
        {

            // Creates the status if missing and marks it triggered; Start reads this flag to
            // remove the item on a later load.
            var status = LMapStatus.GetOrCreateStatus<IMObjectBase>(ObjID);
            status.SaveGlobalStatus = SaveGlobalStatus;
            status.IsTrigger = true;
        }

        var currentStatus = LMapStatus.GetCurrentStageStatus();
        if (currentStatus != null)
        {
            // Independently of SaveStatus, the first drop whose Name matches this object is
            // removed from the stage's drop list.
            var prop = currentStatus.DropPropsList.FirstOrDefault(c => c.Name == this.name);
            if (prop != null)
            {
                currentStatus.DropPropsList.Remove(prop);
            }

        }
        
           
        
    }
}
