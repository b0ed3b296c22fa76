using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

/// <summary>
/// Base stats for one equipment item, keyed by the ID inherited from EBase.
/// </summary>
public class EPropEquipmentBaseDataModel : EBase
{
    /// <summary>
    /// 装备部位
    /// </summary>
    public EquipmentType Part { get; set; }
    public string Name { get; set; }
    public string Notes { get; set; }
    /// <summary>
    /// 攻击力
    /// </summary>
    public int Attack { get; set; }
    /// <summary>
    /// 破甲
    /// </summary>
    public int Sunder { get; set; }
    /// <summary>
    /// 生命值上限
    /// </summary>
    public int LifeLimit { get; set; }
    /// <summary>
    /// 防御力
    /// </summary>
    public int Defend { get; set; }


    /// <summary>
    /// 生命恢复速度 - 每秒 (0 ~ 100%)
    /// </summary>
    public float LifeRevertSpeed { get; set; }
    /// <summary>
    /// 能量恢复速度 - 每秒 (0 ~ 100%)
    /// </summary>
    public float EnergyRevertSpeed { get; set; }
}
