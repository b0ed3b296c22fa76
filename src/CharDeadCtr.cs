using Assets.Scripts;
using UnityEngine;

/// <summary>
/// Added to a character when it dies: plays its death effect (Name) at the middle of its body; a
/// frozen death also hides the body, which shatters.
/// </summary>
public class CharDeadCtr : MonoBehaviour
{
    public DeadType DeadType;

    public string Name;

    private void Start()
    {
        if (!string.IsNullOrEmpty(Name))
        {
            Effect.PlayEffectByWorldPos(Name, AreaDetectionCtr.GetColliderMiddle(gameObject));
        }
        if (DeadType == DeadType.Frozen)
        {
            CharCtr charCtr = GetComponent<CharCtr>();
            if (charCtr != null)
            {
                charCtr.Visable(false);
            }
        }
    }
}
