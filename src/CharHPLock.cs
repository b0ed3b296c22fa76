using UnityEngine;

/// <summary>
/// Locks the HP of the living character it is added to: every frame the HP is refilled to the
/// life limit (its body parts check for this component too). Removing the component ends it.
/// </summary>
public class CharHPLock : MonoBehaviour
{
    void Start()
    {
        RefillHP();
    }

    void Update()
    {
        RefillHP();
    }

    private void RefillHP()
    {
        CharInstanceModel model = GetComponent<CharInstanceModel>();
        if (model == null || model.RoleStatus == null || model.RoleStatus.FightAttribute == null)
        {
            return;
        }
        if (model.RoleStatus.CurHP > 0 && model.RoleStatus.CurHP < model.RoleStatus.FightAttribute.LifeLimit)
        {
            model.RoleStatus.CurHP = model.RoleStatus.FightAttribute.LifeLimit;
        }
    }
}
