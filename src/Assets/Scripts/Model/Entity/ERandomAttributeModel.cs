/*
 * Subclass of ERandomAttribute that declares no members of its own.
 */
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    public class ERandomAttributeModel : ERandomAttribute //随机属性
    {
    }
}
