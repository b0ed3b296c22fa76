/*
 * Each frame, once the current gate has finished loading and a player exists, gives the player a
 * CharHPLock if it lacks one and makes the GetProps call at that moment only, so the call repeats
 * only when the component is missing again.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class InGatePlayerHPLocked : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        GateController _gateController = LMapStatus.GetCurrentGateController();
        if (!_gateController)
            return;

        if (!_gateController.IsAllLoadComplated)
            return;

        GameObject player = LPlayerStatus.GetCurrentPlayer();
        if (!player)
            return;

        if (!player.GetComponent<CharHPLock>())
        {
            player.AddComponent<CharHPLock>();

            LPlayerPropsStatus.GetProps(401, 20, false, QualityType.Ordinary);
        }
    }
}
